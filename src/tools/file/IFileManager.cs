/*
 * Declares reading a file's whole content as a string, plus Dispose.
 */
namespace sytazo.tools.file
{
    internal interface IFileManager
    {
        void Dispose();
        string readContent();
    }
}
