/*
 * Mirrors a database schema as enumerations: EADBTableType gives each table a number, and each
 * enum named after a table with ColumnType appended lists that table's columns. Every enum starts
 * at 0 and numbers its members by position, and the members are listed alphabetically by name,
 * ignoring case, so a value is a rank in that listing; nothing declared here ties it to a column's
 * place in the table itself. A new member keeps the listing sorted only in its alphabetical place,
 * and it raises the value of every member after it. Member names keep their declared spelling and
 * case, so Notes and NOTES are different names to ToString and to a case-sensitive Enum.Parse.
 */
using System;

namespace sytazo.common.easchema
{
    /// <summary>
    /// Numbers the tables 0 to 97, 98 members in all; for example t_diagram is 15, t_object 33,
    /// t_package 53 and usystables 97. Each column enum below is named as a table member plus
    /// ColumnType, but no code here maps a table value to its column enum.
    /// </summary>
    public enum EADBTableType
    {
        /// <summary>
        /// Several members share a line; numbering still runs left to right and then down, so this
        /// line holds 0 to 8 and the next begins with t_connectorconstraint = 9.
        /// </summary>
        t_attribute = 0,       t_attributeconstraints,       t_attributetag,       t_authors,       t_cardinality,       t_category,       t_clients,       t_complexitytypes,       t_connector,
          t_connectorconstraint,       t_connectortag,       t_connectortypes,       t_constants,       t_constrainttypes,       t_datatypes,       t_diagram,       t_diagramlinks,       t_diagramobjects,       t_diagramtypes,       t_document,
          t_ecf,       t_efforttypes,       t_files,       t_genopt,       t_glossary,       t_html,       t_image,       t_implement,       t_issues,       t_lists,
          t_mainttypes,       t_method,       t_metrictypes,       t_object,       t_objectconstraint,       t_objecteffort,       t_objectfiles,       t_objectmetrics,       t_objectproblems,       t_objectproperties,
          t_objectrequires,       t_objectresource,       t_objectrisks,       t_objectscenarios,       t_objecttests,       t_objecttrx,       t_objecttypes,       t_ocf,       t_operation,       t_operationparams,
          t_operationposts,       t_operationpres,       t_operationtag,       t_package,       t_palette,       t_paletteitem,       t_phase,       t_primitives,       t_problemtypes,       t_projectroles,
          t_propertytypes,       t_requiretypes,       t_resources,       t_risktypes,       t_roleconstraint,       t_rtf,       t_rtfreport,       t_rules,       t_scenariotypes,       t_script,
          t_secgroup,       t_secgrouppermission,       t_seclocks,       t_secpermission,       t_secpolicies,       t_secuser,       t_secusergroup,       t_secuserpermission,       t_snapshot,       t_statustypes,
          t_stereotypes,       t_taggedvalue,       t_tasks,       t_tcf,       t_template,       t_testclass,       t_testplans,       t_testtypes,       t_trxtypes,       t_umlpattern,
          t_version,       t_xref,       t_xrefsystem,       t_xrefuser,       usys_system,       usysoldtables,       usysqueries,       usystables
    }



    /// <summary>
    /// Object_ID is 17 and Name 15 here; a same-named member can have a different value in another
    /// column enum (Object_ID is 34 in t_objectColumnType), so casting a value from one column enum
    /// to another does not keep its name.
    /// </summary>
    public enum t_attributeColumnType
    {
          AllowDuplicates=0,
          Classifier,
          Const,
          Container,
          Containment,
          Default,
          Derived,
          ea_guid,
          GenOption,
          ID,
          IsCollection,
          IsOrdered,
          IsStatic,
          Length,
          LowerBound,
          Name,
          Notes,
          Object_ID,
          Pos,
          Precision,
          Scale,
          Scope,
          Stereotype,
          Style,
          StyleEx,
          Type,
          UpperBound
    }

    public enum t_attributeconstraintsColumnType
    {
          AttName=0,
          Constraint,
          ID,
          Notes,
          Object_ID,
          Type
    }

    /// <summary>
    /// Same six members in the same order as t_connectortagColumnType and t_operationtagColumnType,
    /// so equal names have equal values across these three; NOTES and VALUE are upper case here,
    /// unlike Notes and Value in other enums.
    /// </summary>
    public enum t_attributetagColumnType
    {
          ea_guid=0,
          ElementID,
          NOTES,
          Property,
          PropertyID,
          VALUE
    }

