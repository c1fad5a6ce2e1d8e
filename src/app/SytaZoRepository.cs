/*
 * Copies element notes into element names, or clears those names, for a list of object types, and
 * counts the elements involved. Each query goes through QueryManager and comes back as XML whose
 * Row nodes are read with XmlDocument. On the populate path each object type is handled in turn by
 * ProcessCopyElementsNotesToName, which rewrites names one element at a time by ea_guid.
 */
using sytazo.common;
using sytazo.tools.logger;
using sytazo.tools.sql;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Threading;


namespace sytazo.app
{
    internal class SytaZoRepository : IRepository
    {
        /// <summary>
        /// Clear mode (isPopulate false) sends every type name in one ClearElementsName call and
        /// returns 0, or -1 before any clearing if cancelled. Populate mode returns the summed row
        /// counts, or -1 if cancelled between types; a cancellation noticed among a type's rows
        /// throws OperationCanceledException from the inner loop instead.
        /// </summary>
        public int CopyElementsNotesToName(EA.Repository repository, List<EA_ObjectType_BrowserNotVisible> objectTypeList, int truncateCharsNum, bool isPopulate, CancellationToken ct)
        {
            int noteAdjustedElements = 0;

            if (!isPopulate)
            {
                List<string> otList = new List<string>();

                foreach (EA_ObjectType_BrowserNotVisible objectType in objectTypeList)
                {
                    otList.Add(objectType.ToString());

                    /* for Clear function -- check for Cancellation Token */
                    if (ct.IsCancellationRequested) { return -1; }
                }

                QueryManager.Instance.ClearElementsName(repository, "Name", otList);

                return 0;
            }

            foreach (EA_ObjectType_BrowserNotVisible objectType in objectTypeList)
            {
                noteAdjustedElements += ProcessCopyElementsNotesToName(repository, objectType, truncateCharsNum, ct);

                if (ct.IsCancellationRequested) { return -1; }
            }

            LoggerManager.Instance.DebugWriteLn("DONE CopyElementsNotesToName");


            return noteAdjustedElements;
        }



        /// <summary>
        /// Returns the number of rows found, counting rows whose note was empty and whose name was
        /// therefore set to an empty string.
        /// </summary>
        private int ProcessCopyElementsNotesToName(EA.Repository repository, EA_ObjectType_BrowserNotVisible objectType, int truncateCharsNum, CancellationToken ct)
        {
            string xmlQuery;

            xmlQuery = QueryManager.Instance.getInvisibleBrowserElementsbyObjectType(repository, objectType);


            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(xmlQuery);

            XmlNodeList myNodes = xmldoc.SelectNodes(QueryManager.Instance.dbmsManager.formatColumnName("//Row"));
            if (myNodes.Count > 0)
            {
                for (int i = 0; i < myNodes.Count; i++)
                {
                    string myTag = QueryManager.Instance.dbmsManager.formatColumnName("Note");
                    if (myNodes[i].SelectSingleNode(myTag).InnerText.Length == 0)
                    {
                        QueryManager.Instance.UpdateElementsName(repository, "", myNodes[i].SelectSingleNode("ea_guid").InnerText);
                    }
                    else
                    {
                        // The note is converted with GetFormatFromField to TXT, then stripped and
                        // truncated: with truncateCharsNum 10, "Hello 'big' world" becomes "Hello
                        // big world" and then "Hello big ".
                        string strNote = repository.GetFormatFromField("TXT", myNodes[i].SelectSingleNode(myTag).InnerText);


                        //remove quotes, return, new line, line feed for pure text
                        strNote = strNote.Replace("'", "").Replace(System.Environment.NewLine, "").Replace("\n", "").Replace("\r", "");
                        // and truncate to truncateCharsNum if required
                        if (strNote.Length > truncateCharsNum)
                        {
                            strNote = strNote.Substring(0, truncateCharsNum);
                        }

                        QueryManager.Instance.UpdateElementsName(repository, strNote, myNodes[i].SelectSingleNode("ea_guid").InnerText);
                    }

                    /* check for Cancellation Token */
                    ct.ThrowIfCancellationRequested();
                }
            }

            return myNodes.Count;
        }


        /// <summary>
        /// Sums the numelement column over all rows of every type, with an empty stereotype filter;
        /// a value that fails to parse adds 0 because TryParse sets it to 0.
        /// </summary>
        public int CountNotesElements(EA.Repository repository, List<EA_ObjectType_BrowserNotVisible> objectTypeList)
        {
            int elementCount = 0;

            foreach (EA_ObjectType_BrowserNotVisible objectType in objectTypeList)
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(QueryManager.Instance.countElementsByStereotypeByType(repository, objectType.ToString(), ""));

                XmlNodeList myNodes = xmldoc.SelectNodes(QueryManager.Instance.dbmsManager.formatColumnName("//Row"));

                for (int i = 0; i < myNodes.Count; i++)
                {
                    int myValue;
                    int.TryParse(myNodes[i].SelectSingleNode("numelement").InnerText, out myValue);
                    elementCount += myValue;
                }
            }


            return elementCount;
        }

        
    }
}
