/*
 * Converts a GDI+ Bitmap to a frozen WPF ImageSource through one shared instance, by re-encoding
 * it as PNG in memory and decoding it back.
 */
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace sytazo.tools.gui
{
    /// <summary>
    /// Singleton pattern: conversions from WinForms/GDI+ objects to WPF ones
    /// </summary>
    internal sealed class WPFHelper
    {
        private static readonly WPFHelper instance = new WPFHelper();

        private WPFHelper()
        {
        }

        public static WPFHelper Instance
        {
            get
            {
                return instance;
            }
        }

        public ImageSource ConvertImage(System.Drawing.Bitmap bitmap)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                // OnLoad decodes the whole image during EndInit, so the memory stream can be
                // disposed on return. Freeze makes the image read-only and usable from threads
                // other than the one that built it.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
                image.Freeze();
                return image;
            }
        }
    }
}
