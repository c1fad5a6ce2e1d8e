/*
 * Builds SQL statements by string concatenation against the EA repository tables and runs them
 * through EA.Repository. Reads go through SQLQuery, whose result string is returned to the caller
 * as is, except in getPackageBranchIDs, which parses it as XML. Writes go through Execute. The one
 * instance, reached through Instance, owns a DBMSManager that formats table and column names and
 * supplies the engine's NULL, not-equal and LIKE wildcard tokens; InitDBType must run first so
 * that manager knows the engine. Each query-building method overwrites the shared _sql field, logs
 * it, then runs it, so lastSQL shows the last statement built. Most string arguments pass through
 * escapeSql, numeric strings through numericValue or numericList, and raw column names through
 * columnIdentifier before they enter the text.
 */
using System;
using System.Globalization;
using sytazo.common.easchema;
using System.Xml;
using sytazo.tools.logger;
using sytazo.tools.dbms;
using sytazo.common;

namespace sytazo.tools.sql
{
	/// <summary>
	/// Sealed singleton: the constructor is private and only the static constructor calls it, so
	/// exactly one QueryManager exists, Instance and this are the same object, and all callers
	/// share its _sql and _dbmsManager state.
	/// </summary>
	public sealed class QueryManager : IQueryManager
	{
		/// <summary>
		/// Assigned once in the static constructor; being readonly, it cannot be replaced
		/// afterwards.
		/// </summary>
		static readonly QueryManager instance;
		
		/// <summary>
		/// Holds the most recent statement text; each builder assigns it before executing, and
		/// lastSQL reads or replaces it.
		/// </summary>
		private string _sql;
		/// <summary>
		/// Engine chosen by InitDBType; until that call it holds the DBType enum's default value.
		/// </summary>
		private DBType _dbms;
		
		// Explicit static constructor to tell C# compiler
		// not to mark type as beforefieldinit
		static QueryManager ()
		{
			instance = new QueryManager();
		}
		
		/// <summary>
		/// Formatter shared by every builder in the process through the singleton; InitDBType
		/// configures it via SetDBMS, and all formatted names plus the getNull, getNotEqual and
		/// getAsteriskWildCard tokens come from it.
		/// </summary>
		DBMSManager _dbmsManager = new DBMSManager();
		
		private QueryManager()
		{
		}
		
		/// <summary>
		/// Returns the single instance built by the static constructor; the getter does no locking
		/// or lazy creation.
		/// </summary>
		public static QueryManager Instance
		{
			get {
				return instance;
			}
		}

        /// <summary>
        /// Read-only view of the engine last chosen by InitDBType.
        /// </summary>
        public DBType dbms
        {
			get {
				return _dbms;
			}
		}
		
		/// <summary>
		/// Exposes _sql; because each builder overwrites it, reading it right after a call returns
		/// that call's statement, while assigning it only changes the stored text, not anything
		/// already executed.
		/// </summary>
		public string lastSQL
        {
			get {
				return _sql;
			}
			set {
				_sql = value;
			}
		}

        /// <summary>
        /// Exposes the same DBMSManager the builders use; getPackageBranchIDs also reaches it
        /// through Instance.dbmsManager.
        /// </summary>
        public DBMSManager dbmsManager
        {
            get
            {
                return _dbmsManager;
            }
        }
		
		/// <summary>
		/// Maps the string from repository.RepositoryType() to a DBType by exact, case-sensitive
		/// comparison, logs the choice and hands it to the DBMSManager. 'SL3' maps to SQLLITE, and
		/// any unlisted string, including a different case such as 'mysql', falls back to ADOJET.
		/// Call it before any builder, because every statement here depends on the manager's
		/// formatting for the chosen engine.
		/// </summary>
		public void InitDBType(EA.Repository repository)
		{
			// Ten codes are recognised below; anything else reaches the final else.
			string dbms = repository.RepositoryType();
			if(dbms == "MYSQL")
			{
				_dbms = DBType.MYSQL;
			}
			else if(dbms == "POSTGRES")
			{
				_dbms = DBType.POSTGRES;
			}
			else if(dbms == "ORACLE")
			{
				_dbms = DBType.ORACLE;
			}
			else if(dbms == "SQLSVR")
			{
				_dbms = DBType.SQLSVR;
			}
			else if(dbms == "OPENEDGE")
			{
				_dbms = DBType.OPENEDGE;
			}
			else if(dbms == "ASA")
			{
				_dbms = DBType.ASA;
			}
			else if(dbms == "ADOJET")
			{
				_dbms = DBType.ADOJET;
			}
			else if(dbms == "ACCESS2007")
			{
				_dbms = DBType.ACCESS2007;
			}
			else if(dbms == "FIREBIRD")
			{
				_dbms = DBType.FIREBIRD;
			}
			else if(dbms == "SL3")
			{
				_dbms = DBType.SQLLITE;
			}
			else
			{
				// default one
				_dbms = DBType.ADOJET;
			}
			
			LoggerManager.Instance.DebugWriteLn("QueryManager.InitDBType: " + _dbms);
			// The manager learns the engine only through this call, so _dbms and the manager's
			// setting change together here and nowhere else in this class.
			_dbmsManager.SetDBMS(_dbms);
		}
		
		/// <summary>
		/// Sets TPos of the diagram whose ea_guid matches. The integer is written inside quotes, so
		/// for GUID '{AB}' and position 3 the statement reads UPDATE t_diagram SET TPos = '3' WHERE
		/// ea_guid = '{AB}', with names in whatever form formatTableName and formatColumnName
		/// return. Executes at once and reports no row count.
		/// </summary>
		public void updateDiagramTreepos(EA.Repository repository, string GUID, int treePosition)
		{
			_sql = "UPDATE " + _dbmsManager.formatTableName(EADBTableType.t_diagram);
			_sql += " SET " + _dbmsManager.formatColumnName(t_diagramColumnType.TPos);
			_sql += " = '" + treePosition.ToString();
			_sql += "' WHERE " + _dbmsManager.formatColumnName(t_diagramColumnType.ea_guid);
			// escapeSql doubles each single quote, so a GUID holding ' stays inside the one
			// literal.
			_sql += " = '" + escapeSql(GUID) + "'";
			LoggerManager.Instance.DebugWriteLn("QueryManager.updateDiagramTreepos query :" + _sql);
			repository.Execute(_sql);
		}
		
		/// <summary>
		/// Same shape as updateDiagramTreepos, but TPos receives the engine's NULL token from
		/// getNull(), unquoted, which clears the position instead of assigning one.
		/// </summary>
		public void updateClearDiagramTreepos(EA.Repository repository, string GUID)
		{
			_sql = "UPDATE " + _dbmsManager.formatTableName(EADBTableType.t_diagram);
			_sql += " SET " + _dbmsManager.formatColumnName(t_diagramColumnType.TPos);
			_sql += " = ";
			_sql += _dbmsManager.getNull();
			_sql += " WHERE " + _dbmsManager.formatColumnName(t_diagramColumnType.ea_guid);
			_sql += " = '" + escapeSql(GUID) + "'";
			LoggerManager.Instance.DebugWriteLn("QueryManager.updateClearDiagramTreepos query :" + _sql);
			repository.Execute(_sql);
		}
		
		/// <summary>
		/// Clears TPos on the t_object row matched by ea_guid, writing the getNull() token
		/// unquoted.
		/// </summary>
		public void updateClearElementTreepos(EA.Repository repository, string GUID)
		{
			_sql = "UPDATE " + _dbmsManager.formatTableName(EADBTableType.t_object);
			_sql += " SET " + _dbmsManager.formatColumnName(t_objectColumnType.TPos);
			_sql += " = ";
			_sql += _dbmsManager.getNull();
			_sql += " WHERE " + _dbmsManager.formatColumnName(t_objectColumnType.ea_guid);
			_sql += " = '" + escapeSql(GUID) + "'";
			LoggerManager.Instance.DebugWriteLn("QueryManager.updateClearElementTreepos query :" + _sql);
			repository.Execute(_sql);
		}
		
		/// <summary>
		/// Clears TPos for many elements in one statement. EltList is a comma-separated list of
		/// Object_IDs such as '4, 17, 23', placed verbatim inside IN (...) after numericList checks
		/// that each item parses as an integer; a non-numeric item throws ArgumentException before
		/// anything runs. A null or blank list is passed through unchecked.
		/// </summary>
		public void updateClearElementListTreepos(EA.Repository repository, string EltList)
		{
			_sql = "UPDATE " + _dbmsManager.formatTableName(EADBTableType.t_object);
			_sql += " SET " + _dbmsManager.formatColumnName(t_objectColumnType.TPos);
			_sql += " = ";
			_sql += _dbmsManager.getNull();
			_sql += " WHERE " + _dbmsManager.formatColumnName(t_objectColumnType.Object_ID);
			_sql += " in (" + numericList(EltList) + ")";
			LoggerManager.Instance.DebugWriteLn("QueryManager.updateClearElementListTreepos query :" + _sql);
			repository.Execute(_sql);
		}
		
		/// <summary>
		/// Writes pdatavalue as a quoted string into one of the PDATA columns of the object with
		/// elementGUID. Five independent tests on pdataNum pick the column: pdataNum 3, for
		/// example, appends the PDATA3 name after SET.
		/// </summary>
		public void updateobjectPData_eaGUID(EA.Repository repository, string pdatavalue, string elementGUID, int pdataNum)
		{
			_sql = "UPDATE " + _dbmsManager.formatTableName(EADBTableType.t_object) + " SET ";
			
			if(pdataNum == 1)
			{
				_sql += _dbmsManager.formatColumnName(t_objectColumnType.PDATA1);
			}
			if(pdataNum == 2)
			{
				_sql += _dbmsManager.formatColumnName(t_objectColumnType.PDATA2);
			}
			if(pdataNum == 3)
			{
				_sql += _dbmsManager.formatColumnName(t_objectColumnType.PDATA3);
			}
			if(pdataNum == 4)
			{
				_sql += _dbmsManager.formatColumnName(t_objectColumnType.PDATA4);
			}
			if(pdataNum == 5)
			{
				_sql += _dbmsManager.formatColumnName(t_objectColumnType.PDATA5);
			}
			// The value is escaped, so a pdatavalue of O'Neil is stored from the literal
			// 'O''Neil'.
			_sql += " = '" + escapeSql(pdatavalue);
			_sql += "' WHERE " + _dbmsManager.formatColumnName(t_objectColumnType.ea_guid);
			_sql += " = '" + escapeSql(elementGUID) + "'";
			LoggerManager.Instance.DebugWriteLn("QueryManager.updateobjectPData_eaGUID query :" + _sql);
			repository.Execute(_sql);
		}
		
		/// <summary>
		/// Reads the Description of the t_xref row whose XrefID equals xrefid and returns
		/// SQLQuery's result string unchanged for the caller to parse.
		/// </summary>
		public string getxrefDescription(EA.Repository repository, string xrefid)
		{
			_sql = "SELECT " + _dbmsManager.formatColumnName(t_xrefColumnType.Description) + " FROM " + _dbmsManager.formatTableName(EADBTableType.t_xref);
			_sql += " WHERE " + _dbmsManager.formatColumnName(t_xrefColumnType.XrefID) + " = '" + escapeSql(xrefid) + "'";
			LoggerManager.Instance.DebugWriteLn("QueryManager.getxrefDescription query :" + _sql);
			return repository.SQLQuery(_sql);
		}
		
		/// <summary>
		/// Selects the XrefID itself, aliased ID, filtered by that same XrefID, so the result holds
		/// one ID row when the record exists and none when it does not; DISTINCT collapses
		/// duplicate XrefIDs to one row.
		/// </summary>
		public string getxrefDISTINCT_xrefid_as_ID(EA.Repository repository, string xrefid)
		{
			_sql = "SELECT DISTINCT " + _dbmsManager.formatColumnName(t_xrefColumnType.XrefID) + " AS ID FROM " + _dbmsManager.formatTableName(EADBTableType.t_xref);
			_sql += " WHERE " + _dbmsManager.formatColumnName(t_xrefColumnType.XrefID) + " = '" + escapeSql(xrefid) + "'";
			LoggerManager.Instance.DebugWriteLn("QueryManager.getxrefDISTINCT_xrefid_as_ID query :" + _sql);
			return repository.SQLQuery(_sql);
		}
		
