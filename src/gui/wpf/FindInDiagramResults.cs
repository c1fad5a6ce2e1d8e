/*
 * An immutable row describing one element or connector usage found in a diagram, shaped for
 * display as a results line. Every value is set once in the constructor and the properties are
 * get-only. OrigParentPackage and OrigDiagram are kept alongside Parent_Package and Diagram as
 * separately passed values.
 */
using System.ComponentModel;
using sytazo.common;

namespace sytazo.gui.wpf
{
    public class FindInDiagramResults
    {
        public string Usage_Type { get; }

        public int ID { get; }

        public int Diagram_ID { get; }

        public string Created { get; }

        public string Modified { get; }

        public string Author { get; }

        public string Locked { get; }

        /// <summary>
        /// The DisplayName attribute gives this property the label "Parent Package" wherever
        /// component-model display names are read.
        /// </summary>
        [DisplayName("Parent Package")]
        public string Parent_Package { get; }

        public string OrigParentPackage { get; }

        public string Type { get; }

        public string Diagram { get; }

        public string OrigDiagram { get; }

        public FindInDiagramResults(RowType rowType, int eltConnectID, int diagramID, string createdDate, string modifiedDate, string author, string isLocked, string parentPkg, string origParentPkg, string diagramType,
            string diagram, string origDiagram)
        {
            // The RowType enum name is shown with its underscores turned into spaces, so a member
            // named Foo_Bar displays as "Foo Bar".
            this.Usage_Type = rowType.ToString().Replace("_", " ");
            // The element or connector id passed as eltConnectID is exposed as ID.
            this.ID = eltConnectID;
            this.Diagram_ID = diagramID;
            this.Created = createdDate;
            this.Modified = modifiedDate;
            this.Author = author;
            this.Locked = isLocked;
            this.Parent_Package = parentPkg;
            this.OrigParentPackage = origParentPkg;
            this.Type = diagramType;
            this.Diagram = diagram;
            this.OrigDiagram = origDiagram;
        }
    }
}
