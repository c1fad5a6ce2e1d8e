/*
 * Requires settings types to produce a string through a single Render method.
 */
namespace sytazo.test.settings
{
    interface ISettings
    {
        string Render();
    }
}
