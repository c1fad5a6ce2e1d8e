using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using EA;
using sytazo.tools.zip;
using Xunit;

namespace sytazo.Tests
{
    public class ImageAssetTests
    {
        /// <summary>An «Image» element whose picture (width x height PNG) is stored zipped in t_document, as EA keeps an image asset.</summary>
        internal static Element AddImageAsset(TestModel model, Package pkg, int width, int height)
        {
            Element img = model.AddElement(pkg, "Logo", "Artifact", "Image");
            byte[] zip;
            using (var zipStream = new MemoryStream())
            {
                using (var archive = new ZipArchive(zipStream, ZipArchiveMode.Create, true))
                using (Stream entry = archive.CreateEntry("logo.png").Open())
                using (var bitmap = new Bitmap(width, height))
                {
                    bitmap.Save(entry, ImageFormat.Png);
                }
                zip = zipStream.ToArray();
            }
            model.Repo.Execute("INSERT INTO t_document (DocID, ElementID, BinContent) VALUES ('{" + Guid.NewGuid().ToString().ToUpper() + "}', '"
                + img.ElementGUID + "', X'" + string.Concat(zip.Select(b => b.ToString("X2"))) + "')");
            return img;
        }

        [Fact]
        public void ImageSizeIsReadFromTheZippedPictureOfTheAsset()
        {
            using (var model = new TestModel())
            {
                Element img = AddImageAsset(model, model.AddPackage(model.Root, "Assets"), 37, 21);
                Assert.Equal(Tuple.Create(37, 21), ZipImgTool.Instance.extractDetailsfromImageAsset(model.Repo, img));

                Element noPicture = model.AddElement(model.AddPackage(model.Root, "Other"), "Empty", "Artifact", "Image");
                Assert.Null(ZipImgTool.Instance.extractDetailsfromImageAsset(model.Repo, noPicture));
            }
        }
    }
}