    public enum t_authorsColumnType
    {
          AuthorName=0,
          Notes,
          Roles
    }

    /// <summary>
    /// Single member, so Cardinality is both its only value and default(t_cardinalityColumnType).
    /// </summary>
    public enum t_cardinalityColumnType
    {
          Cardinality=0
    }

    public enum t_categoryColumnType
    {
          CategoryID=0,
          Name,
          NOTES,
          Type
    }

    /// <summary>
    /// Identical member list to t_resourcesColumnType, so values line up name for name between the
    /// two, from Email 0 to Roles 8.
    /// </summary>
    public enum t_clientsColumnType
    {
          Email=0,
          Fax,
          Mobile,
          Name,
          Notes,
          Organisation,
          Phone1,
          Phone2,
          Roles
    }

    public enum t_complexitytypesColumnType
    {
          Complexity=0,
          NumericWeight
    }

    /// <summary>
    /// Runs from 0 to 78, 79 members: Connector_ID is 4, End_Object_ID 27 and Start_Object_ID 69.
    /// Source and destination fields are not paired by a fixed offset, since each side sorts on its
    /// own (DestRole is 16, SourceRole 62).
    /// </summary>
    public enum t_connectorColumnType
    {
          ActionFlags=0,
          Btm_End_Label,
          Btm_Mid_Label,
          Btm_Start_Label,
          Connector_ID,
          Connector_Type,
          DestAccess,
          DestCard,
          DestChangeable,
          DestConstraint,
          DestContainment,
          DestElement,
          DestIsAggregate,
          DestIsNavigable,
          DestIsOrdered,
          DestQualifier,
          DestRole,
          DestRoleNote,
          DestRoleType,
          DestStereotype,
          DestStyle,
          DestTS,
          DiagramID,
          Direction,
          DispatchAction,
          ea_guid,
          End_Edge,
          End_Object_ID,
          EventFlags,
          HeadStyle,
          IsBold,
          IsLeaf,
          IsRoot,
          IsSignal,
          IsSpec,
          IsStimulus,
          LineColor,
          LineStyle,
          LinkAccess,
          Name,
          Notes,
          PDATA1,
          PDATA2,
          PDATA3,
          PDATA4,
          PDATA5,
          PtEndX,
          PtEndY,
          PtStartX,
          PtStartY,
          RouteStyle,
          SeqNo,
          SourceAccess,
          SourceCard,
          SourceChangeable,
          SourceConstraint,
          SourceContainment,
          SourceElement,
          SourceIsAggregate,
          SourceIsNavigable,
          SourceIsOrdered,
          SourceQualifier,
          SourceRole,
          SourceRoleNote,
          SourceRoleType,
          SourceStereotype,
          SourceStyle,
          SourceTS,
          Start_Edge,
          Start_Object_ID,
          StateFlags,
          Stereotype,
          StyleEx,
          SubType,
          Target2,
          Top_End_Label,
          Top_Mid_Label,
          Top_Start_Label,
          VirtualInheritance
    }

    public enum t_connectorconstraintColumnType
    {
          ConnectorID=0,
          Constraint,
          ConstraintType,
          Notes
    }

    public enum t_connectortagColumnType
    {
          ea_guid=0,
          ElementID,
          NOTES,
          Property,
          PropertyID,
          VALUE
    }

    public enum t_connectortypesColumnType
    {
          Connector_Type=0,
          Description
    }

    public enum t_constantsColumnType
    {
          ConstantName=0,
          ConstantValue
    }

    public enum t_constrainttypesColumnType
    {
          Constraint=0,
          Description,
          Notes
    }

    public enum t_datatypesColumnType
    {
          DataType=0,
          DatatypeID,
          DefaultLen,
          DefaultPrec,
          DefaultScale,
          GenericType,
          HasLength,
          MaxLen,
          MaxPrec,
          MaxScale,
          PDATA1,
          PDATA2,
          PDATA3,
          PDATA4,
          ProductName,
          Size,
          Type,
          User
    }

    /// <summary>
    /// Diagram_ID is 7, Name 13 and Package_ID 16. The lower-case cx and cy sort after CreatedDate
    /// because case is ignored, which places them at 5 and 6.
    /// </summary>
    public enum t_diagramColumnType
    {
          AttPri=0,
          AttPro,
          AttPub,
          Author,
          CreatedDate,
          cx,
          cy,
          Diagram_ID,
          Diagram_Type,
          ea_guid,
          HTMLPath,
          Locked,
          ModifiedDate,
          Name,
          Notes,
          Orientation,
          Package_ID,
          ParentID,
          PDATA,
          Scale,
          ShowBorder,
          ShowDetails,
          ShowForeign,
          ShowPackageContents,
          Stereotype,
          StyleEx,
          Swimlanes,
          TPos,
          Version
    }

