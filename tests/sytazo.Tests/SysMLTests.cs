/*
 * Checks SysMLLookup's part stereotype mapping and SytaZoPort's port copy. AddBlock writes a
 * t_xref stereotype row that lists block and a second stereotype for a class, and AddPart makes a
 * Part owned by a block with PDATA1 holding its classifier's GUID. The mapping test builds a
 * marked diagram whose blocks connect to mapping parts, reads the mapping from it, applies it to
 * an ibd and then clears it through a diagram and through a package.
 */
using System.Threading;
using EA;
using sytazo.app.sysml;
using Xunit;

namespace sytazo.Tests
{
    public class SysMLTests
    {
        private static Element AddBlock(TestModel model, Package pkg, string name, string stereotype)
        {
            Element block = model.AddElement(pkg, name, "Class", stereotype);
            // XrefID is built from the element id and Client holds the element's GUID; the
            // Description lists two stereotypes, block and the one passed in.
            model.Repo.Execute("INSERT INTO t_xref (XrefID, Name, Type, Client, Description) VALUES ('{B" + block.ElementID + "}', 'Stereotypes', 'element property', '"
                + block.ElementGUID + "', '@STEREO;Name=block;FQName=SysML1.4::block;@ENDSTEREO;@STEREO;Name=" + stereotype + ";@ENDSTEREO;')");
            return block;
        }

        private static Element AddPart(TestModel model, Element owner, string name, Element classifier, string stereotype)
        {
            Element part = model.AddChild(owner, name, "Part");
            // The classifier GUID is set by SQL, and the part is read again so that the Update
            // below starts from the row as changed.
            model.Repo.Execute("UPDATE t_object SET PDATA1 = '" + classifier.ElementGUID + "' WHERE Object_ID = " + part.ElementID);
            part = model.Repo.GetElementByID(part.ElementID);
            part.StereotypeEx = stereotype;
            part.Update();
            return part;
        }

        [Fact]
        public void PartStereotypesAreSynchronizedFromTheMappingDiagramThenCleared()
        {
            using (var model = new TestModel())
            {
                Package mappingPkg = model.AddPackage(model.Root, "Mapping");
                Diagram mappingDiagram = model.AddDiagram(mappingPkg, "Stereotype mapping", "CompositeStructure");
                // The sytazo_sysml stereotype on this diagram marks it as the one the mapping is
                // read from.
                model.Repo.Execute("UPDATE t_diagram SET Stereotype = 'sytazo_sysml' WHERE Diagram_ID = " + mappingDiagram.DiagramID);
                Element actuator = AddBlock(model, mappingPkg, "Actuator", "actuator");
                Element actuatorPart = model.AddElement(mappingPkg, "ActuatorPart", "Part", "actuatorPart");
                Element sensor = AddBlock(model, mappingPkg, "Sensor", "sensor");
                Element sensorPart = model.AddElement(mappingPkg, "SensorPart", "Part", "sensorPart");
                model.Show(mappingDiagram, actuator, 10, -10);
                model.Show(mappingDiagram, sensor, 10, -100);
                // Each block is linked by a connector to the part it maps to: actuator to
                // ActuatorPart, sensor to SensorPart.
                model.Connect(actuator, actuatorPart);
                model.Connect(sensor, sensorPart);

                Package systemPkg = model.AddPackage(model.Root, "System");
                Diagram ibd = model.AddDiagram(systemPkg, "System ibd", "CompositeStructure");
                Element system = AddBlock(model, systemPkg, "Robot", "system");
                Element arm = AddPart(model, system, "arm", actuator, "old");
                Element eye = AddPart(model, system, "eye", sensor, "");
                model.Show(ibd, system, 10, -10);

                var lookup = new SysMLLookup();
                var mapping = lookup.getSysMLIBDStereotypeMappings(model.Repo, "");
                // The keys are the blocks' second stereotypes; a SortedSet makes the comparison
                // independent of dictionary order.
                Assert.Equal(new[] { "actuator", "sensor" }, new System.Collections.Generic.SortedSet<string>(mapping.Keys));
                // Each value is the mapped part element itself, not only its stereotype.
                Assert.Equal("ActuatorPart", mapping["actuator"].Name);

                // arm starts with old and eye with no stereotype; each takes the part stereotype
                // mapped from its classifier's key, while the system block shown on the ibd keeps
                // its own.
                lookup.updateSysMLstereotypes(model.Repo, ibd, mapping, CancellationToken.None);
                Assert.Equal("actuatorPart", model.Repo.GetElementByID(arm.ElementID).StereotypeEx);
                Assert.Equal("sensorPart", model.Repo.GetElementByID(eye.ElementID).Stereotype);
                Assert.Equal("system", model.Repo.GetElementByID(system.ElementID).Stereotype);

                // a package shown on a diagram stands for its own content, not for its owner's
                Diagram subView = model.AddDiagram(systemPkg, "Sub view");
                // Element gives the package's own element, which is what a diagram object can
                // show.
                model.Show(subView, model.AddPackage(systemPkg, "Sub").Element, 10, -10);
                // Clearing through subView reaches only Sub's content, so arm keeps actuatorPart.
                lookup.clearPartStereotypes(model.Repo, subView, CancellationToken.None);
                Assert.Equal("actuatorPart", model.Repo.GetElementByID(arm.ElementID).StereotypeEx);

                // Clearing the whole package empties both part stereotypes and removes their
                // t_xref rows, yet the block keeps system.
                lookup.clearPartStereotypes(model.Repo, systemPkg, CancellationToken.None);
                Assert.Equal("", model.Repo.GetElementByID(arm.ElementID).Stereotype);
                Assert.Equal("", model.Repo.GetElementByID(eye.ElementID).Stereotype);
                Assert.Equal("0", model.Scalar("SELECT count(*) AS cnt FROM t_xref WHERE Client IN ('" + arm.ElementGUID + "', '" + eye.ElementGUID + "')"));
                Assert.Equal("system", model.Repo.GetElementByID(system.ElementID).Stereotype);
            }
        }

        [Fact]
        public void APortIsCopiedOnceOntoAPart()
        {
            using (var model = new TestModel())
            {
                Package pkg = model.AddPackage(model.Root, "Ports");
                // The port is a child of a block, and the part is a separate element in the same
                // package.
                Element port = model.AddChild(model.AddElement(pkg, "Block"), "in", "Port");
                Element part = model.AddElement(pkg, "part", "Part");
                var ports = new sytazo.app.SytaZoPort();

                // The first copy creates a new element; a second copy onto the part, read again
                // from the model, returns the same id instead of adding another.
                int copy = ports.CopyPorttoEmbeddedElement(model.Repo, port, part);
                Assert.NotEqual(port.ElementID, copy);
                Assert.Equal(copy, ports.CopyPorttoEmbeddedElement(model.Repo, port, model.Repo.GetElementByID(part.ElementID)));
            }
        }
    }
}
