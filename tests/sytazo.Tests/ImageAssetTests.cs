/*
 * Tests image assets: «Image» Artifacts whose picture is a zipped PNG stored in t_document.
 * AddImageAsset builds such an asset, and MainTests uses it too. ZipImgTool reads the picture size
 * back out of the zip. DiagramUtils and FindInDiagrams follow the link from a Boundary to its
 * asset, which the diagram keeps in its StyleEx as an option keyed by the boundary object's DUID.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using EA;
using sytazo.app.findindiagram;
using sytazo.tools.diagram;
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
                // The archive is opened with leaveOpen set to true, so disposing it finishes the
                // zip while the memory stream stays usable for ToArray below.
                using (var archive = new ZipArchive(zipStream, ZipArchiveMode.Create, true))
                using (Stream entry = archive.CreateEntry("logo.png").Open())
                using (var bitmap = new Bitmap(width, height))
                {
                    bitmap.Save(entry, ImageFormat.Png);
                }
                zip = zipStream.ToArray();
            }
            // The zip is stored as a hex blob literal X'..' and tied to the element by its GUID. A
            // fresh upper-case braced GUID serves as the document ID.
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
                // A 37 x 21 picture must come back as (37, 21), width first.
                Assert.Equal(Tuple.Create(37, 21), ZipImgTool.Instance.extractDetailsfromImageAsset(model.Repo, img));

                Element noPicture = model.AddElement(model.AddPackage(model.Root, "Other"), "Empty", "Artifact", "Image");
                // An Image element with no t_document row gives null instead of a size.
                Assert.Null(ZipImgTool.Instance.extractDetailsfromImageAsset(model.Repo, noPicture));
            }
        }
    
        [Fact]
        public void BoundaryLinkedToAnImageAssetLeadsBackToTheAsset()
        {
            using (var model = new TestModel())
            {
                Package pkg = model.AddPackage(model.Root, "Plant");
                Element img = AddImageAsset(model, pkg, 40, 30);
                Diagram d = model.AddDiagram(pkg, "Layout");
                // StyleEx names the asset by GUID under an option whose key ends in a DUID. Giving
                // the boundary object the same DUID below is what links the two.
                model.Repo.Execute("UPDATE t_diagram SET StyleEx = 'ExcludeRTF=0;OPTIONS_7GF3Q512=AIG=" + img.ElementGUID + ":' WHERE Diagram_ID = " + d.DiagramID);
                Element boundary = model.AddElement(pkg, "", "Boundary");
                DiagramObject linked = model.Show(d, boundary, 25, -25, 40, 30);
                linked.SetStyleEx("DUID", "7GF3Q512");
                linked.Update();
                Element plain = model.AddElement(pkg, "", "Boundary");
                model.Show(d, plain, 200, -25);
                Diagram assets = model.AddDiagram(pkg, "Assets");
                model.Show(assets, img, 10, -10);

                model.Repo.OpenDiagram(d.DiagramID);
                d = model.Repo.GetCurrentDiagram();
                // No asset is found with nothing selected, and none with a boundary that has no
                // DUID.
                Assert.Null(DiagramUtils.Instance.findImageAssetfromSelectedBoundaryObject(model.Repo, d));
                d.SelectedObjects.AddNew(plain.ElementID.ToString(), "");
                Assert.Null(DiagramUtils.Instance.findImageAssetfromSelectedBoundaryObject(model.Repo, d));
                model.Repo.OpenDiagram(d.DiagramID);
                d.SelectedObjects.AddNew(boundary.ElementID.ToString(), "");
                Assert.Equal(img.ElementGUID, DiagramUtils.Instance.findImageAssetfromSelectedBoundaryObject(model.Repo, d).ElementGUID);

                var lists = Enumerable.Range(0, 6).Select(i => new System.Collections.Generic.List<Tuple<int, int>>()).ToArray();
                new FindInDiagrams().PopulateLists(model.Repo, img, lists[0], lists[1], lists[2], lists[3], lists[4], lists[5]);
                Assert.Equal(new[] { Tuple.Create(d.DiagramID, boundary.ElementID) }, lists[3]);
                // The lists are reused from the call above, so this call expects list 4 to have
                // been empty after it. From the asset, list 3 held the linked boundaries. From the
                // boundary, list 4 holds the diagrams that show its asset.
                new FindInDiagrams().PopulateLists(model.Repo, boundary, lists[0], lists[1], lists[2], lists[3], lists[4], lists[5]);
                Assert.Equal(new[] { Tuple.Create(assets.DiagramID, img.ElementID) }, lists[4]);
            }
        }
    }
}