    public enum t_diagramlinksColumnType
    {
          ConnectorID=0,
          DiagramID,
          Geometry,
          Hidden,
          Instance_ID,
          Path,
          Style
    }

    /// <summary>
    /// Diagram_ID is 0 and Object_ID 2 here, while t_diagramColumnType has Diagram_ID at 7 and
    /// t_diagramtypesColumnType has Diagram_Type at 0, so each enum indexes a shared column name
    /// differently.
    /// </summary>
    public enum t_diagramobjectsColumnType
    {
          Diagram_ID=0,
          Instance_ID,
          Object_ID,
          ObjectStyle,
          RectBottom,
          RectLeft,
          RectRight,
          RectTop,
          Sequence
    }

    public enum t_diagramtypesColumnType
    {
          Diagram_Type=0,
          Name,
          Package_ID
    }

    public enum t_documentColumnType
    {
          Author=0,
          BinContent,
          DocDate,
          DocID,
          DocName,
          DocType,
          ElementID,
          ElementType,
          IsActive,
          Notes,
          Sequence,
          StrContent,
          Style,
          Version
    }

    public enum t_ecfColumnType
    {
          Description=0,
          ECFID,
          Notes,
          Value,
          Weight
    }

    public enum t_efforttypesColumnType
    {
          Description=0,
          EffortType,
          Notes,
          NumericWeight
    }

    public enum t_filesColumnType
    {
          AppliesTo=0,
          Category,
          File,
          FileDate,
          FileID,
          FileSize,
          Name,
          Notes
    }

    public enum t_genoptColumnType
    {
          AppliesTo=0,
          Option
    }

    public enum t_glossaryColumnType
    {
          GlossaryID=0,
          Meaning,
          Term,
          Type
    }

    public enum t_htmlColumnType
    {
          Template=0,
          Type
    }

    public enum t_imageColumnType
    {
          Image=0,
          ImageID,
          Name,
          Type
    }

    public enum t_implementColumnType
    {
          Type=0
    }

    /// <summary>
    /// IssueID is 4, after Issue and IssueDate, which sort before it.
    /// </summary>
    public enum t_issuesColumnType
    {
          Category=0,
          DateResolved,
          Issue,
          IssueDate,
          IssueID,
          IssueType,
          Notes,
          Owner,
          Priority,
          Resolution,
          Resolver,
          Severity,
          Status
    }

    public enum t_listsColumnType
    {
          Category=0,
          ListID,
          Name,
          Notes,
          NVal
    }

    public enum t_mainttypesColumnType
    {
          Description=0,
          MaintType,
          Notes,
          NumericWeight
    }

    public enum t_methodColumnType
    {
          Name=0,
          Object_ID,
          Scope,
          Type
    }

    public enum t_metrictypesColumnType
    {
          Description=0,
          Metric,
          Notes,
          NumericWeight
    }

    /// <summary>
    /// Runs from 0 to 56: ea_guid is 15, Name 31, Object_ID 34, Package_ID 36 and ParentID 38.
    /// Classifier_guid follows Classifier directly at 10 because Classifier is its prefix.
    /// </summary>
    public enum t_objectColumnType
    {
          Abstract=0,
          ActionFlags,
          Alias,
          Author,
          Backcolor,
          Bordercolor,
          BorderStyle,
          BorderWidth,
          Cardinality,
          Classifier,
          Classifier_guid,
          Complexity,
          Concurrency,
          CreatedDate,
          Diagram_ID,
          ea_guid,
          Effort,
          EventFlags,
          Fontcolor,
          GenFile,
          GenLinks,
          GenOption,
          GenType,
          Header1,
          Header2,
          IsActive,
          IsLeaf,
          IsRoot,
          IsSpec,
          ModifiedDate,
          Multiplicity,
          Name,
          Note,
          NType,
          Object_ID,
          Object_Type,
          Package_ID,
          PackageFlags,
          ParentID,
          PDATA1,
          PDATA2,
          PDATA3,
          PDATA4,
          PDATA5,
          Persistence,
          Phase,
          RunState,
          Scope,
          StateFlags,
          Status,
          Stereotype,
          Style,
          StyleEx,
          Tagged,
          TPos,
          Version,
          Visibility
    }

