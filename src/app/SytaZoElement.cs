/*
 * Gives the add-in's element operations one entry point. Sorting, lock finding, SysML stereotype
 * lookup and diagram search are passed to four helper objects that each instance creates once and
 * keeps. The two creation methods work the same way: they add a Text element to the package that
 * owns the diagram, set its subtype and fields, and save it with Update. They then link a new
 * diagram object to it by ElementID. The legend is placed on the diagram only when asked, while
 * the reference is always placed.
 */
using sytazo.common;
using System;
using System.Collections.Generic;
using System.Threading;

namespace sytazo.app
{
    class SytaZoElement : IElement
    {
        /// <summary>
        /// The shown code never reassigns these helpers after the field initialisers run. Every
        /// getter and pass-through call therefore reaches the same helper instance for the life of
        /// this object.
        /// </summary>
        private sorting.IElementSorting _elementSorting = new sorting.ElementSorting();
        private security.IFindLocks _findLocks = new security.FindLocks();
        private sysml.ISysML _sysmlLookup = new sysml.SysMLLookup();
        private findindiagram.IFindInDiagrams _findinDiags = new findindiagram.FindInDiagrams();

        /// <summary>
        /// Returns the held helper, not a copy, so state kept inside it is shared across callers.
        /// </summary>
        public sorting.IElementSorting getElementSorting()
        {
            return _elementSorting;
        }

        public security.IFindLocks getFindLocks()
        {
            return _findLocks;
        }

        /// <summary>
        /// Straight pass-through; the string keys and elements of the mapping come entirely from
        /// the SysML lookup helper.
        /// </summary>
        public Dictionary<string, EA.Element> getSysMLIBDStereotypeMappings(EA.Repository repository, string diagramStereotype)
        {
            return _sysmlLookup.getSysMLIBDStereotypeMappings(repository, diagramStereotype);
        }

        public void updateSysMLstereotypes(EA.Repository repository, EA.Element elt, Dictionary<string, EA.Element> mapping, CancellationToken ct)
        {
            _sysmlLookup.updateSysMLstereotypes(repository, elt, mapping, ct);
        }

        public void clearPartStereotypes(EA.Repository repository, EA.Element elt, CancellationToken ct)
        {
            _sysmlLookup.clearPartStereotypes(repository, elt, ct);
        }

        /// <summary>
        /// Returns nothing, so any results come back only through the six lists the caller passes
        /// in, which are handed on unchanged.
        /// </summary>
        public void PopulateLists(EA.Repository repo, EA.Element elt,
                                  List<Tuple<int, int>> foundDiagramObjIDList_Link,
                                  List<Tuple<int, int>> foundDiagramObjIDList_Classifier,
                                  List<Tuple<int, int>> foundDiagramObjIDList_Instance,
                                  List<Tuple<int, int>> foundDiagramObjIDList_ImageAsset,
                                  List<Tuple<int, int>> foundDiagramObjIDList_ImageAssetClassifier,
                                  List<Tuple<int, int>> foundDiagramObjIDList_Flow)
        {
            _findinDiags.PopulateLists(repo, elt, foundDiagramObjIDList_Link, foundDiagramObjIDList_Classifier,
                                       foundDiagramObjIDList_Instance, foundDiagramObjIDList_ImageAsset,
                                       foundDiagramObjIDList_ImageAssetClassifier, foundDiagramObjIDList_Flow);
        }

        /// <summary>
        /// The legend element belongs to the diagram's package and stays in the model even when
        /// addToDiagram is false; the return value is that element either way.
        /// </summary>
        public EA.Element createDiagramLegend(EA.Repository repository, EA.Diagram diag, string legendName, string legendDesc, bool addToDiagram, string position)
        {
            EA.Package package = repository.GetPackageByID(diag.PackageID);
            EA.Element legend = (EA.Element)package.Elements.AddNew(legendName, "Text");
            // Subtype and StyleEx are set before the first Update, so the element is saved once
            // with them already in place.
            legend.Subtype = 76;
            legend.StyleEx = "LegendOpts=31;LegendTypeObj=Filter=:;LegendTypeObjV2=Filter&_eq_^&_sc_^;LegendTypeConn=Filter=:;LegendTypeConnV2=Filter&_eq_^&_sc_^;";
            legend.Update();
            // The description goes into a separate record keyed by the element GUID, written only
            // after Update has saved the element.
            tools.sql.QueryManager.Instance.insertxrefRecordExtended(repository, "CustomProperties", "element property", "Public", legendDesc, legend.ElementGUID);

            if (addToDiagram)
            {
                // The position string is passed as the name argument of AddNew. Setting ElementID
                // before the diagram object's Update is what ties the new object to the legend.
                EA.DiagramObject diagramElement = (EA.DiagramObject)diag.DiagramObjects.AddNew(position, "");
                diagramElement.ElementID = legend.ElementID;
                diagramElement.Update();
                // Refresh reloads the collection with the new object, and diag.Update saves the
                // diagram itself.
                diag.DiagramObjects.Refresh();
                diag.Update();
            }
            return legend;
        }

        public void addSytazoReference(EA.Repository repository, EA.Diagram diag, string url, string text, string position)
        {
            EA.Package package = repository.GetPackageByID(diag.PackageID);
            EA.Element reference = (EA.Element)package.Elements.AddNew(text, "Text");
            // Alias carries the display text, while Name is overwritten below with the link
            // target.
            reference.Subtype = 19;
            reference.Alias = text;
            // Both a null and an empty url fall back to the fixed default target.
            if (string.IsNullOrEmpty(url))
                reference.Name = "http://www.modeling-addin.example";
            else
                reference.Name = url;
            reference.Update();

            // Unlike createDiagramLegend, this always places the new element on the diagram and
            // returns nothing.
            EA.DiagramObject diagramElement = (EA.DiagramObject)diag.DiagramObjects.AddNew(position, "");
            diagramElement.ElementID = reference.ElementID;
            diagramElement.Update();
            diag.DiagramObjects.Refresh();
            diag.Update();
        }
    }
}
