/*
 * Copies SysML parts into another part's embedded elements and puts Part, Block and Port elements
 * on a diagram when they are missing. DisplayEmbeddedElement looks up the element and calls
 * AddMissingObjInDiag. When that reports a change, it reloads the diagram and adds one to the
 * processedParts counter. Callers thread that counter through repeated calls so that each new
 * object is offset from the previous one. Without a main element, objects stack down a column at
 * the left. With one, a database lookup first checks whether the element is already on the
 * diagram. Ports are then lined up along the main element's diagram object, and parts are added
 * after that object is widened or heightened to a minimum size.
 */
using sytazo.common;
using System;
using System.Xml;

namespace sytazo.app
{
    class SytaZoEmbedElement : IEmbedElement
    {
        /// <summary>
        /// Returns the ElementID of a matching embedded part, or of a newly created one, and
        /// returns -1 when either element is not a Part. A match means the embedded part's indexer
        /// value at 0 equals the block part's, and the first match returns at once.
        /// </summary>
        public int CopyPartsFromBlock(EA.Repository repository, EA.Element blockPart, EA.Element targetPart)
        {
            //Does the target part already have this part embedded?

            if (blockPart.MetaType.Equals("Part") && targetPart.MetaType.Equals("Part"))
            {
                bool b_isFoundPart = false;
                foreach (EA.Element embeddedPart in targetPart.EmbeddedElements)
                {
                    if (embeddedPart[0] == blockPart[0])
                    {
                        b_isFoundPart = true;
                        return embeddedPart.ElementID;
                    }
                }

                // Add the part to the target part as an embedded element...
                if (!b_isFoundPart)
                {
                    // Add new element
                    EA.Element newPart = targetPart.EmbeddedElements.AddNew("", "Part");
                    // Only name, multiplicity, stereotype and property type are copied from the
                    // block part; everything else keeps what AddNew gave the new part.
                    newPart.Name = blockPart.Name;
                    newPart.Multiplicity = blockPart.Multiplicity;
                    newPart.Stereotype = blockPart.Stereotype;
                    newPart.PropertyType = blockPart.PropertyType;
                    newPart.Update();
                    return newPart.ElementID;
                }
            }
            // Reached only when the MetaType check fails, so -1 means nothing was looked up or
            // created.
            return -1;
        }

        public int DisplayEmbeddedElement(EA.Repository repository, EA.Diagram diag, int eltID, EA_ObjectType type, int processedParts)
        {
            // Passing null as the main element selects the left-column layout in
            // AddMissingObjInDiag.
            return DisplayEmbeddedElement(repository, diag, eltID, type, null, processedParts);
        }

        /// <summary>
        /// Returns processedParts unchanged, or one higher when the diagram was changed and
        /// reloaded.
        /// </summary>
        public int DisplayEmbeddedElement(EA.Repository repository, EA.Diagram diag, int eltID, EA_ObjectType type, EA.Element mainElement, int processedParts)
        {
            bool isDiagramUpdated = false;
            EA.Element currentElt = repository.GetElementByID(eltID);

            // Any other metatype skips placement entirely, so the counter comes back unchanged.
            if (currentElt.MetaType == "Part" || currentElt.MetaType == "Block" || currentElt.MetaType == "Port")
                isDiagramUpdated = AddMissingObjInDiag(repository, mainElement, currentElt, diag, processedParts);

            if (isDiagramUpdated)
            {
                // The reload happens only after a change, so a call that adds nothing costs no
                // reload.
                repository.ReloadDiagram(diag.DiagramID);
                processedParts++;
            }

            return processedParts; // Returns the count of processed parts so far..
        }