    public enum t_objectconstraintColumnType
    {
          Constraint=0,
          ConstraintType,
          Notes,
          Object_ID,
          Status,
          Weight
    }

    public enum t_objecteffortColumnType
    {
          Effort=0,
          EffortType,
          EValue,
          Notes,
          Object_ID
    }

    public enum t_objectfilesColumnType
    {
          FileDate=0,
          FileName,
          FileSize,
          Note,
          Object_ID,
          Type
    }

    public enum t_objectmetricsColumnType
    {
          EValue=0,
          Metric,
          MetricType,
          Notes,
          Object_ID
    }

    public enum t_objectproblemsColumnType
    {
          DateReported=0,
          DateResolved,
          Object_ID,
          Priority,
          Problem,
          ProblemNotes,
          ProblemType,
          ReportedBy,
          ResolvedBy,
          ResolverNotes,
          Severity,
          Status,
          Version
    }

    /// <summary>
    /// ea_guid is 0, Object_ID 2 and PropertyID 4, just after Property at 3.
    /// </summary>
    public enum t_objectpropertiesColumnType
    {
          ea_guid=0,
          Notes,
          Object_ID,
          Property,
          PropertyID,
          Value
    }

    public enum t_objectrequiresColumnType
    {
          Difficulty=0,
          LastUpdate,
          Notes,
          Object_ID,
          Priority,
          ReqID,
          ReqType,
          Requirement,
          Stability,
          Status
    }

    public enum t_objectresourceColumnType
    {
          ActualHours=0,
          DateEnd,
          DateStart,
          ExpectedHours,
          History,
          Notes,
          Object_ID,
          PercentComplete,
          Resource,
          Role,
          Time
    }

    public enum t_objectrisksColumnType
    {
          EValue=0,
          Notes,
          Object_ID,
          Risk,
          RiskType
    }

    public enum t_objectscenariosColumnType
    {
          ea_guid=0,
          EValue,
          Notes,
          Object_ID,
          Scenario,
          ScenarioType,
          XMLContent
    }

    public enum t_objecttestsColumnType
    {
          AcceptanceCriteria=0,
          CheckBy,
          DateRun,
          InputData,
          Notes,
          Object_ID,
          Results,
          RunBy,
          Status,
          Test,
          TestClass,
          TestType
    }

    public enum t_objecttrxColumnType
    {
          Notes=0,
          Object_ID,
          TRX,
          TRXType,
          Weight
    }

    public enum t_objecttypesColumnType
    {
          Description=0,
          DesignObject,
          ImageID,
          Object_Type
    }

    public enum t_ocfColumnType
    {
          ComplexityWeight=0,
          ObjectType
    }

    /// <summary>
    /// Object_ID is 14 and OperationID 15; these values differ from the OperationID position in
    /// t_operationparamsColumnType, which is 7.
    /// </summary>
    public enum t_operationColumnType
    {
          Abstract=0,
          Behaviour,
          Classifier,
          Code,
          Concurrency,
          Const,
          ea_guid,
          GenOption,
          IsLeaf,
          IsQuery,
          IsRoot,
          IsStatic,
          Name,
          Notes,
          Object_ID,
          OperationID,
          Pos,
          Pure,
          ReturnArray,
          Scope,
          StateFlags,
          Stereotype,
          Style,
          StyleEx,
          Synchronized,
          Throws,
          Type
    }

    /// <summary>
    /// ea_guid is 3, OperationID 7 and Pos 8.
    /// </summary>
    public enum t_operationparamsColumnType
    {
          Classifier=0,
          Const,
          Default,
          ea_guid,
          Kind,
          Name,
          Notes,
          OperationID,
          Pos,
          Style,
          StyleEx,
          Type
    }

    /// <summary>
    /// Shares its layout with t_operationpresColumnType: Notes 0, OperationID 1, the condition
    /// column 2 and Type 3, so only the member at 2 differs in name.
    /// </summary>
    public enum t_operationpostsColumnType
    {
          Notes=0,
          OperationID,
          PostCondition,
          Type
    }

    public enum t_operationpresColumnType
    {
          Notes=0,
          OperationID,
          PreCondition,
          Type
    }

    public enum t_operationtagColumnType
    {
          ea_guid=0,
          ElementID,
          NOTES,
          Property,
          PropertyID,
          VALUE
    }

