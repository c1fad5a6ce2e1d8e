/*
 * Fetches an XML update feed over HTTP, takes the text of its version and message elements, and
 * compares that version with the product's own version constant, reporting the outcome in message
 * boxes. The single method first reads the whole feed inside a try block, with the reader and
 * response closed in finally, and only then runs the comparison. A network or parse failure is
 * therefore logged and shown, but it leaves the fetched version empty, so the check then ends
 * without a second message.
 */
using sytazo.tools.logger;
using sytazo.tools.msgbox;
using System;
using System.Linq;
using System.Net;
using System.Xml;

namespace sytazo.app
{
    class CheckUpdate
    {
        #region Check for update
        public void checkUpdate()
        {
            string message = "";
            string verFromWeb = "";

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://www.updatesite.example/updates.xml");
            request.UserAgent = "sytazo-addin-request";
            // The timeout is in milliseconds, so the request gives up after ten seconds and the
            // catch block below reports it.
            request.Timeout = 10000;

            HttpWebResponse response = null;
            XmlTextReader reader = null;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
                reader = new XmlTextReader(response.GetResponseStream());
                // DTDs are ignored and no resolver is set, so the reader fetches no external
                // entities or schemas named in the feed.
                reader.DtdProcessing = DtdProcessing.Ignore;
                reader.XmlResolver = null;
                reader.MoveToContent();

                string elementName = "";
                // Only a document whose root element is named sytazo is read; any other root
                // leaves both strings empty, so no message is shown at all.
                if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == "sytazo"))
                {
                    while (reader.Read())
                    {
                        // The last element name seen decides where the next text node goes, so
                        // version or message text at any depth is taken, and a later duplicate
                        // overwrites an earlier value.
                        if (reader.NodeType == XmlNodeType.Element)
                        { elementName = reader.Name; }
                        else
                        {
                            if ((reader.NodeType == XmlNodeType.Text) && (reader.HasValue))
                            {
                                switch (elementName)
                                {
                                    case "version":
                                        {
                                            verFromWeb = reader.Value;
                                            break;
                                        }
                                    case "message":
                                        {
                                            message = reader.Value;
                                            break;
                                        }
                                    default:
                                        {
                                            break;
                                        }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc) { LoggerManager.Instance.WriteException(exc); MsgBox.Instance.showMsgBox("Cannot access updatesite.example to check sytaZo latest version."); }
            finally
            {
                if (reader != null) reader.Close();
                if (response != null) response.Close();
            }

            if (verFromWeb != "")
            {
                string prod_version = common.Constants.VERSION;
                if (prod_version != "")
                {
                    Version newVersion;
                    // TryParse checks the feed's value: for example "1.2.3" parses, while "1.2b"
                    // does not and ends the check with a notice.
                    if (!Version.TryParse(verFromWeb, out newVersion))
                    {
                        MsgBox.Instance.showMsgBoxCustomTitle("The version found on www.updatesite.example cannot be read: " + verFromWeb, "sytaZo Update Check");
                        return;
                    }
                    // The product constant is parsed with the constructor, which throws on a
                    // malformed value instead of returning false.
                    Version curVersion = new Version(prod_version);

                    // Versions compare component by component, so 1.10.0 against 1.9.2 gives a
                    // positive result because 10 is greater than 9.
                    int result = newVersion.CompareTo(curVersion);
                    // The feed's message is appended right after the version number, with no
                    // separator between them.
                    if (result > 0)
                        MsgBox.Instance.showMsgBoxCustomTitle("A greater version is available to download from www.updatesite.example:" + Environment.NewLine + verFromWeb + message, "sytaZo Update Check");
                    else if (result < 0)
                        MsgBox.Instance.showMsgBoxCustomTitle("This is the latest version.", "sytaZo Update Check");
                    else
                        MsgBox.Instance.showMsgBoxCustomTitle("This is the latest version.", "sytaZo Update Check");
                }
            }
        }
        #endregion
    }
}
