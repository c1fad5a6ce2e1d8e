/*
 * Reads the add-in's images and its MDG technology XML from resources embedded in the assembly,
 * anew on every property read, with nothing cached. Each property goes through Open, which builds
 * the manifest name. The images then go through Image, which returns a detached copy, so each read
 * hands the caller a new Bitmap to own and dispose.
 */
using System.Drawing;
using System.IO;

namespace sytazo.Properties
{
    /// <summary>
    /// The add-in's embedded resources (Properties/Resources/*): images and the MDG technology, read when asked for
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The manifest name is the fixed prefix plus the file name, so "user.png" gives
        /// "sytazo.Properties.user.png". An unknown name yields a null stream, and the readers
        /// below then fail rather than return anything empty.
        /// </summary>
        private static Stream Open(string fileName)
        {
            return typeof(Resources).Assembly.GetManifestResourceStream("sytazo.Properties." + fileName);
        }

        private static Bitmap Image(string name)
        {
            using (Stream stream = Open(name + ".png"))
            using (Bitmap bitmap = new Bitmap(stream))
            {
                // GDI+ needs the source stream kept open for as long as a Bitmap built on it
                // lives. So a copy is returned, and the stream-backed bitmap is disposed together
                // with the stream.
                return new Bitmap(bitmap);
            }
        }

        internal static Bitmap ea_utils_logo { get { return Image("ea_utils_logo"); } }
        internal static Bitmap user { get { return Image("user"); } }
        internal static Bitmap home { get { return Image("home"); } }
        internal static Bitmap pencil2 { get { return Image("pencil2"); } }
        internal static Bitmap mail { get { return Image("mail"); } }
        internal static Bitmap twitter { get { return Image("twitter"); } }
        internal static Bitmap youtube { get { return Image("youtube"); } }
        internal static Bitmap full_square { get { return Image("full_square"); } }
        internal static Bitmap empty_square { get { return Image("empty_square"); } }
        internal static Bitmap half_square { get { return Image("half_square"); } }

        /// <summary>The MDG technology that EA loads in EA_OnInitializeTechnologies</summary>
        internal static string MDG_sytaZo
        {
            get
            {
                using (StreamReader reader = new StreamReader(Open("MDG_sytaZo.xml")))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
