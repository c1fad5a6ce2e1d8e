// Stand-in for Sparx EA's automation interface (Interop.EA, Package): not EA. A package is a t_package row and,
// below the root, a t_object row (Object_Type 'Package') with the same ea_guid, as in EA.
using System.Collections.Generic;

namespace EA
{
    public class Package
    {
        readonly Row _row;
        Element _element;

        internal Package(Repository repo, Dictionary<string, object> values)
        {
            _row = new Row(repo, "t_package", "Package_ID", values);
        }

        Repository Repo { get { return _row.Repo; } }

        public int PackageID { get { return _row.Id; } }
        public string PackageGUID { get { return _row.Text("ea_guid"); } }
        /// <summary>
        /// Read-only here, whereas EA lets a package's name be set.
        /// </summary>
        public string Name { get { return _row.Text("Name"); } }
        public int ParentID { get { return _row.Int("Parent_ID"); } }
        public bool IsModel { get { return ParentID == 0; } }
        public bool IsControlled { get { return _row.Int("IsControlled") != 0; } }

        /// <summary>0 when not controlled, else 1 (checked in): there is no version control here.</summary>
        public int VersionControlGetStatus()
        {
            return IsControlled ? 1 : 0;
        }

        /// <summary>The package's own element (null for a root); one object per package object, as in EA.</summary>
        public Element Element
        {
            get
            {
                if (_element == null)
                {
                    var row = Repo.ReadRow("SELECT * FROM t_object WHERE ea_guid = @p0 AND Object_Type = 'Package'", PackageGUID);
                    if (row != null) _element = new Element(Repo, row);
                }
                return _element;
            }
        }

        /// <summary>
        /// Packages, Elements and Diagrams take no delete action, so Collection.Delete throws here,
        /// whereas EA deletes the child.
        /// </summary>
        public Collection Packages
        {
            get
            {
                return new Collection(() => Repo.ReadRows("SELECT * FROM t_package WHERE Parent_ID = @p0 ORDER BY Package_ID", PackageID)
                    .ConvertAll<object>(r => new Package(Repo, r)),
                    (name, type) =>
                    {
                        var p = new Package(Repo, null);
                        p._row.Set("Name", name);
                        p._row.Set("Parent_ID", PackageID);
                        p._row.Set("ea_guid", Row.NewGuid());
                        return p;
                    });
            }
        }

        public Collection Elements
        {
            get
            {
                return new Collection(() => Repo.ReadRows("SELECT * FROM t_object WHERE Package_ID = @p0 AND ParentID = 0 AND Object_Type <> 'Package' ORDER BY Object_ID", PackageID)
                    .ConvertAll<object>(r => new Element(Repo, r)),
                    (name, type) => Element.NewElement(Repo, name, type, PackageID, 0));
            }
        }

        public Collection Diagrams
        {
            get
            {
                return new Collection(() => Repo.ReadRows("SELECT * FROM t_diagram WHERE Package_ID = @p0 AND ParentID = 0 ORDER BY Diagram_ID", PackageID)
                    .ConvertAll<object>(r => new Diagram(Repo, r)),
                    (name, type) => Diagram.NewDiagram(Repo, name, type, PackageID));
            }
        }

        public bool Update()
        {
            bool inserting = PackageID == 0;
            _row.Update();
            if (inserting)
            {
                var e = EA.Element.NewElement(Repo, Name, "Package", ParentID, 0);
                e.Row.Set("PDATA1", PackageID.ToString());
                e.Row.Set("ea_guid", PackageGUID);
                e.Update();
                _element = e;
            }
            return true;
        }
    }
}