        /// <summary>
        /// Returns true only when a diagram object was added. The returned flag, not the updated
        /// position, is what lets the caller bump its counter.
        /// </summary>
        private bool AddMissingObjInDiag(EA.Repository repository, EA.Element mainElt, EA.Element currentElt, EA.Diagram diag, int processedParts)
        {
            string position = "";
            bool bIsModified = false;
            int defaultScale, l, t, r, b;

            //Adding element at the top left corner
            if (mainElt == null)
            {
                defaultScale = 52;
                // Each step moves 52 units down, and each box is 32 units tall, from t to b. For
                // processedParts = 2 this gives t = -70 - 104 = -174 and b = -102 - 104 = -206,
                // with l=40 and r=110 fixed.
                t = -70 - (defaultScale * processedParts);
                b = -102 - (defaultScale * processedParts);

                position = "l=40;r=110;t=" + t + ";b=" + b + ";";
                EA.DiagramObject diagramElement = diag.DiagramObjects.AddNew(position, "");
                diagramElement.ElementID = currentElt.ElementID;
                // No presence check is made on this path. If Update throws, the exception is
                // logged and shown, and the method still reports a change.
                try
                {
                    diagramElement.Update();
                }
                catch (Exception ex)
                {
                    tools.logger.LoggerManager.Instance.WriteException(ex);
                    tools.msgbox.MsgBox.Instance.showExceptionMsgBox(ex);
                }
                bIsModified = true; // Update the number of change to perform the reload diagram
            }
            else
            {
                // The lookup result is parsed as XML, and this branch adds something only when no
                // node matches the formatted Diagram_ID path. Any match leaves the diagram alone
                // and returns false.
                string retrievedXML = tools.sql.QueryManager.Instance.findInDiagram(repository, currentElt.ElementID, diag.DiagramID);
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(retrievedXML);
                String strId = tools.sql.QueryManager.Instance.dbmsManager.formatColumnName("//Diagram_ID");

                if (xmldoc.SelectNodes(strId).Count == 0)
                {
                    if (currentElt.MetaType == "Port")
                    {
                        foreach (EA.DiagramObject dobj in diag.DiagramObjects)
                        {
                            if (dobj.ElementID == mainElt.ElementID)
                            {
                                defaultScale = 7;
                                // Each port is 15 by 15 and shifts 35 units right per processed
                                // part. With a main object at top=-50 and left=100, and
                                // processedParts = 1, this gives t=-43, l=137, r=152, b=-58.
                                t = dobj.top + defaultScale;
                                l = dobj.left + 2 + (defaultScale * 5 * processedParts);
                                r = l + 15;
                                b = t - 15;
                                position = "l=" + l + ";r=" + r + ";t=" + t + ";b=" + b + ";";

                                //This is a new port: place it at the top left corner
                                foreach (EA.Element embeddedElt in mainElt.EmbeddedElements)
                                {
                                    // The object added is the main element's embedded element, not
                                    // currentElt. It matches either by GUID or when its indexer
                                    // value at 2 equals currentElt's GUID.
                                    if (embeddedElt.ElementGUID == currentElt.ElementGUID || embeddedElt[2] == currentElt.ElementGUID)
                                    {
                                        addDiagramObject(position, diag, embeddedElt);
                                        return true;
                                    }
                                }
                                // Reached when the main element is on the diagram but no embedded
                                // element matches. The method then returns false, as it also does
                                // when the main element is not on the diagram.
                                break;
                            }
                        }
                    }
                    else if (currentElt.MetaType == "Part")
                    {
                        foreach (EA.DiagramObject dobj in diag.DiagramObjects)
                        {
                            if (mainElt.ElementID == dobj.ElementID)
                            {
                                bool bIsWidthModified = false;
                                defaultScale = 170;
                                // The main object is grown to at least 170 wide and 100 tall,
                                // keeping left and top fixed. It is saved only when one of the two
                                // sizes changed.
                                if(dobj.right - dobj.left < defaultScale)
                                {
                                    dobj.right = dobj.left + defaultScale;
                                    bIsWidthModified = true;
                                }
                                defaultScale = 100;
                                if (dobj.top - dobj.bottom < defaultScale)
                                {
                                    dobj.bottom = dobj.top - defaultScale;
                                    bIsWidthModified = true;
                                }
                                if(bIsWidthModified)
                                {
                                    try
                                    {
                                        dobj.Update();
                                    }
                                    catch (Exception ex)
                                    {
                                        tools.logger.LoggerManager.Instance.WriteException(ex);
                                        tools.msgbox.MsgBox.Instance.showExceptionMsgBox(ex);
                                    }
                                }
                                break;
                            }
                        }
                        // The position is still empty on this path, so the part is added with no
                        // coordinates. It is added even when the main element has no object on the
                        // diagram.
                        addDiagramObject(position, diag, currentElt);
                        bIsModified = true; // Update the number of change to perform the reload diagram
                    }
                }
            }

            return bIsModified;
        }


        private void addDiagramObject(String position, EA.Diagram diag, EA.Element currentElt)
        {
            EA.DiagramObject diagramElement = diag.DiagramObjects.AddNew(position, "");
            // The check uses Type, not MetaType. Only elements whose Type is Port get the extra
            // label style before the save; other types keep the default style.
            if (currentElt.Type.Equals("Port"))
            {
                diagramElement.Style = "LBL=CX=21:CY=13:OX=0:OY=0:HDN=0:BLD=0:ITA=0:UND=0:CLR=-1:ALN=1:ALT=0:ROT=0;";
            }
            diagramElement.ElementID = currentElt.ElementID;
            try
            {
                // Failures are logged and shown rather than thrown, so the caller carries on as if
                // the object was added.
                diagramElement.Update();
            }
            catch (Exception ex)
            {
                tools.logger.LoggerManager.Instance.WriteException(ex);
                tools.msgbox.MsgBox.Instance.showExceptionMsgBox(ex);
            }
        }
    }
}