		/// <summary>
		/// Lists the diagrams that place the object, reading t_diagramobjects only; DISTINCT
		/// returns each Diagram_ID once even when the object sits on a diagram several times.
		/// ObjectID is an int, so it is emitted without quotes.
		/// </summary>
		public string findInAllDiagrams(EA.Repository repository, int ObjectID)
		{
			_sql = "SELECT DISTINCT " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Diagram_ID);
			_sql += " FROM " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects);
			_sql += " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Object_ID);
			_sql += " = " + ObjectID.ToString();
			LoggerManager.Instance.DebugWriteLn("QueryManager.findInAllDiagrams query :" + _sql);
			return repository.SQLQuery(_sql);
		}
		
		/// <summary>
		/// Finds diagrams whose StyleEx text contains the element GUID anywhere: the escaped GUID
		/// is wrapped on both sides in the token from getAsteriskWildCard and compared with LIKE.
		/// </summary>
		public string findImageAssetInAllDiagrams(EA.Repository repository, string ElementGUID)
		{
			_sql = "SELECT DISTINCT " + _dbmsManager.formatTableName(EADBTableType.t_diagram) + "." + _dbmsManager.formatColumnName(t_diagramColumnType.Diagram_ID);
			_sql += " FROM " + _dbmsManager.formatTableName(EADBTableType.t_diagram);
			_sql += " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_diagram) + "." + _dbmsManager.formatColumnName(t_diagramColumnType.StyleEx) + " LIKE '" + _dbmsManager.getAsteriskWildCard() + escapeSql(ElementGUID) + _dbmsManager.getAsteriskWildCard() + "'";
			LoggerManager.Instance.DebugWriteLn("QueryManager.findImageAssetInAllDiagrams query :" + _sql);
			return repository.SQLQuery(_sql);
		}
		
		/// <summary>
		/// Finds objects on one diagram whose ObjectStyle contains 'DUID=' followed by
		/// EACustomStyleRef. The pattern is wildcard, DUID=, the ref, wildcard, then a literal ';',
		/// so for LIKE to match the style text must end with a semicolon.
		/// </summary>
		public string getImgAssetBoundaryObjID(EA.Repository repository, string EACustomStyleRef, int DiagramID)
		{
			_sql = "SELECT DISTINCT " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Object_ID);
			_sql += " FROM " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects);
			_sql += " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Diagram_ID) + " = " + DiagramID.ToString() + " AND " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.ObjectStyle) + " LIKE '" + _dbmsManager.getAsteriskWildCard() + "DUID=" + escapeSql(EACustomStyleRef) + _dbmsManager.getAsteriskWildCard() + ";'";
			LoggerManager.Instance.DebugWriteLn("QueryManager.getImgAssetBoundaryObjID query :" + _sql);
			return repository.SQLQuery(_sql);
		}
		
		/// <summary>
		/// Returns the Instance_ID of each placement of the object on the diagram; an empty result
		/// means the object is not on it, and several rows mean it is placed more than once.
		/// </summary>
		public string findInDiagram(EA.Repository repository, int ObjectID, int DiagramID)
		{
			_sql = "SELECT DISTINCT " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Instance_ID);
			_sql += " FROM " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects);
			_sql += " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Object_ID) + " = " + ObjectID.ToString() + " AND " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Diagram_ID) + " = " + DiagramID.ToString();
			LoggerManager.Instance.DebugWriteLn("QueryManager.findInDiagram query :" + _sql);
			return repository.SQLQuery(_sql);
		}
		
		/// <summary>
		/// Finds placements of elements tied to classifierElt, either through t_object.Classifier
		/// holding its ElementID or through PDATA1 holding its GUID. The OR is parenthesised so
		/// both alternatives form one condition. Rows are distinct (Diagram_ID, Object_ID) pairs,
		/// so a diagram appears once per matching element on it.
		/// </summary>
		public string findInAllDiagrams_Classifier(EA.Repository repository, EA.Element classifierElt)
		{
			_sql = "SELECT DISTINCT " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Diagram_ID) + "," + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Object_ID) + " FROM ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + " INNER JOIN ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_object);
			_sql += " ON " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Object_ID) + " = ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Object_ID);
			_sql += " WHERE (" + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Classifier) + " = " + classifierElt.ElementID.ToString();
			_sql += " OR " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.PDATA1) + " = '" + escapeSql(classifierElt.ElementGUID) + "')";
			LoggerManager.Instance.DebugWriteLn("QueryManager.findInAllDiagrams_Classifier query :" + _sql);
			return repository.SQLQuery(_sql);
		}
		
		/// <summary>
		/// Same join as findInAllDiagrams_Classifier but restricted to one diagram and matching
		/// only Classifier = classifierID; returns the Object_IDs of those elements on that
		/// diagram.
		/// </summary>
		public string getdiagramobject_InDiag_fromClassifierID(EA.Repository repository, int diagramID, int classifierID)
		{
			_sql = "SELECT DISTINCT " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Object_ID) + " FROM ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + " INNER JOIN ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_object);
			_sql += " ON " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Object_ID) + " = ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Object_ID);
			_sql += " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Classifier) + " = " + classifierID.ToString();
			_sql += " AND " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Diagram_ID) + " = " + diagramID.ToString();
			LoggerManager.Instance.DebugWriteLn("QueryManager.getdiagramobject_InDiag_fromClassifierID query :" + _sql);
			return repository.SQLQuery(_sql);
		}
		
		/// <summary>
		/// Returns diagram IDs of placements of objects whose PDATA1 equals this diagram's ID as
		/// text and whose Object_Type is neither Text nor Package. LIKE is used without wildcards,
		/// so for DiagramID 42 the pattern '42' matches only the value '42'. The type names are the
		/// EA_ObjectType member names from ToString, and the operator comes from getNotEqual.
		/// </summary>
		public string getobjectAll_DiagramLinkingCompositeElements(EA.Repository repository, EA.Diagram diagram)
		{
			_sql = "SELECT " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramColumnType.Diagram_ID);
			_sql += " FROM ";
			_sql += "(" + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + " INNER JOIN ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_object);
			_sql += " ON " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Object_ID) + " = ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Object_ID) + ") ";
			_sql += " WHERE " + _dbmsManager.formatColumnName(t_objectColumnType.PDATA1) + " LIKE '" + diagram.DiagramID.ToString();
			_sql += "' AND " + _dbmsManager.formatColumnName(t_objectColumnType.Object_Type) + " " + _dbmsManager.getNotEqual() + " '" + EA_ObjectType.Text.ToString();
			_sql += "' AND " + _dbmsManager.formatColumnName(t_objectColumnType.Object_Type) + " " + _dbmsManager.getNotEqual() + " '" + EA_ObjectType.Package.ToString() + "'";
			LoggerManager.Instance.DebugWriteLn("QueryManager.getobjectAll_DiagramLinkingCompositeElements query :" + _sql);
			return repository.SQLQuery(_sql);
		}
		
		/// <summary>
		/// Returns the IDs of other diagrams, those whose Diagram_ID differs from this one, that
		/// show a Package object whose PDATA1 equals this diagram's PackageID as text. The two
		/// joins are nested in parentheses, the form Jet SQL requires when a FROM clause chains
		/// several joins; removing them can break Jet-based repositories.
		/// </summary>
		public string getobjectAll_DiagramLinkingPkgElements(EA.Repository repository, EA.Diagram diagram)
		{
			_sql = "SELECT " + _dbmsManager.formatTableName(EADBTableType.t_diagram) + "." + _dbmsManager.formatColumnName(t_diagramColumnType.Diagram_ID); 
			_sql += " FROM ";
			_sql += "((" + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + " INNER JOIN " +_dbmsManager.formatTableName(EADBTableType.t_diagram);
			_sql += " ON " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Diagram_ID) + " = ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_diagram) + "." + _dbmsManager.formatColumnName(t_diagramColumnType.Diagram_ID) + ") ";
			_sql += " INNER JOIN " + _dbmsManager.formatTableName(EADBTableType.t_object);
			_sql += " ON " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Object_ID) + " = ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Object_ID) + ") ";
			_sql += " WHERE (" + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Diagram_ID);
			_sql += " " + _dbmsManager.getNotEqual() + " " + diagram.DiagramID.ToString() + " AND " + _dbmsManager.formatTableName(EADBTableType.t_object) + ".";
			_sql += _dbmsManager.formatColumnName(t_objectColumnType.Object_Type) + " = '" + EA_ObjectType.Package.ToString() + "' AND ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.PDATA1) + " = '" + diagram.PackageID.ToString() + "')";
			LoggerManager.Instance.DebugWriteLn("QueryManager.getobjectAll_DiagramLinkingPkgElements query :" + _sql);
			return repository.SQLQuery(_sql);
		}
		
		/// <summary>
		/// Returns the IDs of other diagrams holding a Text object whose PDATA1 equals this
		/// diagram's ID and whose NType is 0. Unlike the composite query, PDATA1 is compared with
		/// '=', and the current diagram is excluded through getNotEqual; 0.ToString() just emits
		/// the digit 0.
		/// </summary>
		public string getobjectAll_DiagramLinkingHLinks(EA.Repository repository, EA.Diagram diagram)
		{
			_sql = "SELECT " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Diagram_ID);
			_sql += " FROM ";
			_sql += "(" + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + " INNER JOIN " +_dbmsManager.formatTableName(EADBTableType.t_object);
			_sql += " ON " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Object_ID) + " = ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Object_ID) + ") ";
			_sql += "WHERE " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Diagram_ID) + " " + _dbmsManager.getNotEqual() + " " + diagram.DiagramID.ToString() + " AND " + _dbmsManager.formatTableName(EADBTableType.t_object) + ".";
			_sql += _dbmsManager.formatColumnName(t_objectColumnType.Object_Type) + " = '" + EA_ObjectType.Text.ToString() + "' AND ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.PDATA1) + " = '" + diagram.DiagramID.ToString()  + "' AND " + _dbmsManager.formatTableName(EADBTableType.t_object) + ".";
			_sql += _dbmsManager.formatColumnName(t_objectColumnType.NType) + " = " + 0.ToString();
			LoggerManager.Instance.DebugWriteLn("QueryManager.getobjectAll_DiagramLinkingHLinks query :" + _sql);
			return repository.SQLQuery(_sql);
		}
		
		/// <summary>
		/// Like the HLinks query, but keeps Text objects with NType = 82 and does not exclude the
		/// current diagram, so a placement on this diagram itself is returned too. PDATA1 is
		/// compared with LIKE and no wildcards.
		/// </summary>
		public string getobjectAll_DiagramLinkingNavCells(EA.Repository repository, EA.Diagram diagram)
		{
			_sql = "SELECT " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramColumnType.Diagram_ID);
			_sql += " FROM ";
			_sql += "(" + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + " INNER JOIN " +_dbmsManager.formatTableName(EADBTableType.t_object);
			_sql += " ON " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Object_ID) + " = ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Object_ID) + ") ";
			_sql += " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.PDATA1);
			_sql += " LIKE '" + diagram.DiagramID.ToString() + "' AND " + _dbmsManager.formatTableName(EADBTableType.t_object) + ".";
			_sql += _dbmsManager.formatColumnName(t_objectColumnType.Object_Type) + " = '" + EA_ObjectType.Text.ToString() + "' AND ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.NType) + " = 82";
			LoggerManager.Instance.DebugWriteLn("QueryManager.getobjectAll_DiagramLinkingNavCells query :" + _sql);
			return repository.SQLQuery(_sql);
		}
		
		/// <summary>
		/// Returns the Client column of each t_xref row whose Supplier is this diagram's GUID.
		/// </summary>
		public string getxrefAll_DiagramLinkingElement(EA.Repository repository, EA.Diagram diagram)
		{
			_sql = "SELECT " + _dbmsManager.formatColumnName(t_xrefColumnType.Client);
			_sql += " FROM " + _dbmsManager.formatTableName(EADBTableType.t_xref);
			_sql += " WHERE " + _dbmsManager.formatColumnName(t_xrefColumnType.Supplier) + " = '" + escapeSql(diagram.DiagramGUID) + "'";
			LoggerManager.Instance.DebugWriteLn("QueryManager.getxrefAll_DiagramLinkingElement query :" + _sql);
			return repository.SQLQuery(_sql);
		}
		
		/// <summary>
		/// Takes the object ID as a string and checks it with numericValue before inserting it
		/// unquoted: '15' passes, while 'abc' or '' throws ArgumentException without querying.
		/// There is no DISTINCT, so an object placed twice on one diagram repeats that Diagram_ID.
		/// </summary>
		public string getdiagramobject_diagID_fromObjID(EA.Repository repository, string objectID)
		{
			_sql = "SELECT " + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Diagram_ID);
			_sql += " FROM " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects);
			_sql += " WHERE " + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Object_ID) + " = " + numericValue(objectID);
			LoggerManager.Instance.DebugWriteLn("QueryManager.getdiagramobject_diagID_fromObjID query :" + _sql);
			return repository.SQLQuery(_sql);
		}
		
		/// <summary>
		/// Lists the diagrams of a package that have ParentID 0, in browser order: sorted by TPos,
		/// then by Diagram_ID, so diagrams sharing a TPos keep a fixed relative order.
		/// </summary>
		public string getDiagramsfromPackageRootbyBrowserOrder(EA.Repository repository, int PackageID)
		{
			_sql = "SELECT " + _dbmsManager.formatColumnName(t_diagramColumnType.Diagram_ID);
			_sql += " FROM " + _dbmsManager.formatTableName(EADBTableType.t_diagram);
			_sql += " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_diagram) + "." + _dbmsManager.formatColumnName(t_diagramColumnType.ParentID) + " = 0";
			_sql += " AND " + _dbmsManager.formatTableName(EADBTableType.t_diagram) + "." + _dbmsManager.formatColumnName(t_diagramColumnType.Package_ID);
			_sql += " = " + PackageID.ToString() + " ORDER BY " + _dbmsManager.formatTableName(EADBTableType.t_diagram) + ".";
			_sql += _dbmsManager.formatColumnName(t_diagramColumnType.TPos) + ", " + _dbmsManager.formatTableName(EADBTableType.t_diagram) + ".";
			_sql += _dbmsManager.formatColumnName(t_diagramColumnType.Diagram_ID);
			LoggerManager.Instance.DebugWriteLn("QueryManager.getDiagramsfromPackageRootbyBrowserOrder query :" + _sql);
			return repository.SQLQuery(_sql);
		}
		
		/// <summary>
		/// Collects the Package_IDs below the package with PackageGUID, one tree level per query,
		/// and returns them as a comma-and-space list such as '12, 15, 31', top level first. The
		/// root's own ID is never included, because the loop starts at p2. The walk stops after two
		/// consecutive levels add no new ID, or after p21, so packages more than twenty levels
		/// below the root are not reached. The format suits getDiagramsInBranch and
		/// getElementsInBranch, whose numericList splits on ',' and whose integer parse tolerates
		/// the spaces.
		/// </summary>
		public string getPackageBranchIDs(EA.Repository repository, string PackageGUID)
		{
			string PackageIDList = "";
			_sql = "";
			// pt and cs are built once and reused by every level. pt holds 21 opening parentheses
			// and cs closes one after each of its 21 joins, so the FROM clause nests evenly.
			string pt = "(";
			// Alias o is t_object, and p1 is joined to it by ea_guid, so the root package is found
			// through the t_object row that shares its GUID; the loop then adds p2 to p21, each
			// holding the children of the previous level by Parent_ID.
			string cs = "left join " + _dbmsManager.formatTableName(EADBTableType.t_package) + " p1 on o.ea_guid = p1.ea_guid)";
			for(int cnt=2; cnt<22;cnt++)
			{
				pt += "(";
				cs += " left join " + _dbmsManager.formatTableName(EADBTableType.t_package) + " p" + cnt + " on p" + cnt + ".Parent_ID = p" + (cnt-1) + "." + _dbmsManager.formatColumnName(t_packageColumnType.Package_ID) + ")";
			}
			// The WHERE keeps only chains starting at the requested package. If no package has
			// that GUID, no level returns rows, so the walk ends after p3 with an empty string.
			cs += " WHERE (p1.ea_guid = '" + escapeSql(PackageGUID) + "')";
			// EmptyPackageID counts consecutive levels that added nothing; uniqIDs records each ID
			// already appended so no ID is listed twice.
			int EmptyPackageID = 0;
			System.Collections.Generic.List<string> uniqIDs = new System.Collections.Generic.List<string>();
			for(int cnt=2; cnt<22;cnt++)
			{
				// For level cnt the statement selects the distinct p{cnt}.Package_ID. At cnt = 3,
				// for example, it returns the root's grandchildren, or a single NULL row when none
				// exist, because every join is a LEFT join.
				_sql = String.Format("SELECT distinct p{0}.{1} FROM {2} {3} as o {4}", cnt, _dbmsManager.formatColumnName(t_packageColumnType.Package_ID), pt, _dbmsManager.formatTableName(EADBTableType.t_object), cs);
				LoggerManager.Instance.DebugWriteLn(String.Format("QueryManager.getPackageBranchIDs {0} query :{1}", cnt, _sql));
				string queryres = repository.SQLQuery(_sql);
				XmlDocument resultsdom = new XmlDocument();
				// The SQLQuery result is parsed as XML; LoadXml throws XmlException on a string
				// that is not well-formed, which aborts the whole method.
				resultsdom.LoadXml(queryres);
				// interate all nodes for Package_ID items (if exist...)
				XmlNodeList pkgIDNodes = resultsdom.SelectNodes(Instance.dbmsManager.formatColumnName("//" + t_packageColumnType.Package_ID.ToString()));
				LoggerManager.Instance.DebugWriteLn(String.Format("QueryManager.getPackageBranchIDs DEBUG pkgIDNodes.Count = {0} ",pkgIDNodes.Count));
				if(pkgIDNodes.Count > 0)
				{
					int acc = 0;
					for(int i2=0; i2<pkgIDNodes.Count; i2++)
					{
						LoggerManager.Instance.DebugWriteLn(String.Format("QueryManager.getPackageBranchIDs DEBUG Res {0} Results = '{1}' | current res = '{2}' ", i2, PackageIDList, pkgIDNodes[i2].InnerText));
						// Empty text is skipped along with IDs already in uniqIDs, so such a node
						// does not raise acc.
						if(!uniqIDs.Contains(pkgIDNodes[i2].InnerText) && !string.IsNullOrEmpty(pkgIDNodes[i2].InnerText))
						{
							if(PackageIDList != "")
							{
								PackageIDList += ", ";
							}
							PackageIDList += pkgIDNodes[i2].InnerText;
							uniqIDs.Add(pkgIDNodes[i2].InnerText);
							acc++;
						}
					}
					// acc counts the IDs this level added. Zero increments EmptyPackageID, while
					// any addition resets it, so a single empty level does not end the walk.
					if(acc == 0)
					{
						EmptyPackageID++;
					}
					else
					{
						EmptyPackageID = 0;
					}
				}
				else
				{
					EmptyPackageID++;
				}
				// Two empty levels in a row end the walk. Trace: p2 adds '12, 15', p3 adds '31',
				// p4 adds nothing (count 1), and p5 adds nothing (count 2 > 1), so '12, 15, 31' is
				// returned after four queries.
				if(EmptyPackageID > 1)
				{
					LoggerManager.Instance.DebugWriteLn("QueryManager.getPackageBranchIDs result: " + PackageIDList);
					return PackageIDList;
				}
			}
			// Reached only when the loop runs through p21 without two consecutive empty levels.
			LoggerManager.Instance.DebugWriteLn("QueryManager.getPackageBranchIDs result: " + PackageIDList);
			return PackageIDList;
		}
		
		/// <summary>
		/// Lists the diagrams whose Package_ID is in PackageIDList, such as the '12, 15, 31' string
		/// from getPackageBranchIDs. numericList rejects any non-integer item with
		/// ArgumentException but passes a null or blank list through unchanged.
		/// </summary>
		public string getDiagramsInBranch(EA.Repository repository, string PackageIDList)
		{
			_sql = "SELECT " + _dbmsManager.formatTableName(EADBTableType.t_diagram) + "." + _dbmsManager.formatColumnName(t_diagramColumnType.Diagram_ID);
			_sql += " FROM " + _dbmsManager.formatTableName(EADBTableType.t_diagram);
			_sql += " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_diagram) + "." + _dbmsManager.formatColumnName(t_diagramColumnType.Package_ID) + " IN (" + numericList(PackageIDList) + ")";
			LoggerManager.Instance.DebugWriteLn("QueryManager.getDiagramsInBranch query :" + _sql);
			return repository.SQLQuery(_sql);
		}
		
		/// <summary>
		/// Lists the Object_IDs in the given packages, excluding Package objects and each type
		/// named in EA_ObjectType_BrowserNotVisible. The exclusion list is read from the enum at
		/// run time, so adding a member there widens this filter and the one in
		/// countPackageVisibleElements. Because 'Package' is always the first entry, each enum name
		/// can safely be prefixed with a comma.
		/// </summary>
		public string getElementsInBranch(EA.Repository repository, string PackageIDList)
		{
			_sql = "SELECT " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Object_ID);
			_sql += " FROM " + _dbmsManager.formatTableName(EADBTableType.t_object);
			_sql += " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Package_ID) + " IN (" + numericList(PackageIDList) + ") AND "; 
			_sql += _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Object_Type) + " not in ('Package'";
			foreach (EA_ObjectType_BrowserNotVisible enumValue in Enum.GetValues(typeof(EA_ObjectType_BrowserNotVisible))) 
			{
				_sql += ",'" + enumValue.ToString() + "'";
			}
			_sql += ")";
			LoggerManager.Instance.DebugWriteLn("QueryManager.getElementsInBranch query :" + _sql);
			return repository.SQLQuery(_sql);
		}
		
		/// <summary>
		/// Returns the Instance_ID of each placement of the object on the diagram; unlike
		/// findInDiagram there is no DISTINCT.
		/// </summary>
		public string getdiagramobjectInstanceID_fromObjID_DiagID(EA.Repository repository, int objectID, int diagramID)
		{
			_sql = "SELECT " + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Instance_ID);
			_sql += " FROM " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects);
			_sql += " WHERE " + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Diagram_ID) + " = " + diagramID.ToString();
			_sql += " AND " + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Object_ID) + " = " + objectID.ToString();
			LoggerManager.Instance.DebugWriteLn("QueryManager.getdiagramobject_fromObjID_DiagID query :" + _sql);
			return repository.SQLQuery(_sql);
		}
		
		/// <summary>
		/// Returns PDATA1 of the Text objects on the current diagram whose PDATA1 equals the ID of
		/// any diagram in linkingDiagrams. The two tables are joined by a condition in WHERE rather
		/// than by JOIN. currentDiagramID must parse as an integer, or numericValue throws before
		/// querying. For diagrams 4 and 7 the tail reads (PDATA1 = '4' OR PDATA1 = '7' ), with
		/// names as formatted.
		/// </summary>
		public string gethyperlinks_to_diagrams(EA.Repository repository, System.Collections.Generic.List<EA.Diagram> linkingDiagrams, string currentDiagramID)
		{
			_sql = "SELECT " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.PDATA1) + " FROM " + _dbmsManager.formatTableName(EADBTableType.t_object) + ", " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects);
			_sql += " WHERE (" + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Diagram_ID) + " = " + numericValue(currentDiagramID) + ") AND ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Object_ID) + " = " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Object_ID);
			_sql += " AND " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Object_Type) + " = 'Text' AND (";
			bool s = false; // string seperator for column name filter keys
			foreach(EA.Diagram d in linkingDiagrams)
			{
				// OR is written only once a term already exists, so it appears between terms and
				// never before the first.
				if(s)
				{
					_sql += "OR ";
				}
				_sql += _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.PDATA1) + " = '" + d.DiagramID.ToString() + "' ";
				s = true;
			}
			_sql += ")";
			LoggerManager.Instance.DebugWriteLn("QueryManager.gethyperlinks_to_diagrams query :" + _sql);
			return repository.SQLQuery(_sql);
		}
		
		/// <summary>
		/// Overwrites the Description of the xref row whose XrefID is xrefid. A null or empty
		/// xrefid logs and returns false without touching the database; otherwise the method
		/// returns true once Execute returns, whether or not a row matched.
		/// </summary>
		public bool updatexrefDescription(EA.Repository repository, string newDescription, string xrefid)
		{
			if(string.IsNullOrEmpty(xrefid))
			{
				LoggerManager.Instance.DebugWriteLn("xrefid is empty!");
				return false;
			}
			_sql = "UPDATE " + _dbmsManager.formatTableName(EADBTableType.t_xref);
			_sql += " SET " + _dbmsManager.formatColumnName(t_xrefColumnType.Description) + " = '" + escapeSql(newDescription) + "'";
			_sql += " WHERE " + _dbmsManager.formatColumnName(t_xrefColumnType.XrefID) + " = '" + escapeSql(xrefid) + "'";
			LoggerManager.Instance.DebugWriteLn("QueryManager.updatexrefDescription query :" + _sql);
			repository.Execute(_sql);
			return true;
		}
		
        /// <summary>
        /// Deletes the t_xref rows whose XrefID equals the one fixed literal tested in the second
        /// check. Any other input, including null or empty, returns false before SQL is built, so
        /// the only text that can reach the DELETE is that literal, which is inserted without
        /// escapeSql.
        /// </summary>
        public bool deletexrefEASettings(EA.Repository repository, string xrefid)
		{
            if(string.IsNullOrEmpty(xrefid))
            {
                LoggerManager.Instance.DebugWriteLn("xrefid is empty!");
                return false;
            }
            if(xrefid != "SytaZo Parameters Settings")
            {
                LoggerManager.Instance.DebugWriteLn("xrefid value incorrect params!");
                return false;
            }
			_sql = "DELETE FROM " + _dbmsManager.formatTableName(EADBTableType.t_xref);
			_sql += " WHERE " + _dbmsManager.formatColumnName(t_xrefColumnType.XrefID) + " = '" + xrefid + "'";
			LoggerManager.Instance.DebugWriteLn("QueryManager.deletexrefEASettings query :" + _sql);
			repository.Execute(_sql);
            return true;
		}

        public bool deleteAllAdditionalStereotypesforEltGUIDinXRef(EA.Repository repository, string elementGUID, string stereotypeName)
        {
            if(string.IsNullOrEmpty(elementGUID))
            {
                LoggerManager.Instance.DebugWriteLn("elementGUID is empty!");
                return false;
            }
            _sql = "DELETE FROM " + _dbmsManager.formatTableName(EADBTableType.t_xref);
            _sql += " WHERE " + _dbmsManager.formatColumnName(t_xrefColumnType.Name) + " = '" + "Stereotypes" + "'";
            _sql += " AND " + _dbmsManager.formatColumnName(t_xrefColumnType.Type) + " = 'element property'";
            if(!string.IsNullOrEmpty(stereotypeName))
            {
                // Because a wildcard follows the name, stereotype 'Req' also matches a Description
                // holding Name=Requirement.
                _sql += " AND " + _dbmsManager.formatColumnName(t_xrefColumnType.Description) + " LIKE '" + _dbmsManager.getAsteriskWildCard() + "@STEREO;Name=" + escapeSql(stereotypeName) + _dbmsManager.getAsteriskWildCard() + "'";
            }
            _sql += " AND " + _dbmsManager.formatColumnName(t_xrefColumnType.Client) + " = '" + escapeSql(elementGUID) + "'";
            LoggerManager.Instance.DebugWriteLn("QueryManager.deleteAllAdditionalStereotypesforEltGUIDinXRef query :" + _sql);
            repository.Execute(_sql);
            return true;
        }
		
		/// <summary>
		/// Inserts a t_xref row filling only XrefID, Type and Description; the other columns are
		/// left to the database. Returns false without building SQL when xrefid or type is null or
		/// empty. A null description becomes the empty literal '', since escapeSql returns null and
		/// string concatenation treats null as empty.
		/// </summary>
		public bool insertxrefRecord(EA.Repository repository, string type, string description, string xrefid)
		{
			if(string.IsNullOrEmpty(xrefid) || string.IsNullOrEmpty(type))
			{
				LoggerManager.Instance.DebugWriteLn("xrefid or type is empty!");
				return false;
			}
			_sql = "INSERT INTO " + _dbmsManager.formatTableName(EADBTableType.t_xref);
			_sql += " (" + _dbmsManager.formatColumnName(t_xrefColumnType.XrefID);
			_sql += "," + _dbmsManager.formatColumnName(t_xrefColumnType.Type);
			_sql += "," + _dbmsManager.formatColumnName(t_xrefColumnType.Description) + ")";
			_sql += " VALUES ('" + escapeSql(xrefid) + "','" + escapeSql(type) + "','" + escapeSql(description) + "')";
			LoggerManager.Instance.DebugWriteLn("QueryManager.insertxrefRecord query :" + _sql);
			repository.Execute(_sql);
			return true;
		}
		
		/// <summary>
		/// Inserts a t_xref row with eight listed columns and returns nothing, so the caller never
		/// learns the XrefID generated below.
		/// </summary>
		public void insertxrefRecordExtended(EA.Repository repository, string name, string type, string visibility, string description, string clientguid)
		{
			/*
				We ignore the Namespace & Behavior fields here,  
				which would need to be passed into this method, 
				we prefer to not much care about the hygiene of the DATA
			*/
			// We generate xrefid, albeit these may not need to be unique...
			// But ensures our set is unique from other programs using EA XRef.
			Guid xrefid = Guid.NewGuid();
			// Guid.ToString() gives the 36-character hyphenated form, and ToUpper plus the braces
			// turn it into something like {0F8FAD5B-D9CB-469F-A165-70867728950E}. It goes into the
			// statement unescaped, since it holds only hex digits, hyphens and braces.
			string r = "{" + xrefid.ToString().ToUpper() + "}";
			_sql = "INSERT INTO " + _dbmsManager.formatTableName(EADBTableType.t_xref);
			_sql += " (" + _dbmsManager.formatColumnName(t_xrefColumnType.XrefID);
			_sql += "," + _dbmsManager.formatColumnName(t_xrefColumnType.Name);
			_sql += "," + _dbmsManager.formatColumnName(t_xrefColumnType.Type);
			_sql += "," + _dbmsManager.formatColumnName(t_xrefColumnType.Visibility);
			_sql += "," + _dbmsManager.formatColumnName(t_xrefColumnType.Namespace);
			_sql += "," + _dbmsManager.formatColumnName(t_xrefColumnType.Requirement);
			_sql += "," + _dbmsManager.formatColumnName(t_xrefColumnType.Description);
			_sql += "," + _dbmsManager.formatColumnName(t_xrefColumnType.Client) + ")";
			// Namespace and Requirement receive SQL NULL literals, whereas a null name, type,
			// visibility, description or clientguid becomes '', because escapeSql returns null and
			// concatenation treats null as empty.
			_sql += " VALUES ('" + r + "','" + escapeSql(name) + "','" + escapeSql(type) + "','" + escapeSql(visibility) + "', NULL, NULL,'" + escapeSql(description) + "','" + escapeSql(clientguid) + "')";
			LoggerManager.Instance.DebugWriteLn("QueryManager.insertxrefRecordFull query :" + _sql);
			repository.Execute(_sql);
		}
		
		/// <summary>
		/// Looks up the security locks on the given diagrams or elements by joining the target
		/// table to t_seclocks on ea_guid = EntityID. An empty ID list returns null without
		/// querying. Otherwise the result carries UserID and GroupID, plus Object_ID for elements.
		/// Any targetType other than Diagram is treated as an element.
		/// </summary>
		public string CheckUserGroupLocks(EA.Repository repository, System.Collections.Generic.List<int> IDs, sytazo.common.EAType targetType)
		{
			if(IDs.Count == 0)
			{
				return null;
			}
			string res;
			bool nf = true;
			
			_sql = "SELECT " + _dbmsManager.formatTableName(EADBTableType.t_seclocks) + "." + _dbmsManager.formatColumnName(t_seclocksColumnType.UserID) + ", ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_seclocks) + "." + _dbmsManager.formatColumnName(t_seclocksColumnType.GroupID);
			
			// The SELECT list is finished inside the branches: the diagram branch adds nothing,
			// while the element branch appends Object_ID before FROM, so each branch emits its own
			// FROM, join and the left side of ON.
			if(targetType == sytazo.common.EAType.Diagram)
			{
				_sql += " FROM " + _dbmsManager.formatTableName(EADBTableType.t_diagram) + " INNER JOIN " + _dbmsManager.formatTableName(EADBTableType.t_seclocks) + " ON " + _dbmsManager.formatTableName(EADBTableType.t_diagram) + "." + _dbmsManager.formatColumnName(t_diagramColumnType.ea_guid);
			}
			else
			{
				_sql += ", " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Object_ID) + " FROM " + _dbmsManager.formatTableName(EADBTableType.t_object) + " INNER JOIN " + _dbmsManager.formatTableName(EADBTableType.t_seclocks) + " ON " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.ea_guid);
			}
			
			// Completes the ON clause begun in either branch, whichever table was joined.
			_sql += " = " + _dbmsManager.formatTableName(EADBTableType.t_seclocks) + "." + _dbmsManager.formatColumnName(t_seclocksColumnType.EntityID) + " WHERE ";
			
			if(targetType == sytazo.common.EAType.Diagram)
			{
				_sql += _dbmsManager.formatTableName(EADBTableType.t_diagram) + "." + _dbmsManager.formatColumnName(t_diagramColumnType.Diagram_ID);
			}
			else
			{
				_sql += _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Object_ID);
			}
			_sql += " IN (";
			// nf marks the first ID, so commas go only between IDs: [3, 8, 21] becomes IN
			// (3,8,21). The IDs are ints and need no quoting.
			foreach(int obj in IDs)
			{
				if(nf)
				{
					nf = false;
				}
				else
				{
					_sql += ",";
				}
				_sql += obj.ToString();
			}
			_sql += ")";
            LoggerManager.Instance.DebugWriteLn("QueryManager.CheckUserGroupLocks query :" + _sql);
			res = repository.SQLQuery(_sql);
			LoggerManager.Instance.DebugWriteLn("result : " + res);
			return res;
		}
		
		/// <summary>
		/// Returns the GroupID and UserID row when the current login user belongs to groupid, and
		/// an empty result otherwise. The user comes from repository.GetCurrentLoginUser(true) at
		/// call time rather than from a parameter.
		/// </summary>
		public string CheckUserGroupAssignement(EA.Repository repository, string groupid)
		{
			_sql = "SELECT " + _dbmsManager.formatTableName(EADBTableType.t_secusergroup) + "." + _dbmsManager.formatColumnName(t_secusergroupColumnType.GroupID) + ", ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_secusergroup) + "." + _dbmsManager.formatColumnName(t_secusergroupColumnType.UserID); 
			_sql += " FROM " + _dbmsManager.formatTableName(EADBTableType.t_secusergroup);
			_sql += " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_secusergroup) + "." + _dbmsManager.formatColumnName(t_secusergroupColumnType.UserID);
			_sql += " = '" + repository.GetCurrentLoginUser(true);
			_sql += "' AND " + _dbmsManager.formatTableName(EADBTableType.t_secusergroup) + "." + _dbmsManager.formatColumnName(t_secusergroupColumnType.GroupID);
			_sql += " = '" + escapeSql(groupid) + "'";
			LoggerManager.Instance.DebugWriteLn("QueryManager.checkUserGroupAssignement query :" + _sql);
			string res = repository.SQLQuery(_sql);
            LoggerManager.Instance.DebugWriteLn("result : " + res);
            return res;
		}
		
		/// <summary>
		/// Returns the ea_guid of each listed item that is fully locked: Locked = 1 for diagrams,
		/// or a Style containing 'Locked=true;' for elements. An empty list returns null without
		/// querying. An element whose Style holds Locked=false; or has no Locked entry does not
		/// match.
		/// </summary>
		public string CheckFullLock(EA.Repository repository, System.Collections.Generic.List<int> IDs, sytazo.common.EAType targetType)
		{
			if(IDs.Count == 0)
			{
				return null;
			}
			string res;
			bool nf = true;
			
			if(targetType == sytazo.common.EAType.Diagram)
			{
				_sql = "SELECT " + _dbmsManager.formatTableName(EADBTableType.t_diagram) + "." + _dbmsManager.formatColumnName(t_diagramColumnType.ea_guid);
				_sql += " FROM " + _dbmsManager.formatTableName(EADBTableType.t_diagram);
				_sql += " WHERE " + _dbmsManager.formatColumnName(t_diagramColumnType.Locked) + " = 1";
				_sql += " AND " + _dbmsManager.formatTableName(EADBTableType.t_diagram) + "." + _dbmsManager.formatColumnName(t_diagramColumnType.Diagram_ID);
			}
			else
			{
				_sql = "SELECT " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.ea_guid);
				_sql += " FROM " + _dbmsManager.formatTableName(EADBTableType.t_object);
				_sql += " WHERE " + _dbmsManager.formatColumnName(t_objectColumnType.Style) + " like '" + _dbmsManager.getAsteriskWildCard() + "Locked=true;" + _dbmsManager.getAsteriskWildCard() + "'";
				_sql += " AND " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Object_ID);
			}
			_sql += " IN (";
			// Same first-item flag as in CheckUserGroupLocks; the IN list is appended to whichever
			// Diagram_ID or Object_ID column the branch ended with.
			foreach(int obj in IDs)
			{
				if(nf)
				{
					nf = false;
				}
				else
				{
					_sql += ",";
				}
				_sql += obj.ToString();
			}
			_sql += ")";
			LoggerManager.Instance.DebugWriteLn("QueryManager.CheckFullLock query :" + _sql);
			res = repository.SQLQuery(_sql);
            LoggerManager.Instance.DebugWriteLn("result : " + res);
            return res;
		}
		
		/// <summary>
		/// Reads the Value of the 'RequireLock' row in t_secpolicies and returns the raw result;
		/// interpreting the value is left to the caller.
		/// </summary>
		public string CheckSecurityRequireUserLockToEditEnabled(EA.Repository repository)
		{
			_sql = "SELECT " + _dbmsManager.formatTableName(EADBTableType.t_secpolicies) + "." + _dbmsManager.formatColumnName(t_secpoliciesColumnType.Value);
			_sql += " FROM " + _dbmsManager.formatTableName(EADBTableType.t_secpolicies);
			_sql += " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_secpolicies) + "." + _dbmsManager.formatColumnName(t_secpoliciesColumnType.Property) + " = 'RequireLock'";
            LoggerManager.Instance.DebugWriteLn("QueryManager.CheckSecurityRequireUserLockToEditEnabled query :" + _sql);
			string res = repository.SQLQuery(_sql);
            LoggerManager.Instance.DebugWriteLn("result : " + res);
            return res;
		}
		
		/// <summary>
		/// Returns the EntityIDs, which are ea_guid values, among the listed diagrams or elements
		/// that the current login user has locked. The join starts from t_seclocks, the reverse
		/// order of CheckUserGroupLocks; for an inner join the rows are the same. An empty ID list
		/// returns null.
		/// </summary>
		public string CheckUserApplyLock(EA.Repository repository, System.Collections.Generic.List<int> IDs, sytazo.common.EAType targetType)
		{
			if(IDs.Count == 0)
			{
				return null;
			}
			string res;
			bool nf = true;
			
			_sql = "SELECT " + _dbmsManager.formatTableName(EADBTableType.t_seclocks) + "." + _dbmsManager.formatColumnName(t_seclocksColumnType.EntityID);
				_sql += " FROM " + _dbmsManager.formatTableName(EADBTableType.t_seclocks) + " INNER JOIN ";

			// Because t_seclocks is the left side here, each branch appends the joined table and
			// the left side of its ON clause.
			if(targetType == sytazo.common.EAType.Diagram)
			{
				_sql += _dbmsManager.formatTableName(EADBTableType.t_diagram) + " ON " + _dbmsManager.formatTableName(EADBTableType.t_diagram) + "." + _dbmsManager.formatColumnName(t_diagramColumnType.ea_guid);
			}
			else
			{
				_sql += _dbmsManager.formatTableName(EADBTableType.t_object) + " ON " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.ea_guid);
			}
			
			_sql += " = " + _dbmsManager.formatTableName(EADBTableType.t_seclocks) + "." + _dbmsManager.formatColumnName(t_seclocksColumnType.EntityID) + " WHERE ";
			
			if(targetType == sytazo.common.EAType.Diagram)
			{
				_sql += _dbmsManager.formatTableName(EADBTableType.t_diagram) + "." + _dbmsManager.formatColumnName(t_diagramColumnType.Diagram_ID);
			}
			else
			{
				_sql += _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Object_ID);
			}
			_sql += " IN (";
			foreach(int obj in IDs)
			{
				if(nf)
				{
					nf = false;
				}
				else
				{
					_sql += ",";
				}
				_sql += obj.ToString();
			}
			// The user filter is appended after the IN list closes, so it applies to every listed
			// ID.
			_sql += ") AND " + _dbmsManager.formatTableName(EADBTableType.t_seclocks) + "." + _dbmsManager.formatColumnName(t_seclocksColumnType.UserID);
			_sql += " = '" + repository.GetCurrentLoginUser(true) + "'";
            LoggerManager.Instance.DebugWriteLn("QueryManager.CheckUserApplyLock query :" + _sql);
			res = repository.SQLQuery(_sql);
            LoggerManager.Instance.DebugWriteLn("result : " + res);
            return res;
		}
		
		/// <summary>
		/// Lists each GroupID under which the current login user holds locks; GROUP BY collapses
		/// repeated GroupIDs to one row. The result covers every lock row for that user.
		/// </summary>
		public string CheckGroupLocks(EA.Repository repository, String EntityIDguid)
		{
			_sql = "SELECT " + _dbmsManager.formatTableName(EADBTableType.t_seclocks) + "." + _dbmsManager.formatColumnName(t_seclocksColumnType.GroupID);
			_sql += " FROM " + _dbmsManager.formatTableName(EADBTableType.t_seclocks);
			_sql += " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_seclocks) + "." + _dbmsManager.formatColumnName(t_seclocksColumnType.UserID);
			_sql += " = '" + repository.GetCurrentLoginUser(true) + "'";
			_sql += " GROUP BY " + _dbmsManager.formatTableName(EADBTableType.t_seclocks) + "." + _dbmsManager.formatColumnName(t_seclocksColumnType.GroupID);
            LoggerManager.Instance.DebugWriteLn("QueryManager.CheckGroupLocks query :" + _sql);
			string res = repository.SQLQuery(_sql);
            LoggerManager.Instance.DebugWriteLn("result : " + res);
            return res;
		}
		
		/// <summary>
		/// Counts objects of eltType, returning the count under the alias numelement. A null or
		/// empty eltStereotype adds no stereotype filter, so every stereotype counts; otherwise
		/// only exact matches count.
		/// </summary>
		public string countElementsByStereotypeByType(EA.Repository repository, string eltType, string eltStereotype)
		{
			_sql = "SELECT count(" + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.ea_guid) + ") AS numelement ";
			_sql += " FROM " + _dbmsManager.formatTableName(EADBTableType.t_object);
			_sql += " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Object_Type) + " = '" + escapeSql(eltType) + "'";
			
			if(!string.IsNullOrEmpty(eltStereotype))
			{
				_sql += " AND " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Stereotype) + " = '" + escapeSql(eltStereotype) + "'";
			}
			LoggerManager.Instance.DebugWriteLn("QueryManager.countElementsByStereotypeByType query :" + _sql);
			string res = repository.SQLQuery(_sql);
            LoggerManager.Instance.DebugWriteLn("result : " + res);
            return res;
		}
		
		/// <summary>
		/// Counts the objects directly in pkg per (Stereotype, Object_Type) pair, returning
		/// numelement, stereotype and elementtype columns. Only Package_ID = pkg.PackageID is
		/// tested, so contents of nested packages are not included.
		/// </summary>
		public string countPackageElementsByStereotypeByType(EA.Repository repository, EA.Package pkg)
		{
			_sql = "SELECT count(" + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.ea_guid) + ") AS numelement";
			_sql += ", " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Stereotype) + " AS stereotype";
			_sql += ", " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Object_Type) + " AS elementtype FROM ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_object);
			_sql += " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Package_ID) + " = " + pkg.PackageID.ToString() + " GROUP BY " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Stereotype) + ", " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Object_Type);
			LoggerManager.Instance.DebugWriteLn("QueryManager.countPackageElementsByStereotypeByType query :" + _sql);
			string res = repository.SQLQuery(_sql);
            LoggerManager.Instance.DebugWriteLn("result : " + res);
            return res;
		}
		
		/// <summary>
		/// Counts the attributes of the Class and Enumeration objects in pkg, grouped by class
		/// stereotype and attribute stereotype. The LEFT JOIN keeps classes without attributes, and
		/// COUNT of the attribute ea_guid skips the resulting NULLs, so such a class adds 0. A
		/// package holding only such classes yields a group with numattribute 0 and a NULL
		/// attribute_stereotype.
		/// </summary>
		public string countPackageClassAttributesByStereotype(EA.Repository repository, EA.Package pkg)
		{
			_sql = "SELECT count(" + _dbmsManager.formatTableName(EADBTableType.t_attribute) + "." + _dbmsManager.formatColumnName(t_attributeColumnType.ea_guid) + ") AS numattribute";
			_sql += ", " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Stereotype) + " AS class_stereotype";
			_sql += ", " + _dbmsManager.formatTableName(EADBTableType.t_attribute) + "." + _dbmsManager.formatColumnName(t_attributeColumnType.Stereotype) + " AS attribute_stereotype";
			_sql += " FROM " + _dbmsManager.formatTableName(EADBTableType.t_object);
			_sql += " LEFT JOIN " + _dbmsManager.formatTableName(EADBTableType.t_attribute) + " ON " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Object_ID) + " = ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_attribute) + "." + _dbmsManager.formatColumnName(t_attributeColumnType.Object_ID);
			// The parentheses make the package filter apply to both Class and Enumeration; without
			// them AND would bind tighter, and Enumerations from every package would be counted.
			_sql += " WHERE (" + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Object_Type) + " = 'Class' OR ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Object_Type) + " = 'Enumeration')";
			_sql += " AND " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Package_ID) + " = " + pkg.PackageID.ToString() + " GROUP BY " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Stereotype) + ", " + _dbmsManager.formatTableName(EADBTableType.t_attribute) + "." + _dbmsManager.formatColumnName(t_attributeColumnType.Stereotype);
			LoggerManager.Instance.DebugWriteLn("QueryManager.countPackageClassAttributesByStereotype query :" + _sql);
			string res = repository.SQLQuery(_sql);
            LoggerManager.Instance.DebugWriteLn("result : " + res);
            return res;
		}
		
		/// <summary>
		/// Overload keyed by the package's GUID; the private overload compares it with
		/// target.ea_guid in t_object.
		/// </summary>
		public string getConnectorByTypeAndStereotype(EA.Repository repository, EA.Package pkg)
		{
			// PKG Guid
			return getConnectorByTypeAndStereotype(repository, pkg.PackageGUID);
		}
		
		/// <summary>
		/// Overload keyed by the element's GUID.
		/// </summary>
		public string getConnectorByTypeAndStereotype(EA.Repository repository, EA.Element elt)
		{
			// ELT Guid
			return getConnectorByTypeAndStereotype(repository, elt.ElementGUID);
		}
		
		/// <summary>
		/// Returns the ea_guid of each 'testcase' source object linked by an Abstraction connector
		/// to the object whose ea_guid is guid. The inner join to t_package requires the target's
		/// Package_ID to exist there, so a target without that row returns nothing.
		/// </summary>
		private string getConnectorByTypeAndStereotype(EA.Repository repository, string guid)
		{
			_sql = "SELECT test." + _dbmsManager.formatColumnName(t_objectColumnType.ea_guid) + " FROM ((( ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_connector) + " INNER JOIN " + _dbmsManager.formatTableName(EADBTableType.t_object) + " as target on " + _dbmsManager.formatTableName(EADBTableType.t_connector) + "." + _dbmsManager.formatColumnName(t_connectorColumnType.End_Object_ID);
			_sql += " = target." + _dbmsManager.formatColumnName(t_objectColumnType.Object_ID) + ") INNER JOIN " + _dbmsManager.formatTableName(EADBTableType.t_package) + " ON target." + _dbmsManager.formatColumnName(t_packageColumnType.Package_ID) + " = ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_package) + "." + _dbmsManager.formatColumnName(t_packageColumnType.Package_ID) + ") ";
			_sql += " INNER JOIN " + _dbmsManager.formatTableName(EADBTableType.t_object) + " AS test ON " + _dbmsManager.formatTableName(EADBTableType.t_connector) + "." + _dbmsManager.formatColumnName(t_connectorColumnType.Start_Object_ID) + " = test." + _dbmsManager.formatColumnName(t_objectColumnType.Object_ID) + ")";
			_sql += " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_connector) + "." + _dbmsManager.formatColumnName(t_connectorColumnType.Connector_Type) + " = 'Abstraction' AND target." + _dbmsManager.formatColumnName(t_objectColumnType.ea_guid) + " = '" + escapeSql(guid) + "' ";
			_sql += "AND test.Stereotype = 'testcase'";
			LoggerManager.Instance.DebugWriteLn("QueryManager.getConnectorByTypeAndStereotype query :" + _sql);
			string res = repository.SQLQuery(_sql);
            LoggerManager.Instance.DebugWriteLn("result : " + res);
            return res;
		}
		
		/// <summary>
		/// A null or empty stereotype is replaced by a fixed default before querying; the method
		/// then returns the ea_guid of each diagram whose Stereotype equals that text exactly.
		/// </summary>
		public string getDiagramGuidByStereotype(EA.Repository repository, string diagramStereotypes)
		{
            if(diagramStereotypes == null || diagramStereotypes == "")
            {
                diagramStereotypes = "sytazo_sysml";
            }
			_sql = "SELECT " + _dbmsManager.formatColumnName(t_diagramColumnType.ea_guid) + " FROM " + _dbmsManager.formatTableName(EADBTableType.t_diagram) + " WHERE " + _dbmsManager.formatColumnName(t_diagramColumnType.Stereotype) + " = '" + escapeSql(diagramStereotypes) + "'";       
			LoggerManager.Instance.DebugWriteLn("QueryManager.getDiagramGuidByStereotype query :" + _sql);
			string res = repository.SQLQuery(_sql);
            LoggerManager.Instance.DebugWriteLn("result : " + res);
            return res;
		}
		
		/// <summary>
		/// Overload keyed by the package's GUID.
		/// </summary>
		public string getTestCasewithStepID(EA.Repository repository, EA.Package pkg, int StepID)
		{
			// PKG Guid
			return getTestCasewithStepID(repository, pkg.PackageGUID, StepID);
		}
		
		/// <summary>
		/// Overload keyed by the element's GUID.
		/// </summary>
		public string getTestCasewithStepID(EA.Repository repository, EA.Element elt, int StepID)
		{
			// ELT Guid
			return getTestCasewithStepID(repository, elt.ElementGUID, StepID);
		}
		
		/// <summary>
		/// Like getConnectorByTypeAndStereotype, but over Dependency connectors. It also joins the
		/// test case's t_objectproperties rows and keeps those with Property 'stepid' and Value
		/// equal to StepID as text, so StepID 7 matches a stored '7' but not '07'. Four nested
		/// joins take four opening parentheses.
		/// </summary>
		public string getTestCasewithStepID(EA.Repository repository, string guid, int StepID)
		{
			LoggerManager.Instance.DebugWriteLn("Opening QueryManager.getTestCasewithStepID");
			_sql = "SELECT test." + _dbmsManager.formatColumnName(t_objectColumnType.ea_guid) + " FROM (((( ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_connector) + " INNER JOIN " + _dbmsManager.formatTableName(EADBTableType.t_object) + " as target on " + _dbmsManager.formatTableName(EADBTableType.t_connector) + "." + _dbmsManager.formatColumnName(t_connectorColumnType.End_Object_ID);
			_sql += " = target." + _dbmsManager.formatColumnName(t_objectColumnType.Object_ID) + ") INNER JOIN " + _dbmsManager.formatTableName(EADBTableType.t_package) + " ON target." + _dbmsManager.formatColumnName(t_packageColumnType.Package_ID) + " = ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_package) + "." + _dbmsManager.formatColumnName(t_packageColumnType.Package_ID) + ") ";
			_sql += " INNER JOIN " + _dbmsManager.formatTableName(EADBTableType.t_object) + " AS test ON " + _dbmsManager.formatTableName(EADBTableType.t_connector) + "." + _dbmsManager.formatColumnName(t_connectorColumnType.Start_Object_ID) + " = test." + _dbmsManager.formatColumnName(t_objectColumnType.Object_ID) + ") ";
			_sql += " INNER JOIN " + _dbmsManager.formatTableName(EADBTableType.t_objectproperties) + " AS test_tv ON test." + _dbmsManager.formatColumnName(t_objectColumnType.Object_ID) + " = test_tv." + _dbmsManager.formatColumnName(t_objectpropertiesColumnType.Object_ID) + ")";
			_sql += " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_connector) + "." + _dbmsManager.formatColumnName(t_connectorColumnType.Connector_Type) + " = 'Dependency' AND target." + _dbmsManager.formatColumnName(t_objectColumnType.ea_guid) + " = '" + escapeSql(guid) + "' ";
			_sql += "AND test.Stereotype = 'testcase' AND test_tv." + _dbmsManager.formatColumnName(t_objectpropertiesColumnType.Property) + "='stepid' AND test_tv." + _dbmsManager.formatColumnName(t_objectpropertiesColumnType.Value) + " = '" + StepID.ToString() + "'";
			LoggerManager.Instance.DebugWriteLn("QueryManager.getTestCasewithStepID query :" + _sql);
			string res = repository.SQLQuery(_sql);
            LoggerManager.Instance.DebugWriteLn("result : " + res);
            return res;
		}
		
		/// <summary>
		/// Returns the ea_guid of Package-type objects whose Alias equals aliasName; when several
		/// packages share the alias, each appears.
		/// </summary>
		public string getPackageID_by_Alias(EA.Repository repository, string aliasName)
		{
			LoggerManager.Instance.DebugWriteLn("Opening QueryManager.getPackageID_by_Alias");
			_sql = "SELECT " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.ea_guid);
			_sql += " FROM " + _dbmsManager.formatTableName(EADBTableType.t_object) + " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Alias) + "='" + escapeSql(aliasName) + "' ";
			_sql += " AND t_object.Object_Type = 'Package'";
			LoggerManager.Instance.DebugWriteLn("QueryManager.getPackageID_by_Alias query :" + _sql);
			string res = repository.SQLQuery(_sql);
            LoggerManager.Instance.DebugWriteLn("result : " + res);
            return res;
		}
		
		/// <summary>
		/// Returns the ea_guid of the objects on diagram DiagramID that are Class objects with
		/// stereotype 'block'; the result may hold none, one or several.
		/// </summary>
		public string getSysMLBlockfromIBD(EA.Repository repository, int DiagramID)
		{
			LoggerManager.Instance.DebugWriteLn("Opening QueryManager.getSysMLBlockfromIBD");
			_sql = "SELECT " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.ea_guid) + " FROM ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_object) + " INNER JOIN " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects);
			_sql += " ON " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Object_ID) + " = ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Object_ID);
			_sql += " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Diagram_ID) + " = " + DiagramID.ToString();
			_sql += " AND " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Stereotype) + "='block' AND " + _dbmsManager.formatTableName(EADBTableType.t_object) + ".";
			_sql += _dbmsManager.formatColumnName(t_objectColumnType.Object_Type) + "='Class'";			
			LoggerManager.Instance.DebugWriteLn("QueryManager.getSysMLBlockfromIBD query :" + _sql);
			string res = repository.SQLQuery(_sql);
            LoggerManager.Instance.DebugWriteLn("result : " + res);
            return res;
		}
		
		/// <summary>
		/// Replaces the whole StyleEx of the connector with 'paramvalues=' plus the escaped value,
		/// so any other settings held in StyleEx are overwritten.
		/// </summary>
		public void updateSequenceMessageArgumentValues(EA.Repository repository, string connectorGUID, string paramValues)
		{
			_sql = "UPDATE " + _dbmsManager.formatTableName(EADBTableType.t_connector) + " SET " + _dbmsManager.formatColumnName(t_connectorColumnType.StyleEx) + " = 'paramvalues=" + escapeSql(paramValues) + "'";
			_sql += " WHERE " + _dbmsManager.formatColumnName(t_connectorColumnType.ea_guid) + " = '" + escapeSql(connectorGUID) + "'";
			LoggerManager.Instance.DebugWriteLn("QueryManager.updateSequenceMessageArgumentValues query :" + _sql);
			repository.Execute(_sql);
		}
		
		/// <summary>
		/// Replaces the connector's PDATA2 with 'retval=void;params=;paramsDlg=' plus the escaped
		/// values. updateSequenceMessageReturnValue also rewrites all of PDATA2, so whichever of
		/// the two runs last decides the column; calling this after setting a return value resets
		/// retval to void.
		/// </summary>
		public void updateSequenceMessageParameterValues(EA.Repository repository, string connectorGUID, string paramValues)
		{
			_sql = "UPDATE " + _dbmsManager.formatTableName(EADBTableType.t_connector) + " SET " + _dbmsManager.formatColumnName(t_connectorColumnType.PDATA2) + " = 'retval=void;params=;paramsDlg=" + escapeSql(paramValues) + "'";
			_sql += " WHERE " + _dbmsManager.formatColumnName(t_connectorColumnType.ea_guid) + " = '" + escapeSql(connectorGUID) + "'";
			LoggerManager.Instance.DebugWriteLn("QueryManager.updateSequenceMessageArgumentValues query :" + _sql);
			repository.Execute(_sql);
		}
		
		/// <summary>
		/// LineColor is written unquoted after numericValue confirms lineColour is an integer
		/// string: '255' passes, while '#FF0000' throws ArgumentException and nothing runs.
		/// </summary>
		public void updateSequenceMessageLinecolour(EA.Repository repository, string connectorGUID, string lineColour)
		{
			_sql = "UPDATE " + _dbmsManager.formatTableName(EADBTableType.t_connector) + " SET " + _dbmsManager.formatColumnName(t_connectorColumnType.LineColor) + " = " + numericValue(lineColour);
			_sql += " WHERE " + _dbmsManager.formatColumnName(t_connectorColumnType.ea_guid) + " = '" + escapeSql(connectorGUID) + "'";
			LoggerManager.Instance.DebugWriteLn("QueryManager.updateSequenceMessageLinecolour query :" + _sql);
			repository.Execute(_sql);
		}
		
		/// <summary>
		/// Writes lineWidth, validated as an integer string, unquoted into the IsBold column.
		/// </summary>
		public void updateSequenceMessagelineWidth(EA.Repository repository, string connectorGUID, string lineWidth)
		{
			_sql = "UPDATE " + _dbmsManager.formatTableName(EADBTableType.t_connector) + " SET " + _dbmsManager.formatColumnName(t_connectorColumnType.IsBold) + " = " + numericValue(lineWidth);
			_sql += " WHERE " + _dbmsManager.formatColumnName(t_connectorColumnType.ea_guid) + " = '" + escapeSql(connectorGUID) + "'";
			LoggerManager.Instance.DebugWriteLn("QueryManager.updateSequenceMessagelineWidth query :" + _sql);
			repository.Execute(_sql);
		}
		
		/// <summary>
		/// Stores the message kind in PDATA1 as the text 'Synchronous' or 'Asynchronous'.
		/// </summary>
		public void updateSequenceMessageSynch(EA.Repository repository, string connectorGUID, bool isSynchronous)
		{
			_sql = "UPDATE " + _dbmsManager.formatTableName(EADBTableType.t_connector) + " SET " + _dbmsManager.formatColumnName(t_connectorColumnType.PDATA1);
			if(isSynchronous)
			{
				_sql += " = 'Synchronous'";
			}
			else
			{
				_sql += " = 'Asynchronous'";
			}
			_sql += " WHERE " + _dbmsManager.formatColumnName(t_connectorColumnType.ea_guid) + " = '" + escapeSql(connectorGUID) + "'";
			LoggerManager.Instance.DebugWriteLn("QueryManager.updateSequenceMessageSynch query :" + _sql);
			repository.Execute(_sql);
		}
		
		/// <summary>
		/// Sets PDATA2 to 'retval=' plus the escaped value, dropping any params or paramsDlg text
		/// that updateSequenceMessageParameterValues stored there.
		/// </summary>
		public void updateSequenceMessageReturnValue(EA.Repository repository, string connectorGUID, string returnValue)
		{
			_sql = "UPDATE " + _dbmsManager.formatTableName(EADBTableType.t_connector) + " SET " + _dbmsManager.formatColumnName(t_connectorColumnType.PDATA2) + " = 'retval=" + escapeSql(returnValue) + "'";
			_sql += " WHERE " + _dbmsManager.formatColumnName(t_connectorColumnType.ea_guid) + " = '" + escapeSql(connectorGUID) + "'";
			LoggerManager.Instance.DebugWriteLn("QueryManager.updateSequenceMessageReturnValue query :" + _sql);
			repository.Execute(_sql);
		}
		
		/// <summary>
		/// Delegates with an empty alias, which skips the Alias filter.
		/// </summary>
		public string getDiagramHyperlinks(EA.Repository repository, int diagID, int pkgID)
		{
			return getDiagramHyperlinks(repository, diagID, pkgID, "");
		}
		
		/// <summary>
		/// Returns Object_ID, PDATA1 and Instance_ID for the Text objects on diagram diagID that
		/// belong to package pkgID and whose PDATA1 is not '0'; the 0 is compared as a string. A
		/// non-empty hlinkAlias narrows the result to objects with that Alias.
		/// </summary>
		public string getDiagramHyperlinks(EA.Repository repository, int diagID, int pkgID, string hlinkAlias)
		{
			_sql = "SELECT " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Object_ID) + ", " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.PDATA1) + ", " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Instance_ID);
			_sql += " FROM " + _dbmsManager.formatTableName(EADBTableType.t_object) + " INNER JOIN " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects);
			_sql += " ON " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Object_ID) + " = ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Object_ID);
			_sql += " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Diagram_ID) + " = " + diagID.ToString();
			_sql += " AND " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Object_Type) + " = 'Text' AND ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.PDATA1) + " " + _dbmsManager.getNotEqual() + " '0'";
			_sql += " AND " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Package_ID) + " = " + pkgID.ToString();
			if(!string.IsNullOrEmpty(hlinkAlias))
			{
				_sql += " AND " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Alias) + " = '" + escapeSql(hlinkAlias) + "'";
			}
			LoggerManager.Instance.DebugWriteLn("QueryManager.getDiagramHyperlinks query :" + _sql);
			string res = repository.SQLQuery(_sql);
            LoggerManager.Instance.DebugWriteLn("result : " + res);
            return res;
		}
		
		/// <summary>
		/// Deletes the Text objects of package pkgID that are placed on diagram diagID, chosen
		/// through a subquery on t_diagramobjects. When pkgID is zero or negative it runs nothing
		/// and returns false; otherwise it returns true after Execute, even if nothing matched.
		/// </summary>
		public bool deleteDiagramHyperlinks(EA.Repository repository, int diagID, int pkgID)
		{
            if(pkgID > 0)
            {
                _sql = "DELETE FROM " + _dbmsManager.formatTableName(EADBTableType.t_object);
                _sql += " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Object_ID) + " IN (SELECT ";
                _sql += _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Object_ID) + " FROM " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects);
                _sql += " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Diagram_ID) + " = " + diagID.ToString() + ")";
                _sql += " AND " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Object_Type) + " = 'Text' AND ";
                _sql += _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Package_ID) + " = " + pkgID.ToString();
                LoggerManager.Instance.DebugWriteLn("QueryManager.deleteDiagramHyperlinks query :" + _sql);
                repository.Execute(_sql);
                return true;
            }
            else
            {
                LoggerManager.Instance.DebugWriteLn("pkgID is null or negative!");
                return false;
            }
		}
		
		/// <summary>
		/// Sets the Stereotype of object partID to an empty string, not NULL. partID must be
		/// positive; otherwise the method logs and returns false.
		/// </summary>
		public bool clearSysMLPartsStereotypes(EA.Repository repository, int partID)
		{
            if(partID > 0)
            {
                _sql = "UPDATE " + _dbmsManager.formatTableName(EADBTableType.t_object) + " SET " + _dbmsManager.formatColumnName(t_objectColumnType.Stereotype) + " = ''";
                _sql += " WHERE " + _dbmsManager.formatColumnName(t_objectColumnType.Object_ID) + " = " + partID.ToString();
                LoggerManager.Instance.DebugWriteLn("QueryManager.clearSysMLPartsStereotypes query :" + _sql);
                repository.Execute(_sql);
                return true;
            }
            else
            {
                LoggerManager.Instance.DebugWriteLn("partID is null or negative!");
                return false;
            }
		}
		
		/// <summary>
		/// Finds connectors carrying an item flow that mentions elementGUID. t_xref rows named
		/// 'MOFProps' with Behavior 'conveyed' and Type 'connector property' are joined to
		/// t_connector through Client = ea_guid, and their Description must contain the GUID
		/// between wildcards. Returns the Connector_ID values.
		/// </summary>
		public string getItemFlows(EA.Repository repository, string elementGUID)
		{
			_sql = "SELECT " + _dbmsManager.formatTableName(EADBTableType.t_connector) + "." + _dbmsManager.formatColumnName(t_connectorColumnType.Connector_ID) + " FROM ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_xref) + " INNER JOIN " + _dbmsManager.formatTableName(EADBTableType.t_connector) + " ON ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_xref) + "." + _dbmsManager.formatColumnName(t_xrefColumnType.Client) + " = " + _dbmsManager.formatTableName(EADBTableType.t_connector) + "." + _dbmsManager.formatColumnName(t_connectorColumnType.ea_guid);
			_sql += " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_xref) + "." + _dbmsManager.formatColumnName(t_xrefColumnType.Name) + " = 'MOFProps' AND " + _dbmsManager.formatTableName(EADBTableType.t_xref) + "." + _dbmsManager.formatColumnName(t_xrefColumnType.Behavior) + " = 'conveyed' AND ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_xref) + "." + _dbmsManager.formatColumnName(t_xrefColumnType.Type) + " = 'connector property' AND " + _dbmsManager.formatTableName(EADBTableType.t_xref) + "." + _dbmsManager.formatColumnName(t_xrefColumnType.Description);
			_sql += " LIKE '" + _dbmsManager.getAsteriskWildCard() + escapeSql(elementGUID) + _dbmsManager.getAsteriskWildCard() + "'";
			LoggerManager.Instance.DebugWriteLn("QueryManager.getItemFlows query :" + _sql);
			string res = repository.SQLQuery(_sql);
            LoggerManager.Instance.DebugWriteLn("result : " + res);
            return res;
		}
	
		/// <summary>
		/// Reverse lookup: returns the Description of the conveyed MOFProps xref rows attached to
		/// one connector.
		/// </summary>
		public string getConnectorItemFlows(EA.Repository repository, string connectorGUID)
		{
			_sql = "SELECT " + _dbmsManager.formatTableName(EADBTableType.t_xref) + "." + _dbmsManager.formatColumnName(t_xrefColumnType.Description) + " FROM ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_xref) + " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_xref) + "." + _dbmsManager.formatColumnName(t_xrefColumnType.Name) + " = 'MOFProps' AND ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_xref) + "." + _dbmsManager.formatColumnName(t_xrefColumnType.Behavior) + " = 'conveyed' AND ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_xref) + "." + _dbmsManager.formatColumnName(t_xrefColumnType.Type) +  " = 'connector property' AND ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_xref) + "." + _dbmsManager.formatColumnName(t_xrefColumnType.Client) + " = '" + escapeSql(connectorGUID) + "'";
			LoggerManager.Instance.DebugWriteLn("QueryManager.getConnectorItemFlows query :" + _sql);
			string res = repository.SQLQuery(_sql);
            LoggerManager.Instance.DebugWriteLn("result : " + res);
            return res;
		}
		
		/// <summary>
		/// Lists the diagrams where a connector is shown or could be. The first SELECT returns its
		/// visible link rows (Hidden = 0) with NewLink 0. The second returns diagrams that hold the
		/// connector's start object and also its end object but have no t_diagramlinks row for that
		/// connector, with NewLink 1. UNION removes duplicate rows, and both parts expose
		/// DiagramID, ConnectorID and NewLink in that order.
		/// </summary>
		public string getDiagramID_DiagramLinks_fromConnectorID(EA.Repository repository, int ConnectorID)
		{
			_sql = "SELECT " + _dbmsManager.formatTableName(EADBTableType.t_diagramlinks) + "." + _dbmsManager.formatColumnName(t_diagramlinksColumnType.DiagramID) + ", " + _dbmsManager.formatTableName(EADBTableType.t_diagramlinks) + "." + _dbmsManager.formatColumnName(t_diagramlinksColumnType.ConnectorID) + ", 0 as " + _dbmsManager.formatColumnName("NewLink");
			_sql += " FROM " + _dbmsManager.formatTableName(EADBTableType.t_diagramlinks);
			_sql += " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_diagramlinks) + "." + _dbmsManager.formatColumnName(t_diagramlinksColumnType.ConnectorID) + " = " + ConnectorID.ToString() + " and Hidden = 0 ";
			_sql += "UNION SELECT diagobj." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Diagram_ID) + " as " + _dbmsManager.formatColumnName("DiagramID") + ", " + _dbmsManager.formatTableName(EADBTableType.t_connector) + ".";
			_sql += _dbmsManager.formatColumnName("Connector_ID") + " as " + _dbmsManager.formatColumnName(t_diagramlinksColumnType.ConnectorID) + ", 1 as " + _dbmsManager.formatColumnName("NewLink") + " FROM ";
			_sql += "(" + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + " as diagobj INNER JOIN " + _dbmsManager.formatTableName(EADBTableType.t_connector);
			_sql += " ON diagobj." + _dbmsManager.formatColumnName("Object_ID") + " = " + _dbmsManager.formatTableName(EADBTableType.t_connector) + ".";
			_sql += _dbmsManager.formatColumnName(t_connectorColumnType.Start_Object_ID) + ") WHERE " + _dbmsManager.formatTableName(EADBTableType.t_connector) + ".";
			_sql += _dbmsManager.formatColumnName(t_connectorColumnType.Connector_ID) + " = " + ConnectorID.ToString() + " AND " + _dbmsManager.formatTableName(EADBTableType.t_connector) + ".";
			_sql += _dbmsManager.formatColumnName(t_connectorColumnType.End_Object_ID) + " IN (SELECT " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + ".";
			_sql += _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Object_ID) + " FROM " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects);
			_sql += " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Diagram_ID);
			_sql += " = diagobj." + _dbmsManager.formatColumnName("Diagram_ID") + ") AND " + _dbmsManager.formatTableName(EADBTableType.t_connector) + ".";
			_sql += _dbmsManager.formatColumnName(t_connectorColumnType.Connector_ID) + " NOT IN (SELECT " + _dbmsManager.formatTableName(EADBTableType.t_diagramlinks) + ".";
			_sql += _dbmsManager.formatColumnName(t_diagramlinksColumnType.ConnectorID) + " FROM " + _dbmsManager.formatTableName(EADBTableType.t_diagramlinks) + " WHERE ";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_diagramlinks) + "." + _dbmsManager.formatColumnName(t_diagramlinksColumnType.DiagramID) + " = diagobj." + _dbmsManager.formatColumnName("Diagram_ID") + ")";
			LoggerManager.Instance.DebugWriteLn("QueryManager.getDiagramID_DiagramLinks_fromConnectorID query :" + _sql);
			string res = repository.SQLQuery(_sql);
            LoggerManager.Instance.DebugWriteLn("result : " + res);
            return res;
		}

        /// <summary>
        /// Returns the BinContent of the t_document row whose ElementID equals elementguid, with
        /// ElementID compared as a quoted string.
        /// </summary>
        public string getBinContentfromImgAssetDoc(EA.Repository repository, string elementguid)
        {
			_sql = "SELECT " + _dbmsManager.formatTableName(EADBTableType.t_document) + "." + _dbmsManager.formatColumnName(t_documentColumnType.BinContent);
            _sql += " FROM " + _dbmsManager.formatTableName(EADBTableType.t_document);
            _sql += " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_document) + "." + _dbmsManager.formatColumnName(t_documentColumnType.ElementID) + " = '" + escapeSql(elementguid) + "'";
            LoggerManager.Instance.DebugWriteLn("QueryManager.getBinContentfromImgAssetDoc query :" + _sql);
			string res = repository.SQLQuery(_sql);
            LoggerManager.Instance.DebugWriteLn("result : " + res);
            return res;
		}

        /// <summary>
        /// Counts the objects whose ParentIDField column equals objectid and whose type is not in
        /// EA_ObjectType_BrowserNotVisible; unlike getElementsInBranch, 'Package' is not excluded.
        /// ParentIDField is a raw column name, so columnIdentifier must accept it before it is
        /// written unformatted after the table prefix: 'ParentID' passes, while 'Parent ID' throws
        /// ArgumentException.
        /// </summary>
        public string countPackageVisibleElements(EA.Repository repository, int objectid, string ParentIDField)
        {
            LoggerManager.Instance.DebugWriteLn("Opening QueryManager.countPackageVisibleElements");
            _sql = "SELECT count(*) as cnt FROM " + _dbmsManager.formatTableName(EADBTableType.t_object) + " WHERE (" + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Object_Type) + " not in (";
            System.Array emumeratorObjectTypeValues = Enum.GetValues(typeof(EA_ObjectType_BrowserNotVisible));
			// s is true only before the first enum name, so ', ' separates the names: with members
			// A and B the list reads ('A', 'B').
			bool s = true;
            foreach (EA_ObjectType_BrowserNotVisible enumValue in emumeratorObjectTypeValues)
            {
                if(s)
                {
                    s = false;
                }
                else
                {
                    _sql += ", ";
                }
                _sql += "'" + enumValue.ToString() + "'";
            }
            _sql += ") AND " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + columnIdentifier(ParentIDField) + " = " + objectid.ToString() + ")";
            LoggerManager.Instance.DebugWriteLn("QueryManager.countPackageVisibleElements query :" + _sql);
			string res = repository.SQLQuery(_sql);
            LoggerManager.Instance.DebugWriteLn("result : " + res);
            return res;
        }

        /// <summary>
        /// Returns the ea_guid and Note of each object whose Object_Type equals the enum member's
        /// name as ToString gives it.
        /// </summary>
        public string getInvisibleBrowserElementsbyObjectType(EA.Repository repository, EA_ObjectType_BrowserNotVisible ObjectType)
        {
            _sql = "SELECT " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.ea_guid) + ", " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Note);
            _sql += " FROM " + _dbmsManager.formatTableName(EADBTableType.t_object) + " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Object_Type) + " = '" + ObjectType.ToString() + "'";
            LoggerManager.Instance.DebugWriteLn("QueryManager.getInvisibleBrowserElementsbyObjectType query :" + _sql);
			string res = repository.SQLQuery(_sql);
            LoggerManager.Instance.DebugWriteLn("result : " + res);
            return res;
        }

        /// <summary>
        /// Writes newValue, quoted and escaped, into one t_object column for one Object_ID. The
        /// column is the enum member's own name from ToString, so only names defined in
        /// t_objectColumnType can appear in the SET clause. The value is always quoted, even for a
        /// numeric column.
        /// </summary>
        public void updateElementColumn(EA.Repository repository, int objectid, t_objectColumnType columnType, string newValue)
        {
            LoggerManager.Instance.DebugWriteLn("Opening QueryManager.updateElementColumn");
            _sql = "UPDATE " + _dbmsManager.formatTableName(EADBTableType.t_object) + " SET " + columnType.ToString() + " = '" + escapeSql(newValue) + "'";
            _sql += " WHERE " + _dbmsManager.formatColumnName(t_objectColumnType.Object_ID) + " = " + objectid.ToString();
            LoggerManager.Instance.DebugWriteLn("QueryManager.updateElementColumn UPDATE query :" + _sql);
            repository.Execute(_sql);
        }

        /// <summary>
        /// Builds one diagram's link-visibility list as a UNION of two SELECTs with identical
        /// columns. The first returns the diagram's t_diagramlinks rows, with their Hidden value
        /// and NewLink 0, whose connector has both ends on the diagram. The second returns
        /// connectors between two objects on the diagram that have no link row there, with Hidden 0
        /// and NewLink 1. Each row adds the connector's type and stereotype, both ends' type,
        /// stereotype, name, alias and package name, and the start object's ID.
        /// </summary>
        public string getDiagramLinksVisibility(EA.Repository repository, int DiagramID)
        {
            LoggerManager.Instance.DebugWriteLn("Opening QueryManager.getDiagramLinksVisibility");
            _sql = "SELECT " + _dbmsManager.formatTableName(EADBTableType.t_diagramlinks) + "." + _dbmsManager.formatColumnName(t_diagramlinksColumnType.ConnectorID) + ", " + _dbmsManager.formatTableName(EADBTableType.t_diagramlinks) + "." + _dbmsManager.formatColumnName(t_diagramlinksColumnType.Hidden);
            _sql += ", 0 as " + _dbmsManager.formatColumnName("NewLink") + ", " + _dbmsManager.formatTableName(EADBTableType.t_connector) + "." + _dbmsManager.formatColumnName(t_connectorColumnType.Connector_Type) + ", " + _dbmsManager.formatTableName(EADBTableType.t_connector) + "." + _dbmsManager.formatColumnName(t_connectorColumnType.Stereotype);
            _sql += ", src." + _dbmsManager.formatColumnName(t_objectColumnType.Object_Type) + " as srcType";
            _sql += ", src." + _dbmsManager.formatColumnName(t_objectColumnType.Stereotype) + " as srcStereotype";
            _sql += ", src." + _dbmsManager.formatColumnName(t_objectColumnType.Name) + " as srcName";
            _sql += ", src." + _dbmsManager.formatColumnName(t_objectColumnType.Alias) + " as srcAlias";
            _sql += ", srcpkg." + _dbmsManager.formatColumnName(t_packageColumnType.Name) + " as srcPkgName";
            _sql += ", target." + _dbmsManager.formatColumnName(t_objectColumnType.Object_Type) + " as targetType";
            _sql += ", target." + _dbmsManager.formatColumnName(t_objectColumnType.Stereotype) + " as targetStereotype";
            _sql += ", target." + _dbmsManager.formatColumnName(t_objectColumnType.Name) + " as targetName";
            _sql += ", target." + _dbmsManager.formatColumnName(t_objectColumnType.Alias) + " as targetAlias";
            _sql += ", targetpkg." + _dbmsManager.formatColumnName(t_packageColumnType.Name) + " as targetPkgName";
            _sql += ", " + _dbmsManager.formatTableName(EADBTableType.t_connector) + "." + _dbmsManager.formatColumnName(t_connectorColumnType.Start_Object_ID) + " as srcEltID";
			// Five inner joins link the diagram link to its connector, then to the source object,
			// the target object and each end's package; a connector whose end object or package
			// row is missing drops out of the list.
			_sql += " FROM (((((";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_diagramlinks) + " inner join t_connector on " + _dbmsManager.formatTableName(EADBTableType.t_diagramlinks) + "." + dbmsManager.formatColumnName(t_diagramlinksColumnType.ConnectorID);
            _sql += " = " + _dbmsManager.formatTableName(EADBTableType.t_connector) + "." + dbmsManager.formatColumnName(t_connectorColumnType.Connector_ID) + ") inner join " + _dbmsManager.formatTableName(EADBTableType.t_object);
            _sql += " src on " + _dbmsManager.formatTableName(EADBTableType.t_connector) + "." + dbmsManager.formatColumnName(t_connectorColumnType.Start_Object_ID) + " = src." + dbmsManager.formatColumnName(t_objectColumnType.Object_ID) + ") inner join " + _dbmsManager.formatTableName(EADBTableType.t_object) + " target on " + _dbmsManager.formatTableName(EADBTableType.t_connector) + "." + dbmsManager.formatColumnName(t_connectorColumnType.End_Object_ID) + " = target." + dbmsManager.formatColumnName(t_objectColumnType.Object_ID) + ") inner join " + _dbmsManager.formatTableName(EADBTableType.t_package) + " srcpkg on src." + dbmsManager.formatColumnName(t_packageColumnType.Package_ID) + "= srcpkg.Package_ID) inner join " + _dbmsManager.formatTableName(EADBTableType.t_package) + " targetpkg on target." + dbmsManager.formatColumnName(t_packageColumnType.Package_ID) + " = targetpkg." + dbmsManager.formatColumnName(t_packageColumnType.Package_ID) + ")";
            // Both IN subqueries require the connector's start and its end to be placed on this
            // same diagram.
            _sql += " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_diagramlinks) + "." + _dbmsManager.formatColumnName(t_diagramlinksColumnType.DiagramID) + " = " + DiagramID.ToString() + " AND " + _dbmsManager.formatTableName(EADBTableType.t_diagramlinks) + "." + _dbmsManager.formatColumnName(t_diagramlinksColumnType.ConnectorID) + " IN (SELECT ";
            _sql += _dbmsManager.formatTableName(EADBTableType.t_connector) + "." + _dbmsManager.formatColumnName(t_connectorColumnType.Connector_ID) + " FROM " + _dbmsManager.formatTableName(EADBTableType.t_connector) + " WHERE ";
            _sql += "(" + _dbmsManager.formatTableName(EADBTableType.t_connector) + "." + _dbmsManager.formatColumnName(t_connectorColumnType.Start_Object_ID) + " IN ";
            _sql += "(SELECT " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Object_ID) + " FROM " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Diagram_ID) + " = " + DiagramID.ToString() + ") AND " + _dbmsManager.formatTableName(EADBTableType.t_connector) + "." + _dbmsManager.formatColumnName(t_connectorColumnType.End_Object_ID);
            _sql += " IN (SELECT " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Object_ID) + " FROM " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Diagram_ID) + " = " + DiagramID.ToString() + ")))";
			// UNION rather than UNION ALL, so identical rows, including repeats caused by an
			// object placed twice on the diagram, appear once.
			_sql += " UNION ";
			// Hidden is fixed at 0 and NewLink at 1, so these candidate connectors, which have no
			// link row, read as visible and new; the column order must match the first SELECT for
			// the UNION to line up.
			_sql += "SELECT " + _dbmsManager.formatTableName(EADBTableType.t_connector) + "." + _dbmsManager.formatColumnName(t_connectorColumnType.Connector_ID) + " as " + _dbmsManager.formatColumnName("ConnectorID") + ", " + 0.ToString() + " as " + _dbmsManager.formatColumnName("Hidden") + ", 1 as " + _dbmsManager.formatColumnName("NewLink") + ", " + _dbmsManager.formatTableName(EADBTableType.t_connector) + "." + _dbmsManager.formatColumnName(t_connectorColumnType.Connector_Type) + ", " + _dbmsManager.formatTableName(EADBTableType.t_connector) + "." + _dbmsManager.formatColumnName(t_connectorColumnType.Stereotype);
            _sql += ", src." + _dbmsManager.formatColumnName(t_objectColumnType.Object_Type) + " as srcType";
            _sql += ", src." + _dbmsManager.formatColumnName(t_objectColumnType.Stereotype) + " as srcStereotype";
            _sql += ", src." + _dbmsManager.formatColumnName(t_objectColumnType.Name) + " as srcName";
            _sql += ", src." + _dbmsManager.formatColumnName(t_objectColumnType.Alias) + " as srcAlias";
            _sql += ", srcpkg." + _dbmsManager.formatColumnName(t_packageColumnType.Name) + " as srcPkgName";
            _sql += ", target." + _dbmsManager.formatColumnName(t_objectColumnType.Object_Type) + " as targetType";
            _sql += ", target." + _dbmsManager.formatColumnName(t_objectColumnType.Stereotype) + " as targetStereotype";
            _sql += ", target." + _dbmsManager.formatColumnName(t_objectColumnType.Name) + " as targetName";
            _sql += ", target." + _dbmsManager.formatColumnName(t_objectColumnType.Alias) + " as targetAlias";
            _sql += ", targetpkg." + _dbmsManager.formatColumnName(t_packageColumnType.Name) + " as targetPkgName";
            _sql += ", " + _dbmsManager.formatTableName(EADBTableType.t_connector) + "." + _dbmsManager.formatColumnName(t_connectorColumnType.Start_Object_ID) + " as srcEltID";
			_sql += " FROM (((((";
			_sql += _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + " inner join " + _dbmsManager.formatTableName(EADBTableType.t_connector) + " on " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + dbmsManager.formatColumnName(t_diagramobjectsColumnType.Object_ID);
            _sql += " = " + _dbmsManager.formatTableName(EADBTableType.t_connector) + "." + dbmsManager.formatColumnName(t_connectorColumnType.Start_Object_ID) + ") inner join " + _dbmsManager.formatTableName(EADBTableType.t_object);
            _sql += " src on " + _dbmsManager.formatTableName(EADBTableType.t_connector) + ".Start_Object_ID = src.Object_ID) inner join " + _dbmsManager.formatTableName(EADBTableType.t_object) + " target on " + _dbmsManager.formatTableName(EADBTableType.t_connector) + "." + dbmsManager.formatColumnName(t_connectorColumnType.End_Object_ID) + " = target." + dbmsManager.formatColumnName(t_objectColumnType.Object_ID) + ") inner join " + _dbmsManager.formatTableName(EADBTableType.t_package) + " srcpkg on src." + dbmsManager.formatColumnName(t_objectColumnType.Package_ID) + " = srcpkg." + dbmsManager.formatColumnName(t_packageColumnType.Package_ID) + ") inner join " + _dbmsManager.formatTableName(EADBTableType.t_package) + " targetpkg on target." + dbmsManager.formatColumnName(t_objectColumnType.Package_ID) + " = targetpkg." + dbmsManager.formatColumnName(t_packageColumnType.Package_ID) + ")";
			// The NOT IN subquery drops connectors that already have a t_diagramlinks row on this
			// diagram, since the first part returns those.
			_sql += " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Diagram_ID) + " = " + DiagramID.ToString() + " AND " + _dbmsManager.formatTableName(EADBTableType.t_connector) + "." + _dbmsManager.formatColumnName(t_connectorColumnType.End_Object_ID) + " IN (SELECT " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Object_ID) + " FROM " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Diagram_ID) + " = " + DiagramID.ToString() + ") AND " + _dbmsManager.formatTableName(EADBTableType.t_connector) + "." + _dbmsManager.formatColumnName(t_connectorColumnType.Connector_ID) + " NOT IN (SELECT " + _dbmsManager.formatTableName(EADBTableType.t_diagramlinks) + "." + _dbmsManager.formatColumnName(t_diagramlinksColumnType.ConnectorID) + " FROM " + _dbmsManager.formatTableName(EADBTableType.t_diagramlinks) + " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_diagramlinks) + "." + _dbmsManager.formatColumnName(t_diagramlinksColumnType.DiagramID) + " = " + DiagramID.ToString() + ")";
            // ORDER BY applies to the combined result and uses output column names: connector type
            // first, then source stereotype, type and name, then target type and name.
            _sql += " ORDER BY " + _dbmsManager.formatColumnName(t_connectorColumnType.Connector_Type) + ", " + _dbmsManager.formatColumnName("srcStereotype") + ", " + _dbmsManager.formatColumnName("srcType") + ", " + _dbmsManager.formatColumnName("srcName") + ", " + _dbmsManager.formatColumnName("targetType") + ", " + _dbmsManager.formatColumnName("targetName");
            LoggerManager.Instance.DebugWriteLn("QueryManager.getDiagramLinksVisibility query :" + _sql);
			string res = repository.SQLQuery(_sql);
            LoggerManager.Instance.DebugWriteLn("result : " + res);
            return res;
        }

        /// <summary>
        /// Sets Hidden on the t_diagramlinks row for this diagram and connector: isVisible true
        /// writes 0 and false writes 1. Only existing rows are updated, so a connector with no link
        /// row on the diagram, NewLink 1 in getDiagramLinksVisibility, is left unchanged.
        /// </summary>
        public void updateDiagramLinkVisibility(EA.Repository repository, int DiagramID, int ConnectorID, bool isVisible)
        {
            LoggerManager.Instance.DebugWriteLn("Opening QueryManager.updateDiagramLinkVisibility");
            int v = 1;
            if(isVisible)
            {
                v = 0;
            }
            _sql = "UPDATE " + _dbmsManager.formatTableName(EADBTableType.t_diagramlinks) + " SET " + _dbmsManager.formatColumnName(t_diagramlinksColumnType.Hidden) + " = " + v.ToString() + " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_diagramlinks) + "." + _dbmsManager.formatColumnName(t_diagramlinksColumnType.DiagramID) + " = " + DiagramID.ToString() + " AND " + _dbmsManager.formatTableName(EADBTableType.t_diagramlinks) + "." + _dbmsManager.formatColumnName(t_diagramlinksColumnType.ConnectorID) + " = " + ConnectorID.ToString();
            LoggerManager.Instance.DebugWriteLn("QueryManager.updateDiagramLinkVisibility UPDATE query :" + _sql);
            repository.Execute(_sql);
        }
		
		/// <summary>
		/// Batch form: writes one Hidden value for every connector in ConnectorIDList on one
		/// diagram, giving for example IN (5,9,12). The comma is added only when connIDs already
		/// holds text, so separators fall between IDs.
		/// </summary>
		public void updateDiagramLinksVisibility(EA.Repository repository, int DiagramID, System.Collections.Generic.List<int> ConnectorIDList, bool isVisible)
        {
            LoggerManager.Instance.DebugWriteLn("Opening QueryManager.updateDiagramLinksVisibility");
            int v = 1;
            if(isVisible)
            {
                v = 0;
            }
			string connIDs = "";
	 		foreach (int connID in ConnectorIDList) 
            {
				if(connIDs.Length > 0)
                {
					connIDs += ",";
                }
                connIDs += connID.ToString();
            }
            
            _sql = "UPDATE " + _dbmsManager.formatTableName(EADBTableType.t_diagramlinks);
            _sql += " SET " + _dbmsManager.formatColumnName(t_diagramlinksColumnType.Hidden) + " = " + v.ToString();
            _sql += " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_diagramlinks) + "." + _dbmsManager.formatColumnName(t_diagramlinksColumnType.DiagramID);
            _sql += " = " + DiagramID.ToString();
            _sql +=  " AND " + _dbmsManager.formatTableName(EADBTableType.t_diagramlinks) + "." + _dbmsManager.formatColumnName(t_diagramlinksColumnType.ConnectorID);
            _sql += " IN (" + connIDs + ")";
            LoggerManager.Instance.DebugWriteLn("QueryManager.updateDiagramLinksVisibility UPDATE query :" + _sql);
			
            repository.Execute(_sql);
        }
		
		/// <summary>
		/// Sets the column named by FieldName to '' on each object whose type matches any entry of
		/// ObjectTypes; the column cleared is whatever FieldName names, not only Name. FieldName
		/// must pass columnIdentifier and is written raw, while the types are escaped and ORed, so
		/// ['Note', 'Text'] gives (Object_Type = 'Note' OR Object_Type = 'Text').
		/// </summary>
		public void ClearElementsName(EA.Repository repository, string FieldName, System.Collections.Generic.List<string> ObjectTypes)
		{
			LoggerManager.Instance.DebugWriteLn("Opening QueryManager.ClearElementsName");
			_sql = "UPDATE " + _dbmsManager.formatTableName(EADBTableType.t_object) + " SET " + columnIdentifier(FieldName) + " = ''";
			_sql += " WHERE (";
			bool first = true;
			foreach(string fltr in ObjectTypes)
			{
				if(first)
				{
					first = false;
				}
				else
				{
					_sql += " OR ";
				}
				_sql += _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.Object_Type) + " = '" + escapeSql(fltr) + "'";
			}
			_sql += ")";
			LoggerManager.Instance.DebugWriteLn("QueryManager.ClearElementsName UPDATE query :" + _sql);
			repository.Execute(_sql);
		}
		
		/// <summary>
		/// Sets Name on the object matched by ea_guid; both the value and the GUID are escaped.
		/// </summary>
		public void UpdateElementsName(EA.Repository repository, string newValue, string guid)
		{
			LoggerManager.Instance.DebugWriteLn("Opening QueryManager.UpdateElementsName");
			_sql = "UPDATE " + _dbmsManager.formatTableName(EADBTableType.t_object) + " SET " + _dbmsManager.formatColumnName(t_objectColumnType.Name) + " = '" + escapeSql(newValue) + "'";
			_sql += " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_object) + "." + _dbmsManager.formatColumnName(t_objectColumnType.ea_guid) + " = '" + escapeSql(guid) + "'";
			LoggerManager.Instance.DebugWriteLn("QueryManager.UpdateElementsName UPDATE query :" + _sql);
			repository.Execute(_sql);
		}
		
		/// <summary>
		/// Returns ObjectStyle and the four rectangle coordinates of one diagram placement, found
		/// by its Instance_ID.
		/// </summary>
		public string getDiagramObjectDetails(EA.Repository repository, EA.DiagramObject obj)
		{
			LoggerManager.Instance.DebugWriteLn("Opening QueryManager.getDiagramObjectDetails");
			_sql = "SELECT " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.ObjectStyle) + ", " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.RectBottom);
			_sql += ", " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.RectLeft) + ", " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.RectRight);
			_sql += ", " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.RectTop);
			_sql += " FROM " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects);
			_sql += " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Instance_ID) + " = " + obj.InstanceID.ToString();
			LoggerManager.Instance.DebugWriteLn("QueryManager.getDiagramObjectDetails query :" + _sql);
			string res = repository.SQLQuery(_sql);
            LoggerManager.Instance.DebugWriteLn("result : " + res);
            return res;
		}
		
		/// <summary>
		/// Writes objStyle into ObjectStyle of targetObject's placement, found by InstanceID. Only
		/// the style is copied; the rectangle values that getDiagramObjectDetails reads stay as
		/// they are.
		/// </summary>
		public void CopyDiagramObjectDetails(EA.Repository repository, string objStyle, EA.DiagramObject targetObject)
		{
			LoggerManager.Instance.DebugWriteLn("Opening QueryManager.CopyDiagramObjectDetails");
			_sql = "UPDATE " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + " SET " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.ObjectStyle) + " = '" + escapeSql(objStyle) + "'";
			_sql += " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_diagramobjects) + "." + _dbmsManager.formatColumnName(t_diagramobjectsColumnType.Instance_ID) + " = " + targetObject.InstanceID.ToString();
			LoggerManager.Instance.DebugWriteLn("QueryManager.CopyDiagramObjectDetails UPDATE query :" + _sql);
			repository.Execute(_sql); 
		}

        /// <summary>
        /// Returns the Hidden value of the link row for this diagram and connector; an empty result
        /// means the connector has no row on that diagram.
        /// </summary>
        public string getDiagramLinkVisibility(EA.Repository repository, int DiagramID, int ConnectorID)
        {
            LoggerManager.Instance.DebugWriteLn("Opening QueryManager.getDiagramLinkVisibility");
            _sql = "SELECT " + _dbmsManager.formatTableName(EADBTableType.t_diagramlinks) + "." + _dbmsManager.formatColumnName(t_diagramlinksColumnType.Hidden);
            _sql += " FROM " + _dbmsManager.formatTableName(EADBTableType.t_diagramlinks) + " WHERE " + _dbmsManager.formatTableName(EADBTableType.t_diagramlinks) + "." + _dbmsManager.formatColumnName(t_diagramlinksColumnType.DiagramID) + " = " + DiagramID.ToString();
            _sql += " AND " + _dbmsManager.formatTableName(EADBTableType.t_diagramlinks) + "." + _dbmsManager.formatColumnName(t_diagramlinksColumnType.ConnectorID) + " = " + ConnectorID.ToString();
            LoggerManager.Instance.DebugWriteLn("QueryManager.getDiagramLinkVisibility query :" + _sql);
			string res = repository.SQLQuery(_sql);
            LoggerManager.Instance.DebugWriteLn("result : " + res);
            return res;
        }
        /// <summary>
        /// Runs whatever statement _sql holds at call time, so it must follow the builder that set
        /// it; throws if _sql is null or empty.
        /// </summary>
        private void runUpdateSQL(EA.Repository repo)
        {
            if(!string.IsNullOrEmpty(_sql))
            {
                repo.Execute(_sql);
            }
            else
            {
                throw new System.Exception("SQL query is not set");
            }
        }

        /// <summary>
        /// Doubles each single quote so the value stays within one quoted SQL literal: O'Brien
        /// becomes O''Brien. Null returns null, which concatenation then turns into nothing,
        /// leaving ''.
        /// </summary>
        private static string escapeSql(string value)
        {
            if(value == null)
            {
                return null;
            }
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Validates rather than converts. The string must parse as a long under
        /// NumberStyles.Integer with the invariant culture, which allows leading and trailing white
        /// space and a leading sign, and it is then returned unchanged. So ' 15' passes and stays '
        /// 15', and '-3' passes, while '', '1.5', '1e3' or a value beyond the long range throws
        /// ArgumentException.
        /// </summary>
        private static string numericValue(string value)
        {
            long n;
            if(value == null || !long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
            {
                throw new ArgumentException("Invalid numeric value: " + value);
            }
            return value;
        }

        /// <summary>
        /// Splits on commas and checks each item with numericValue, so the first bad item throws.
        /// '12, 15, 31' passes because the spaces are allowed, '12,,15' throws on the empty item,
        /// and a null or whitespace-only list is returned without checks.
        /// </summary>
        private static string numericList(string value)
        {
            if(value == null || value.Trim().Length == 0)
            {
                return value;
            }
            foreach(string item in value.Split(','))
            {
                numericValue(item);
            }
            return value;
        }

        /// <summary>
        /// Accepts a column name made only of letters, digits and underscores and returns it
        /// unchanged; null, empty, or any space, dot, quote or bracket throws ArgumentException.
        /// char.IsLetterOrDigit accepts Unicode letters and digits as well as ASCII ones.
        /// </summary>
        private static string columnIdentifier(string name)
        {
            if(string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Invalid column name: " + name);
            }
            foreach(char c in name)
            {
                if(!char.IsLetterOrDigit(c) && c != '_')
                {
                    throw new ArgumentException("Invalid column name: " + name);
                }
            }
            return name;
        }
	}
}