    /// <summary>
    /// Package_ID is 13 and Parent_ID 15, with PackageFlags between them at 14; the underscore in
    /// Package_ID sorts ahead of the letter F.
    /// </summary>
    public enum t_packageColumnType
    {
          BatchLoad=0,
          BatchSave,
          CodePath,
          CreatedDate,
          ea_guid,
          IsControlled,
          LastLoadDate,
          LastSaveDate,
          LogXML,
          ModifiedDate,
          Name,
          Namespace,
          Notes,
          Package_ID,
          PackageFlags,
          Parent_ID,
          PkgOwner,
          Protected,
          TPos,
          UMLVersion,
          UseDTD,
          Version,
          XMLPath
    }

    public enum t_paletteColumnType
    {
          Name=0,
          PaletteID,
          Type
    }

    public enum t_paletteitemColumnType
    {
          ItemID=0,
          PaletteID
    }

    public enum t_phaseColumnType
    {
          EndDate=0,
          PhaseContent,
          PhaseID,
          PhaseName,
          PhaseNotes,
          PhaseStyle,
          StartDate
    }

    public enum t_primitivesColumnType
    {
          Datatype=0,
          Description
    }

    public enum t_problemtypesColumnType
    {
          Description=0,
          Notes,
          NumericWeight,
          ProblemType
    }

    public enum t_projectrolesColumnType
    {
          Description=0,
          Notes,
          Role
    }

    public enum t_propertytypesColumnType
    {
          Description=0,
          Notes,
          Property
    }

    public enum t_requiretypesColumnType
    {
          Description=0,
          Notes,
          NumericWeight,
          Requirement
    }

    public enum t_resourcesColumnType
    {
          Email=0,
          Fax,
          Mobile,
          Name,
          Notes,
          Organisation,
          Phone1,
          Phone2,
          Roles
    }

    public enum t_risktypesColumnType
    {
          Description=0,
          Notes,
          NumericWeight,
          Risk
    }

    public enum t_roleconstraintColumnType
    {
          ConnectorEnd=0,
          ConnectorID,
          Constraint,
          ConstraintType,
          Notes
    }

    public enum t_rtfColumnType
    {
          Template=0,
          Type
    }

    public enum t_rtfreportColumnType
    {
          Associations=0,
          Attributes,
          ChildDiagrams,
          Constraints,
          Details,
          Filename,
          Heading,
          ImageType,
          Intro,
          Methods,
          Paging,
          PDATA1,
          PDATA2,
          PDATA3,
          PDATA4,
          ProcessChildren,
          Requirements,
          Resources,
          RootPackage,
          Scenarios,
          ShowAlias,
          ShowDiagrams,
          ShowTag,
          Tagged,
          TemplateID
    }

    /// <summary>
    /// RuleID is 4, with ErrorMsg, Flags, Notes and RuleActive before it.
    /// </summary>
    public enum t_rulesColumnType
    {
          ErrorMsg=0,
          Flags,
          Notes,
          RuleActive,
          RuleID,
          RuleName,
          RuleOCL,
          RuleType,
          RuleXML
    }

    public enum t_scenariotypesColumnType
    {
          Description=0,
          Notes,
          NumericWeight,
          ScenarioType
    }

    public enum t_scriptColumnType
    {
          Notes=0,
          Script,
          ScriptAuthor,
          ScriptCategory,
          ScriptID,
          ScriptName
    }

    public enum t_secgroupColumnType
    {
          Description=0,
          GroupID,
          GroupName
    }

    public enum t_secgrouppermissionColumnType
    {
          GroupID=0,
          PermissionID
    }

    /// <summary>
    /// EntityID is 0, EntityType 1 and UserID 5.
    /// </summary>
    public enum t_seclocksColumnType
    {
          EntityID=0,
          EntityType,
          GroupID,
          LockType,
          Timestamp,
          UserID
    }

    public enum t_secpermissionColumnType
    {
          PermissionID=0,
          PermissionName
    }

    /// <summary>
    /// Same two members in the same order as usys_systemColumnType: Property 0 and Value 1.
    /// </summary>
    public enum t_secpoliciesColumnType
    {
          Property=0,
          Value
    }

    public enum t_secuserColumnType
    {
          Department=0,
          FirstName,
          Password,
          Surname,
          UserID,
          UserLogin
    }

    public enum t_secusergroupColumnType
    {
          GroupID=0,
          UserID
    }

    public enum t_secuserpermissionColumnType
    {
          PermissionID=0,
          UserID
    }

