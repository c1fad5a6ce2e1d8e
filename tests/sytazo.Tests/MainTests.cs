/*
 * Drives the add-in through Main the way the host calls it: EA_Connect and EA_FileOpen first, then
 * menu requests for each location, menu state, technology loading and the update check. Each test
 * saves a settings file with the flags it needs and sets registry values. The KeptSettingsFile and
 * KeptRegistryValues fields keep the user's originals aside and restore them when the test class
 * is disposed. CheckForUpdate runs a one-request local HTTP server and points the default web
 * proxy at it, and Dialogs reads the message box that reports the result.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using EA;
using sytazo.app;
using sytazo.tools.configfile;
using sytazo.tools.links;
using sytazo.tools.logger;
using Xunit;

namespace sytazo.Tests
{
    /// <summary>The add-in driven through sytazo.Main as EA drives it.</summary>
    public class MainTests : IDisposable
    {
        /// <summary>
        /// The leading dash marks a submenu. The host receives this name for an empty parent and
        /// then asks for the items under it.
        /// </summary>
        private const string Menu = "-&sytaZo";
        /// <summary>
        /// xUnit creates a new class instance for each test, so both fields save the originals
        /// before every test, and Dispose restores them after it.
        /// </summary>
        private readonly KeptSettingsFile _keptSettings = new KeptSettingsFile();
        private readonly KeptRegistryValues _keptRegistry = new KeptRegistryValues();

        public void Dispose()
        {
            _keptRegistry.Dispose();
            _keptSettings.Dispose();
        }

        private static Main Connect(TestModel model, bool hotKeys = false, bool sysml = true)
        {
            // The settings are saved before the add-in connects, so the new Main sees these
            // hot-key and SysML flags.
            new AddinSettings { IsHotKeyEnabled = hotKeys, IsSysMLEnabled = sysml }.SaveSettings();
            var addin = new Main();
            Assert.Equal(Menu, addin.EA_Connect(model.Repo));
            addin.EA_FileOpen(model.Repo);
            return addin;
        }

        /// <summary>
        /// The first call, with no parent menu, must answer with the add-in's menu. The second call
        /// lists the items under that menu.
        /// </summary>
        private static string[] Items(Main addin, TestModel model, string location)
        {
            Assert.Equal(Menu, addin.EA_GetMenuItems(model.Repo, location, ""));
            return (string[])addin.EA_GetMenuItems(model.Repo, location, Menu);
        }

        private static bool Enabled(Main addin, Repository repo, string location, string item)
        {
            bool isEnabled = false, isChecked = false;
            // Only isEnabled is returned. isChecked is passed only because the signature requires
            // it.
            addin.EA_GetMenuState(repo, location, Menu, item, ref isEnabled, ref isChecked);
            return isEnabled;
        }

        /// <summary>
        /// These items appear at every location, in this order. The expected menus below are built
        /// around them.
        /// </summary>
        private static readonly string[] Common = { "[sytaZo] Update notes", "[sytaZo] sytaZo Settings", "[sytaZo] sytaZo online &Help",
            "[sytaZo] Check for update", "[sytaZo] &Donate with PayPal", "[sytaZo] &About sytaZo" };

        [Fact]
        public void RegistryValuesChooseTheLoggerAndTheOptionalItems()
        {
            using (var model = new TestModel())
            {
                // With these values the add-in is expected to use the tab logger and the test
                // logger, show the debug and eaTests items, and drop the donate item.
                KeptRegistryValues.Set("Logtype", "19");
                KeptRegistryValues.Set("DonateLink", "off");
                KeptRegistryValues.Set("DebugMenu", "{C0C2929D-EA49-4911-A640-6A556E04926D}");
                KeptRegistryValues.Set("RunInternalTests", "{920C7F14-A3BD-45A0-AD59-1675460838A6}");
                Main addin = Connect(model);
                Assert.Equal("TabLogger", LoggerManager.Instance.Type);
                Assert.Equal("TestLogger", TestLoggerManager.Instance.Type);
                var output = new StringWriter();
                TextWriter stdout = Console.Out;
                Console.SetOut(output);
                // Console output is captured around one debug write, and the original writer is
                // put back even if the write throws.
                try { LoggerManager.Instance.DebugWriteLn("hello from sytaZo"); }
                finally { Console.SetOut(stdout); }
                Assert.Contains("[sytazo_debug] ", output.ToString());
                Assert.Contains("hello from sytaZo", output.ToString());

                string[] items = Items(addin, model, "MainMenu");
                // Debug Stuffs comes first and the eaTests items come last, around the common
                // items without donate.
                Assert.Equal(new[] { "Debug Stuffs" }.Concat(Common.Where(i => !i.Contains("Donate")))
                    .Concat(new[] { "[eaTests] sytaZo Run Tests", "[eaTests] About eaTests" }), items);
                Assert.True(items.All(i => Enabled(addin, model.Repo, "MainMenu", i)));

                // An unknown log type falls back to NoneLogger and a wrong debug key hides the
                // debug menu. Removing the other values brings back the plain common list, donate
                // included.
                KeptRegistryValues.Set("Logtype", "77");
                KeptRegistryValues.Set("DonateLink", null);
                KeptRegistryValues.Set("DebugMenu", "wrong");
                KeptRegistryValues.Set("RunInternalTests", null);
                addin = Connect(model);
                Assert.Equal("NoneLogger", LoggerManager.Instance.Type);
                Assert.Equal(Common, Items(addin, model, "MainMenu"));
            }
        }

        [Fact]
        public void BrowserMenuFollowsTheContextItem()
        {
            using (var model = new TestModel())
            {
                Package pkg = model.AddPackage(model.Root, "Plant");
                Element pump = model.AddElement(pkg, "Pump");
                Element img = model.AddElement(pkg, "Logo", "Artifact", "Image");
                Diagram d = model.AddDiagram(pkg, "Layout");
                Main addin = Connect(model);
                string[] browserItems = { "[Browser] Find in all Diagrams", "[Browser] Sort elements", "[Browser] Reset Elements sort order", "[Browser] Sort diagrams" };

                // With nothing shown in the browser, only the common items appear, and Sort
                // elements is disabled.
                Assert.Equal(Common, Items(addin, model, "TreeView"));
                Assert.False(Enabled(addin, model.Repo, "TreeView", "[Browser] Sort elements"));

                model.Repo.ShowInProjectView(pkg);
                Assert.Equal(browserItems.Concat(Common), Items(addin, model, "TreeView"));
                Assert.True(browserItems.All(i => Enabled(addin, model.Repo, "TreeView", i)));

                // An image asset adds its item only while a diagram is open. A plain class never
                // adds it.
                model.Repo.ShowInProjectView(img);
                Assert.Equal(browserItems.Concat(Common), Items(addin, model, "TreeView"));
                model.Repo.OpenDiagram(d.DiagramID);
                model.Repo.ShowInProjectView(img);
                Assert.Equal(browserItems.Concat(new[] { "[Browser] Add Image Asset on diagram (new boundary)" }).Concat(Common), Items(addin, model, "TreeView"));
                Assert.True(Enabled(addin, model.Repo, "TreeView", "[Browser] Add Image Asset on diagram (new boundary)"));
                model.Repo.ShowInProjectView(pump);
                Assert.Equal(browserItems.Concat(Common), Items(addin, model, "TreeView"));
            }
        }

        [Fact]
        public void DiagramMenuFollowsTheDiagramAndItsSelection()
        {
            using (var model = new TestModel())
            {
                Package pkg = model.AddPackage(model.Root, "Plant");
                Element block = model.AddElement(pkg, "Robot");
                Element img = ImageAssetTests.AddImageAsset(model, pkg, 10, 10);
                Element boundary = model.AddElement(pkg, "", "Boundary");
                Diagram logical = model.AddDiagram(pkg, "Layout");
                Diagram ibd = model.AddDiagram(pkg, "Robot ibd", "CompositeStructure");
                // The MDGDgm style marks the composite structure diagram as a SysML internal block
                // diagram, which is what brings in the SysML items.
                model.Repo.Execute("UPDATE t_diagram SET StyleEx = 'MDGDgm=SysML1.4::InternalBlock;' WHERE Diagram_ID = " + ibd.DiagramID);
                model.Repo.Execute("UPDATE t_diagram SET StyleEx = 'ExcludeRTF=0;OPTIONS_1GF2A345=AIG=" + img.ElementGUID + ":' WHERE Diagram_ID = " + logical.DiagramID);
                DiagramObject boundaryObject = model.Show(logical, boundary, 25, -25);
                boundaryObject.SetStyleEx("DUID", "1GF2A345");
                boundaryObject.Update();
                model.Show(ibd, block, 10, -10);
                string[] diagramItems = { "[Diagram] Sort elements (diagram position)", "[Diagram] Generate elements Aliases by their order",
                    "[Diagram] Clear the aliases from all elements", "[Diagram] Generate &breadcrumb trail", "[Diagram] Manage Visible Relations", "[Diagram] Compare Diagrams" };
                string[] sysml = { "[SysML] ibd | Synchronize parts stereotypes", "[SysML] ibd | Clear parts stereotypes" };
                Main addin = Connect(model);

                model.Repo.OpenDiagram(logical.DiagramID);
                Assert.Equal(diagramItems.Concat(Common), Items(addin, model, "Diagram"));
                // Selecting the boundary linked to an asset adds Find in all Diagrams at the front
                // of the list and Select Image Asset at the end.
                model.Repo.GetCurrentDiagram().SelectedObjects.AddNew(boundary.ElementID.ToString(), "");
                Assert.Equal(new[] { "[Diagram] Find in all Diagrams" }.Concat(diagramItems).Concat(new[] { "[Diagram] Select Image Asset in Browser" }).Concat(Common),
                    Items(addin, model, "Diagram"));

                model.Repo.OpenDiagram(ibd.DiagramID);
                Assert.Equal(diagramItems.Concat(sysml).Concat(Common), Items(addin, model, "Diagram"));
                Assert.True(sysml.All(i => Enabled(addin, model.Repo, "Diagram", i)));
                // Reconnecting with SysML disabled drops the SysML items for the same diagram.
                addin = Connect(model, sysml: false);
                Assert.Equal(diagramItems.Concat(Common), Items(addin, model, "Diagram"));
            }
        }

        [Fact]
        public void ItemsNeedAnOpenModelButAboutHelpDonateAndUpdateCheck()
        {
            using (var model = new TestModel())
            {
                Main addin = Connect(model);
                Assert.True(Enabled(addin, model.Repo, "MainMenu", "[sytaZo] sytaZo Settings"));
                // After the file is closed, Update notes and Settings become disabled. Help,
                // update check, donate and about stay enabled.
                model.Repo.CloseFile();
                Assert.Equal(new[] { false, false, true, true, true, true }, Common.Select(i => Enabled(addin, model.Repo, "MainMenu", i)));
                Assert.False(Enabled(addin, model.Repo, "TreeView", "[Browser] Sort elements"));
            }
        }

        [Fact]
        public void TechnologyHoldsTheModelNotesSearch()
        {
            using (var model = new TestModel())
            {
                var mdg = new XmlDocument();
                // The technology XML must carry the add-in's documentation and a model search
                // whose root-table filter, run as SQL, returns the note's GUID.
                mdg.LoadXml((string)Connect(model).EA_OnInitializeTechnologies(model.Repo));
                Assert.NotNull(mdg.SelectSingleNode("/MDG.Technology/Documentation[@name='sytaZo MDG']"));
                string search = mdg.SelectSingleNode("//ModelSearches/Search[@Name='Find Model Notes']/SrchOn/RootTable/@Filter").Value;

                Element note = model.AddElement(model.AddPackage(model.Root, "Notes"), "A note", "Note");
                Assert.Equal(note.ElementGUID, model.Scalar(search));
            }
        }

        /// <summary>Serves the update server's file to the requests that go through the default web proxy.</summary>
        private static string CheckForUpdate(string updates)
        {
            // Port 0 lets the system choose a free port, which is read back below to build the
            // proxy address.
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            Task serving = Task.Run(() =>
            {
                using (TcpClient client = server.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    var request = new StringBuilder();
                    var buffer = new byte[4096];
                    // Reads until the blank line that ends the headers. Any request body is
                    // ignored.
                    while (!request.ToString().Contains("\r\n\r\n"))
                        request.Append(Encoding.ASCII.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length)));
                    // A request sent through a proxy carries the absolute URL in its request line,
                    // so the test can check which file was asked for.
                    Assert.StartsWith("GET http://www.updatesite.example/updates.xml ", request.ToString());
                    byte[] body = Encoding.UTF8.GetBytes(updates);
                    // An exact Content-Length together with Connection: close lets the client read
                    // the whole body and then finish.
                    byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/xml\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(body, 0, body.Length);
                }
            });
            // Swapping the default proxy sends the update check's request to the local listener.
            // The finally block puts the original proxy back and stops the listener.
            IWebProxy kept = WebRequest.DefaultWebProxy;
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/");
            try
            {
                // The check must open exactly one dialog, whose text is returned. Waiting on the
                // server task rethrows any assertion that failed inside it.
                string box = Assert.Single(Dialogs.ReadAndClose(() => new CheckUpdate().checkUpdate()));
                serving.Wait();
                return box;
            }
            finally
            {
                WebRequest.DefaultWebProxy = kept;
                server.Stop();
            }
        }

        [Fact]
        public void UpdateCheckComparesTheServedVersionWithThisOne()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binaries until it reaches a folder that holds the stub update
            // file.
            while (!File.Exists(Path.Combine(dir, "stubs", "updatesite", "updates.xml")))
                dir = Path.GetDirectoryName(dir);
            string updates = File.ReadAllText(Path.Combine(dir, "stubs", "updatesite", "updates.xml"));

            // The served 2.1.0 is reported as newer than this build and 2.0.1 as not newer. A
            // version with a suffix cannot be read, and each case produces its own message.
            Assert.Equal("sytaZo Update Check | A greater version is available to download from www.updatesite.example:" + Environment.NewLine
                + "2.1.0 - SysML helpers for ports, faster sorting of large packages. | OK", CheckForUpdate(updates));
            Assert.Equal("sytaZo Update Check | This is the latest version. | OK", CheckForUpdate(updates.Replace("2.1.0", "2.0.1")));
            Assert.Equal("sytaZo Update Check | The version found on www.updatesite.example cannot be read: 2.1.0-beta | OK", CheckForUpdate(updates.Replace("2.1.0", "2.1.0-beta")));
        }

        [Fact]
        public void HelpAndDonateOpenTheSiteAndDonationPages()
        {
            var links = new LinksManager();
            // Both links use the same site and carry the same orig=addin query.
            Assert.Equal("http://www.modeltools.example/en/sytazo?orig=addin", links.GetLinkfromItem(LinksListEnum.SITE_HOME));
            Assert.Equal("http://www.modeltools.example/en/donate?orig=addin", links.GetLinkfromItem(LinksListEnum.PAYPAL));
        }
    }
}
