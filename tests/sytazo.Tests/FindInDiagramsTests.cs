/*
 * Tests how FindInDiagrams collects the diagrams that show an element or connector, as (diagram
 * ID, object ID) pairs spread over six lists that PopulateLists fills. The first test builds a
 * small plant model with a class, an instance of it and an information flow that conveys an item.
 * It then compares each list with the expected hits. The second test checks that DiagramUtils
 * opens a diagram and selects an element or a connector in it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EA;
using sytazo.app.findindiagram;
using sytazo.tools.diagram;
using Xunit;

namespace sytazo.Tests
{
    public class FindInDiagramsTests
    {
        /// <summary>
        /// Creates six empty lists and passes them in order. As the assertions here show, list 0
        /// holds the element's own appearances, list 1 the appearances of instances of a
        /// classifier, list 2 those of an instance's classifier, and list 5 the flows that convey
        /// the element.
        /// </summary>
        private static List<Tuple<int, int>>[] Find(TestModel model, Element elt)
        {
            var lists = Enumerable.Range(0, 6).Select(i => new List<Tuple<int, int>>()).ToArray();
            new FindInDiagrams().PopulateLists(model.Repo, elt, lists[0], lists[1], lists[2], lists[3], lists[4], lists[5]);
            return lists;
        }

        private static string Hits(List<Tuple<int, int>> hits)
        {
            // Hits are sorted by diagram ID, then object ID, so the string does not depend on
            // query order. For example, hits (7,3) and (5,3) give "5:3 7:3".
            return string.Join(" ", hits.OrderBy(h => h.Item1).ThenBy(h => h.Item2).Select(h => h.Item1 + ":" + h.Item2));
        }

        [Fact]
        public void ElementInstancesConnectorsAndItemFlowsAreFoundInEveryDiagramShowingThem()
        {
            using (var model = new TestModel())
            {
                Package pkg = model.AddPackage(model.Root, "Plant");
                Element pump = model.AddElement(pkg, "Pump");
                Element valve = model.AddElement(pkg, "Valve");
                Element water = model.AddElement(pkg, "Water", "InformationItem");
                Element pump1 = model.AddElement(pkg, "pump1", "Object");
                // Setting Classifier by SQL makes pump1 an instance of Pump, which is what puts
                // pump1's diagrams in Pump's instance list.
                model.Repo.Execute("UPDATE t_object SET Classifier = " + pump.ElementID + " WHERE Object_ID = " + pump1.ElementID);
                Diagram d1 = model.AddDiagram(pkg, "Classes");
                Diagram d2 = model.AddDiagram(pkg, "Both");
                Diagram d3 = model.AddDiagram(pkg, "Instances");
                model.Show(d1, pump, 10, -10);
                model.Show(d2, pump, 10, -10);
                model.Show(d2, valve, 200, -10);
                model.Show(d2, pump1, 10, -200);
                model.Show(d3, pump1, 10, -10);
                int flow = model.Connect(pump, valve, "InformationFlow");
                // A flow's conveyed item is stored as a MOFProps row in t_xref. Its Client is the
                // connector's GUID and its Description is the GUID of the conveyed element, which
                // links Water to the flow.
                model.Repo.Execute("INSERT INTO t_xref (XrefID, Name, Type, Behavior, Client, Description) SELECT '{F1}', 'MOFProps', 'connector property', 'conveyed', ea_guid, '"
                    + water.ElementGUID + "' FROM t_connector WHERE Connector_ID = " + flow);

                var found = Find(model, pump);
                // Pump is drawn on d1 and d2, so its own list has both. d3 shows only the instance
                // and is left out.
                Assert.Equal(d1.DiagramID + ":" + pump.ElementID + " " + d2.DiagramID + ":" + pump.ElementID, Hits(found[0]));
                Assert.Equal(d2.DiagramID + ":" + pump1.ElementID + " " + d3.DiagramID + ":" + pump1.ElementID, Hits(found[1]));
                // Pump has no classifier, so the classifier list stays empty.
                Assert.Empty(found[2]);

                // pump1 is fetched again by ID after the SQL update. For an instance, list 0 holds
                // its own appearances and list 2 holds those of its classifier, Pump.
                found = Find(model, model.Repo.GetElementByID(pump1.ElementID));
                Assert.Equal(d2.DiagramID + ":" + pump1.ElementID + " " + d3.DiagramID + ":" + pump1.ElementID, Hits(found[0]));
                Assert.Equal(d1.DiagramID + ":" + pump.ElementID + " " + d2.DiagramID + ":" + pump.ElementID, Hits(found[2]));

                // The flow appears only on d2, the one diagram that shows both Pump and Valve, so
                // Water's conveyed-by list has a single hit.
                Assert.Equal(d2.DiagramID + ":" + flow, Hits(Find(model, water)[5]));

                var connectorHits = new List<Tuple<int, int>>();
                // The connector overload fills one list: the diagrams that show the connector.
                new FindInDiagrams().PopulateLists(model.Repo, model.Repo.GetConnectorByID(flow), connectorHits);
                Assert.Equal(d2.DiagramID + ":" + flow, Hits(connectorHits));
            }
        }

        [Fact]
        public void TheSingleHitIsOpenedAndSelected()
        {
            using (var model = new TestModel())
            {
                Package pkg = model.AddPackage(model.Root, "Plant");
                Element pump = model.AddElement(pkg, "Pump");
                Element valve = model.AddElement(pkg, "Valve");
                Diagram d1 = model.AddDiagram(pkg, "One");
                Diagram d2 = model.AddDiagram(pkg, "Two");
                model.Show(d1, pump, 10, -10);
                model.Show(d2, pump, 10, -10);
                model.Show(d2, valve, 200, -10);
                int connector = model.Connect(pump, valve, "Association");

                // Selecting in a diagram also opens it, so d2 becomes the current diagram and the
                // valve becomes the context element.
                DiagramUtils.Instance.selectObjectinDiagram(valve.ElementID, d2, model.Repo);
                Assert.Equal(d2.DiagramID, model.Repo.GetCurrentDiagram().DiagramID);
                Assert.Equal(ObjectType.otElement, model.Repo.GetContextItemType());
                Assert.Equal(valve.ElementID, ((Element)model.Repo.GetContextObject()).ElementID);

                // With the connector flag set, the ID is read as a connector ID. The connector
                // becomes the selection and no objects stay selected.
                DiagramUtils.Instance.selectObjectinDiagram(connector, d2, model.Repo, true);
                Assert.Equal(ObjectType.otConnector, model.Repo.GetContextItemType());
                Assert.Equal(connector, model.Repo.GetCurrentDiagram().SelectedConnector.ConnectorID);
                Assert.Equal(0, model.Repo.GetCurrentDiagram().SelectedObjects.Count);
            }
        }
    }
}
