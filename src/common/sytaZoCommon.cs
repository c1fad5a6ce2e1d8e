/*
 * Holds small data objects for tree views. There are generic pair, triple and quadruple holders
 * with settable members, and a name and title holder that can carry a repository element or
 * connector along with two flags. There is also a tag object for visible-relation tree nodes,
 * which builds a node key from its level, connector type, stereotype and ids. Each constructor
 * fills only the fields it takes and leaves the rest at their declared defaults.
 */
using EA;

namespace sytazo.common
{
    #region Dotnet objects to support Treeview data save/load
    public class Pair<X, Y>
    {
        public X x { get; set; }
        public Y y { get; set; }
    }

    public class Triple<T, X, Y>
    {
        public T t { get; set; }
        public X x { get; set; }
        public Y y { get; set; }
    }

    public class Quadruple<T, X, Y, Z>
    {
        public T t { get; set; }
        public X x { get; set; }
        public Y y { get; set; }
        public Z z { get; set; }
    }

    public class sytaZoSimpleObject
    {
        public sytaZoSimpleObject(string Title)
        {
            _title = Title;
        }
        /// <summary>
        /// Here the first string is the title and the second is the name, while the connector and
        /// element overloads take the name first and leave the title empty.
        /// </summary>
        public sytaZoSimpleObject(string Title, string NewName)
        {
            _title = Title;
            _name = NewName;
        }
        public sytaZoSimpleObject(string NewName, EA.Connector Connector)
        {
            _name = NewName;
            _connector = Connector;
        }
        public sytaZoSimpleObject(string NewName, EA.Connector Connector, bool BoolValue)
        {
            _name = NewName;
            _connector = Connector;
            _boolValue = BoolValue;
        }
        public sytaZoSimpleObject(string NewName, EA.Connector Connector, bool BoolValue1, bool BoolValue2)
        {
            _name = NewName;
            _connector = Connector;
            _boolValue = BoolValue1;
            _boolValue2 = BoolValue2;
        }
        public sytaZoSimpleObject(string NewName, EA.Element Element)
        {
            _name = NewName;
            _element = Element;
        }
        /// <summary>
        /// Fields that the chosen constructor does not set keep these defaults: false for both
        /// flags, null for the element and connector, and empty strings.
        /// </summary>
        private bool _boolValue = false;
        private bool _boolValue2 = false;
        private Element _element = null;
        private Connector _connector = null;
        private string _title = "";
        private string _name = "";

        /// <summary>
        /// Title, name and the two flags are fixed at construction; only Element and Connector can
        /// be changed afterwards.
        /// </summary>
        public string Title
        {
            get { return _title; }
        }
        public string Name
        {
            get { return _name; }
        }
        public bool BoolValue_1
        {
            get { return _boolValue; }
        }
        public bool BoolValue_2
        {
            get { return _boolValue2; }
        }
        public Element Element
        {
            get { return _element; }
            set { _element = value; }
        }
        public Connector Connector
        {
            get { return _connector; }
            set { _connector = value; }
        }
    }

    public class TreeItemTagObject_VisibleRelations
    {
        public TreeItemTagObject_VisibleRelations(int level)
        {
            _level = level;
        }
        public TreeItemTagObject_VisibleRelations(int level, string connectType)
        {
            _connectType = connectType;
            _level = level;
        }
        public TreeItemTagObject_VisibleRelations(int level, string connectType, string connectStereotype)
        {
            _connectType = connectType;
            _connectStereotype = connectStereotype;
            _level = level;
        }
        public TreeItemTagObject_VisibleRelations(int level, string connectType, string connectStereotype, int eltobjid)
        {
            _connectType = connectType;
            _connectStereotype = connectStereotype;
            _eltobjid = eltobjid;
            _level = level;
        }
        /// <summary>
        /// Only this overload sets the connector id, the two flags and the texts. With any shorter
        /// overload the text properties return null and the connector id stays -1.
        /// </summary>
        public TreeItemTagObject_VisibleRelations(int level, string connectType, string connectStereotype, int eltobjid, int connectID, bool connectisHidden, bool connectisNew, string connectTextSimple, string connectTextPkg, string connectTextAlias, string connectTextFull, string connectDetails)
        {
            _connectType = connectType;
            _connectStereotype = connectStereotype;
            _eltobjid = eltobjid;
            _connectID = connectID;
            _connectisHidden = connectisHidden;
            _connectisNew = connectisNew;
            _connectTextSimple = connectTextSimple;
            _connectTextPkg = connectTextPkg;
            _connectTextAlias = connectTextAlias;
            _connectTextFull = connectTextFull;
            _connectDetails = connectDetails;
            _level = level;
        }
        private bool _connectisHidden = false;
        private bool _connectisNew = false;
        private string _connectTextSimple;
        private string _connectTextPkg;
        private string _connectTextAlias;
        private string _connectTextFull;
        private string _connectDetails;
        /// <summary>
        /// A value of -1 means unset for the level, the element object id and the connector id, and
        /// ItemNodeName appends an id only when it is greater than -1.
        /// </summary>
        private int _level = -1;
        private string _connectType = "";
        private string _connectStereotype = "";
        private int _eltobjid = -1;
        private int _connectID = -1;

        public int Level
        {
            get { return _level; }
        }
        public string ConnectorType
        {
            get { return _connectType; }
        }
        public string ConnectorStereotype
        {
            get { return _connectStereotype; }
        }
        public string ConnectTextSimple
        {
            get { return _connectTextSimple; }
        }
        public string ConnectTextPkg
        {
            get { return _connectTextPkg; }
        }
        public string ConnectTextAlias
        {
            get { return _connectTextAlias; }
        }
        public string ConnectTextFull
        {
            get { return _connectTextFull; }
        }
        public string ConnectDetails
        {
            get { return _connectDetails; }
        }
        public int SourceElementObjectID
        {
            get { return _eltobjid; }
        }
        public int ConnectorID
        {
            get { return _connectID; }
        }
        public bool ConnectorIsHidden
        {
            get { return _connectisHidden; }
        }
        public bool ConnectorIsNew
        {
            get { return _connectisNew; }
        }
        /// <summary>
        /// The parts are joined without separators. For example, level 2, type Association, an
        /// empty stereotype, element object id 15 and connector id -1 give NODE2Association15.
        /// </summary>
        public string ItemNodeName
        {
            get
            {
                string name = "NODE" + _level.ToString() + _connectType + _connectStereotype;
                if (_eltobjid > -1)
                {
                    name = name + _eltobjid.ToString();
                }
                if (_connectID > -1)
                {
                    name = name + _connectID.ToString();
                }
                return name;
            }
        }
    }
    #endregion
}
