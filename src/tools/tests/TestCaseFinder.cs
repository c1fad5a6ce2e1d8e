using System.Xml;
using EA;
using sytazo.tools.sql;

namespace sytazo.tools.tests
{
    /// <summary>
    /// Finds the «testcase» element linked (Abstraction) to a package or an element; null when there is none
    /// </summary>
    internal class TestCaseFinder
    {
        public Element getTestCase(Repository repo, Package pkg)
        {
            return findTestCase(repo, QueryManager.Instance.getConnectorByTypeAndStereotype(repo, pkg));
        }

        public Element getTestCase(Repository repo, Element elt)
        {
            return findTestCase(repo, QueryManager.Instance.getConnectorByTypeAndStereotype(repo, elt));
        }

        private Element findTestCase(Repository repo, string queryResult)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(queryResult);
            XmlNode guid = doc.SelectSingleNode(QueryManager.Instance.dbmsManager.formatColumnName("//ea_guid"));
            return guid == null ? null : repo.GetElementByGuid(guid.InnerText);
        }
    }
}