    /// <summary>
    /// ElementID is 2 and SnapshotID 7, after the two BinContent members at 0 and 1.
    /// </summary>
    public enum t_snapshotColumnType
    {
          BinContent1=0,
          BinContent2,
          ElementID,
          ElementType,
          Notes,
          Position,
          SeriesID,
          SnapshotID,
          SnapshotName,
          StrContent,
          Style
    }

    public enum t_statustypesColumnType
    {
          Description=0,
          Status
    }

    public enum t_stereotypesColumnType
    {
          AppliesTo=0,
          Description,
          ea_guid,
          Metafile,
          MFEnabled,
          MFPath,
          Stereotype,
          Style,
          VisualType
    }

    /// <summary>
    /// ElementID is 1, PropertyID 3 and TagValue 4.
    /// </summary>
    public enum t_taggedvalueColumnType
    {
          BaseClass=0,
          ElementID,
          Notes,
          PropertyID,
          TagValue
    }

    /// <summary>
    /// TaskID is 12 of 0 to 14; NOTES is upper case here and sits at 5.
    /// </summary>
    public enum t_tasksColumnType
    {
          ActualTime=0,
          AssignedTo,
          EndDate,
          History,
          Name,
          NOTES,
          Owner,
          Percent,
          Phase,
          Priority,
          StartDate,
          Status,
          TaskID,
          TaskType,
          TotalTime
    }

    public enum t_tcfColumnType
    {
          Description=0,
          Notes,
          TCFID,
          Value,
          Weight
    }

    public enum t_templateColumnType
    {
          Notes=0,
          Style,
          Template,
          TemplateID,
          TemplateName,
          TemplateType
    }

    public enum t_testclassColumnType
    {
          Description=0,
          TestClass
    }

    public enum t_testplansColumnType
    {
          Author=0,
          Category,
          Name,
          Notes,
          PlanID,
          TestPlan
    }

    public enum t_testtypesColumnType
    {
          Description=0,
          Notes,
          NumericWeight,
          TestType
    }

    /// <summary>
    /// TRX is 4 and TRX_ID 5, since TRX is a prefix of TRX_ID.
    /// </summary>
    public enum t_trxtypesColumnType
    {
          Description=0,
          Notes,
          NumericWeight,
          Style,
          TRX,
          TRX_ID
    }

    public enum t_umlpatternColumnType
    {
          Notes=0,
          PatternCategory,
          PatternID,
          PatternName,
          PatternXML,
          Style,
          Version
    }

    /// <summary>
    /// ElementID is 1 and VersionID 9, the last member.
    /// </summary>
    public enum t_versionColumnType
    {
          Branch=0,
          ElementID,
          ElementType,
          ElementXML,
          ExternalFile,
          Flags,
          Notes,
          Owner,
          VersionDate,
          VersionID
    }

    /// <summary>
    /// Has no ToolID, unlike t_xrefsystemColumnType and t_xrefuserColumnType, where ToolID at 10
    /// pushes Type, Visibility and XrefID one place higher: XrefID is 12 here and 13 there.
    /// </summary>
    public enum t_xrefColumnType
    {
          Behavior=0,
          Client,
          Constraint,
          Description,
          Link,
          Name,
          Namespace,
          Partition,
          Requirement,
          Supplier,
          Type,
          Visibility,
          XrefID
    }

    /// <summary>
    /// Identical member list to t_xrefuserColumnType, so values line up name for name between the
    /// two.
    /// </summary>
    public enum t_xrefsystemColumnType
    {
          Behavior=0,
          Client,
          Constraint,
          Description,
          Link,
          Name,
          Namespace,
          Partition,
          Requirement,
          Supplier,
          ToolID,
          Type,
          Visibility,
          XrefID
    }

    public enum t_xrefuserColumnType
    {
          Behavior=0,
          Client,
          Constraint,
          Description,
          Link,
          Name,
          Namespace,
          Partition,
          Requirement,
          Supplier,
          ToolID,
          Type,
          Visibility,
          XrefID
    }

    public enum usys_systemColumnType
    {
          Property=0,
          Value
    }

    /// <summary>
    /// FixCode is 0 and NewName 1 here and in usysqueriesColumnType; the third member differs,
    /// RelOrder here and QueryName there, both at 2.
    /// </summary>
    public enum usysoldtablesColumnType
    {
          FixCode=0,
          NewName,
          RelOrder,
          TableName
    }

    public enum usysqueriesColumnType
    {
          FixCode=0,
          NewName,
          QueryName
    }

}
