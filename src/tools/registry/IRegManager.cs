/*
 * Declares reading one registry value by path, key and registry type.
 */
using sytazo.common;


namespace sytazo.tools.registry
{
    internal interface IRegManager
    {
        string getValue(string Path, string Key, RegType reg_type);
    }
}
