/*
 * Reuses or creates a port among a target element's embedded elements, copying name, stereotype
 * and property type from a source port, and returns that port's element ID.
 */
using System;

namespace sytazo.app
{
    class SytaZoPort : IPort
    {
        public int CopyPorttoEmbeddedElement(EA.Repository repository, EA.Element srcPort, EA.Element trgElt)
        {
            int eltID = -1;
            /* test if port already exists */
            bool found = false;
            foreach (EA.Element elt in trgElt.EmbeddedElements)
            {
                // An embedded Port whose indexer value 2 equals the source port's GUID counts as a
                // copy already made, and the first such match returns at once.
                if (elt.MetaType.Equals("Port") && srcPort.ElementGUID == elt[2])
                {
                    found = true;
                    return elt.ElementID;
                }
            }

            if (!found)
            {
                var newPort = (EA.Element)trgElt.EmbeddedElements.AddNew(srcPort.Name, "Port");
                newPort.Stereotype = srcPort.Stereotype;
                newPort.PropertyType = srcPort.PropertyType;
                newPort.Update();
                // Only Property or Part targets get the extra query that links the source and new
                // port GUIDs.
                if (trgElt.MetaType.Equals("Property") || trgElt.MetaType.Equals("Part"))
                {
                    sytazo.tools.sql.QueryManager.Instance.updateobjectPData_eaGUID(repository, srcPort.ElementGUID, newPort.ElementGUID, 3);
                }

                newPort.Update();
                newPort.Refresh();
                trgElt.EmbeddedElements.Refresh();
                eltID = newPort.ElementID;
            }
            return eltID;
        }
    }
}
