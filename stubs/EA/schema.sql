-- Stand-in for the EA model database: only the tables and columns sytaZo reads or writes, with EA's own names.
CREATE TABLE t_object (Object_ID INTEGER PRIMARY KEY, Object_Type TEXT, Name TEXT, Alias TEXT, Note TEXT, Stereotype TEXT,
  Package_ID INTEGER DEFAULT 0, ParentID INTEGER DEFAULT 0, NType INTEGER DEFAULT 0, TPos INTEGER, Classifier INTEGER DEFAULT 0,
  Multiplicity TEXT, Style TEXT, StyleEx TEXT, CreatedDate TEXT, ModifiedDate TEXT,
  PDATA1 TEXT, PDATA2 TEXT, PDATA3 TEXT, PDATA4 TEXT, PDATA5 TEXT, ea_guid TEXT);
CREATE TABLE t_package (Package_ID INTEGER PRIMARY KEY, Name TEXT, Parent_ID INTEGER DEFAULT 0, IsControlled INTEGER DEFAULT 0, ea_guid TEXT);
CREATE TABLE t_diagram (Diagram_ID INTEGER PRIMARY KEY, Package_ID INTEGER DEFAULT 0, ParentID INTEGER DEFAULT 0, Diagram_Type TEXT,
  Name TEXT, Author TEXT, Stereotype TEXT, StyleEx TEXT, Locked INTEGER DEFAULT 0, TPos INTEGER, CreatedDate TEXT, ModifiedDate TEXT, ea_guid TEXT);
CREATE TABLE t_diagramobjects (Instance_ID INTEGER PRIMARY KEY, Diagram_ID INTEGER DEFAULT 0, Object_ID INTEGER DEFAULT 0,
  RectTop INTEGER DEFAULT 0, RectLeft INTEGER DEFAULT 0, RectRight INTEGER DEFAULT 0, RectBottom INTEGER DEFAULT 0, Sequence INTEGER DEFAULT 0, ObjectStyle TEXT);
CREATE TABLE t_diagramlinks (Instance_ID INTEGER PRIMARY KEY, DiagramID INTEGER DEFAULT 0, ConnectorID INTEGER DEFAULT 0, Style TEXT, Hidden INTEGER DEFAULT 0);
CREATE TABLE t_connector (Connector_ID INTEGER PRIMARY KEY, Name TEXT, Direction TEXT, Connector_Type TEXT, Stereotype TEXT, StyleEx TEXT,
  Start_Object_ID INTEGER DEFAULT 0, End_Object_ID INTEGER DEFAULT 0, SourceCard TEXT, SourceRole TEXT, SourceIsAggregate INTEGER DEFAULT 0,
  DestCard TEXT, DestRole TEXT, DestIsAggregate INTEGER DEFAULT 0, ea_guid TEXT);
CREATE TABLE t_attribute (ID INTEGER PRIMARY KEY, Object_ID INTEGER DEFAULT 0, Name TEXT, Stereotype TEXT, ea_guid TEXT);
CREATE TABLE t_operation (OperationID INTEGER PRIMARY KEY, Object_ID INTEGER DEFAULT 0, Name TEXT, ea_guid TEXT);
CREATE TABLE t_objectproperties (PropertyID INTEGER PRIMARY KEY, Object_ID INTEGER DEFAULT 0, Property TEXT, Value TEXT, ea_guid TEXT);
CREATE TABLE t_xref (XrefID TEXT, Name TEXT, Type TEXT, Visibility TEXT, Namespace TEXT, Requirement TEXT, Behavior TEXT, Client TEXT, Description TEXT);
CREATE TABLE t_document (DocID TEXT, ElementID TEXT, BinContent BLOB);
CREATE TABLE t_seclocks (UserID TEXT, GroupID TEXT, EntityID TEXT);
CREATE TABLE t_secusergroup (UserID TEXT, GroupID TEXT);
CREATE TABLE t_secpolicies (Property TEXT, Value TEXT);
CREATE TABLE t_secuser (UserID TEXT, UserLogin TEXT);
