/*
 * Reads an image asset's stored content through QueryManager, decodes it from base64 into a zip
 * archive, and returns the width and height of the first image inside. The class is a singleton
 * exposed through Instance. It returns null unless the query yields exactly one row and the
 * archive holds at least one entry.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Xml;
using sytazo.tools.logger;
using sytazo.tools.sql;
using EA;
using Image = System.Drawing.Image;

namespace sytazo.tools.zip
{
    public sealed class ZipImgTool : IZipImgTool
    {
        private static readonly ZipImgTool instance = new ZipImgTool();
        
        /// <summary>
        /// An explicit static constructor, even an empty one, stops the C# compiler marking the
        /// type beforefieldinit, so the instance is created when the type is first used.
        /// </summary>
        static ZipImgTool()
        {
        }

        private ZipImgTool()
        {
        }

        public static ZipImgTool Instance
        {
            get
            {
                return instance;
            }
        }

        public Tuple<int, int> extractDetailsfromImageAsset(Repository repository, Element imgAsset)
        {
            // The query returns XML text whose Row nodes are result rows; the image content is
            // read from the BinContent column of a row.
            string s_bincontentInnerContent = QueryManager.Instance.getBinContentfromImgAssetDoc(repository, imgAsset.ElementGUID);
            XmlDocument binContentXml = new XmlDocument();
            binContentXml.LoadXml(s_bincontentInnerContent);

            XmlNodeList binContentNodes = binContentXml.SelectNodes("//Row");
            LoggerManager.Instance.DebugWriteLn(string.Format("binContentNodes count = {0}", binContentNodes.Count));
            // Zero or several matching rows both fall through to return null.
            if (binContentNodes.Count == 1)
            {
                // The column element name comes from the dbms manager's formatColumnName rather
                // than a literal.
                string encoded = binContentNodes[0].
                    SelectSingleNode(QueryManager.Instance.dbmsManager.formatColumnName("BinContent")).InnerText;

                // First Remove all Carriage returns
                encoded = encoded.Replace(Environment.NewLine, "");
                LoggerManager.Instance.DebugWriteLn(encoded);
                // then Decode base 64 string                 
                byte[] base64 = Convert.FromBase64String(encoded);
                
                using (var zippedStream = new MemoryStream())
                {
                    BitConverter.ToInt32(base64, 0);
                    zippedStream.Write(base64, 0, base64.Length);
                    // leaveOpen is true, so disposing the archive leaves the memory stream to its
                    // own using block.
                    using (var archive = new ZipArchive(zippedStream, ZipArchiveMode.Read, true))
                    {
                        LoggerManager.Instance.DebugWriteLn(archive.Entries.Count.ToString());
                        // The return inside the loop means only the first entry is read; an empty
                        // archive falls through to null.
                        foreach (ZipArchiveEntry entry in archive.Entries)
                        {
                            LoggerManager.Instance.DebugWriteLn("zip entry name = " + entry.FullName);
                            LoggerManager.Instance.DebugWriteLn("zip file no " + entry.Archive.Entries.Count.ToString());
                            using (Stream stream = entry.Open())
                            using (Image returnImage = Image.FromStream(stream))
                            {
                                LoggerManager.Instance.DebugWriteLn("stream");
                                LoggerManager.Instance.DebugWriteLn(string.Format("Image width = {0} height = {1}", returnImage.Width, returnImage.Height));
                                // Only the two integers leave the method; the image and stream are
                                // disposed when the using blocks end.
                                return new Tuple<int, int>(returnImage.Width, returnImage.Height);
                            }
                        }
                    }
                }
            }
            return null;
        }
    }
}
