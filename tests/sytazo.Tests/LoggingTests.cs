using System;
using System.IO;
using Microsoft.Win32;
using sytazo.common;
using sytazo.tools.logger;
using sytazo.tools.registry;
using Xunit;

namespace sytazo.Tests
{
    public class LoggingTests
    {
        internal const string AddinKey = "Software\\Sparx Systems\\EAAddins64\\sytazo";

        internal static void SetRegistry(string name, string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(AddinKey))
            {
                if (value == null)
                    key.DeleteValue(name, false);
                else
                    key.SetValue(name, value);
            }
        }

        [Fact]
        public void LoggerIsChosenFromTheLogtypeRegistryValue()
        {
            using (var model = new TestModel())
            {
                try
                {
                    SetRegistry("Logtype", "19");
                    LoggerManager.Instance.SetLogger(RegManager.Instance.getValue(AddinKey, "Logtype", RegType.REG_SZ), model.Repo);
                    Assert.Equal("TabLogger", LoggerManager.Instance.Type);
                    var output = new StringWriter();
                    TextWriter stdout = Console.Out;
                    Console.SetOut(output);
                    try { LoggerManager.Instance.DebugWriteLn("hello from sytaZo"); }
                    finally { Console.SetOut(stdout); }
                    Assert.Contains("[sytazo_debug] ", output.ToString());
                    Assert.Contains("hello from sytaZo", output.ToString());

                    SetRegistry("Logtype", "77");
                    LoggerManager.Instance.SetLogger(RegManager.Instance.getValue(AddinKey, "Logtype", RegType.REG_SZ), model.Repo);
                    Assert.Equal("NoneLogger", LoggerManager.Instance.Type);

                    SetRegistry("Logtype", null);
                    Assert.Equal("", RegManager.Instance.getValue(AddinKey, "Logtype", RegType.REG_SZ));
                }
                finally
                {
                    SetRegistry("Logtype", null);
                    LoggerManager.Instance.SetLogger("0", model.Repo);
                }
            }
        }
    }
}
