/*
 * Turns two grouped count queries on a package into lists of triples, one triple per returned row
 * in query order: element counts per stereotype and element type, and class attribute counts per
 * class stereotype and attribute stereotype. Both run a QueryManager query returning XML, select
 * Row nodes through formatColumnName, and read columns by literal names; the elementStats flag is
 * not read.
 */
using sytazo.common;
using sytazo.tools.logger;
using sytazo.tools.sql;
using System.Collections.Generic;
using System.Xml;

namespace sytazo.app.stats
{
    class PackageStats : IPackageStats
    {
        /// <summary>
        /// Each triple holds numelement in t, stereotype in x and elementtype in y.
        /// </summary>
        public List<Triple<int, string, string>> countPackageElements(EA.Repository repository, EA.Package package, bool elementStats)
        {
            List<Triple<int, string, string>> results = new List<Triple<int, string, string>>();

            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(QueryManager.Instance.countPackageElementsByStereotypeByType(repository, package));

            XmlNodeList dbResults;
            string myTag = QueryManager.Instance.dbmsManager.formatColumnName("//Row");
            dbResults = xmldoc.SelectNodes(myTag);

            for (int i = 0; i < dbResults.Count; i++)
            {
                Triple<int, string, string> triple = new Triple<int, string, string>();
                int myValue;
                // A count that fails to parse becomes 0, since TryParse sets the out value to 0 on
                // failure.
                int.TryParse(dbResults[i].SelectSingleNode("numelement").InnerText, out myValue);
                triple.t = myValue;
                triple.x = dbResults[i].SelectSingleNode("stereotype").InnerText;
                triple.y = dbResults[i].SelectSingleNode("elementtype").InnerText;
                results.Add(triple);
            }
            return results;
        }

        public List<Triple<int, string, string>> countPackageClassAttributes(EA.Repository repository, EA.Package package, bool elementStats)
        {
            List<Triple<int, string, string>> results = new List<Triple<int, string, string>>();

            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(QueryManager.Instance.countPackageClassAttributesByStereotype(repository, package));

            XmlNodeList dbResults;
            string myTag = QueryManager.Instance.dbmsManager.formatColumnName("//Row");
            dbResults = xmldoc.SelectNodes(myTag);

            for (int i = 0; i < dbResults.Count; i++)
            {
                Triple<int, string, string> triple = new Triple<int, string, string>();
                int myValue;
                // Here t is numattribute, x class_stereotype and y attribute_stereotype, so one
                // class stereotype can appear in several triples, once per attribute stereotype.
                int.TryParse(dbResults[i].SelectSingleNode("numattribute").InnerText, out myValue);
                triple.t = myValue;
                triple.x = dbResults[i].SelectSingleNode("class_stereotype").InnerText;
                triple.y = dbResults[i].SelectSingleNode("attribute_stereotype").InnerText;
                results.Add(triple);
            }
            return results;
        }
    }
}
