/*
 * Holds only enumerations shared across the common namespace: kinds of method parameters, menu
 * locations, feature-menu commands, sorting criteria, logger targets, lock kinds, object kinds and
 * row kinds. C# numbers each member from 0 upward by position unless a value is set, so inserting
 * or reordering members renumbers every later member of that enum and changes any stored or cast
 * integer.
 */
using global::System;
namespace sytazo.common
{
    /// <summary>
    /// Method parameter types
    /// </summary>
    public enum MethodParameterType
    {
        STRING = 0,
        INT,
        ELEMENT,
        PACKAGE,
        DIAGRAM,
        REPOSITORY,
        FEATURESMENU
    }

    /// <summary>
    /// Menu types
    /// </summary>
    public enum MenuLocationTypes
    {
        Diagram = 0,
        TreeView,
        MainMenu
    };


    /// <summary>
    /// Registry Types
    /// </summary>
    public enum RegType
    {
        REG_SZ = 0
    }

    public enum SytaZoFeaturesMenu
    {
        SORT_ALIAS = 0,
        /// <summary>
        /// SORT_DEFAULT shares 0 with SORT_ALIAS, and SORT_TGV takes the next value after it, 1, so
        /// SORT_NAME is 3 and COMPARE_DIAGRAMS 23. With two names on 0, Enum.ToString or
        /// Enum.GetName for 0 may return either name.
        /// </summary>
        SORT_DEFAULT = SORT_ALIAS,
        SORT_TGV,
        SORT_STEREOTYPE,
        SORT_NAME,
        CLEAR_SORTING_ORDER,
        SORT_DIAGRAM_ORDER,
        SORT_DIAGRAM_ORDER_1,
        GENERATE_ALIAS_DIAGRAM_ORDER,
        GENERATE_ALIAS_DIAGRAM_ORDER_1,
        CLEAR_ALIAS,
        BREADCRUMB,
        SORT_DIAGRAMS,
        SORT_BY,
        SORT_DIAGRAM_BY_ORDER,
        GENERATE_ALIAS_BY_DIAGRAM_ORDER,
        SORT_OBJECTID,
        FIND_IN_DIAG,
        SYSML_IBD_SYNC,
        SYSML_IBD_SYNC_CLEAR,
        SYSML_IBD_UPDATE_PARTS,
        ADD_IMG_ASSET,
        UPDATE_NOTES_MENU,
        VISIBLE_RELATIONS,
        COMPARE_DIAGRAMS
    }

    /// <summary>
    /// Numbered on its own, not from SytaZoFeaturesMenu: SORT_NAME is 4 here but 3 there, and 4
    /// there is CLEAR_SORTING_ORDER, which is 9 here, so casting a value between the two enums does
    /// not keep its name.
    /// </summary>
    public enum SortingCriteriaType
    {
        SORT_ALIAS,
        SORT_TV,
        SORT_STEREOTYPE,
        SORT_DIAGRAM,
        SORT_NAME,
        GEN_ALIAS_DIAGRAM,
        SORT_DIAGRAM_ORDER,
        SORT_DIAGRAM_ORDER_1,
        SORT_OBJECTID,
        CLEAR_SORTING_ORDER
    }

    /// <summary>
    /// Log Types
    /// </summary>
    public enum LoggerType
    {
        /// <summary>
        /// NONE is 0, so it is the value of an unset LoggerType field.
        /// </summary>
        NONE = 0,
        Tab,
        File
    }

    /// <summary>
    /// TestEA Types
    /// </summary>
    public enum TestEATypes
    {
        ELEMENT = 0,
        PACKAGE,
        DIAGRAM
    }

    /// <summary>
    /// No member is set to 0 explicitly, so VC_Package is 0 and is what default(LockedTypes)
    /// yields, while NoLock is 4.
    /// </summary>
    public enum LockedTypes
    {
        VC_Package,
        Security_Package,
        Security_Element,
        Security_Diagram,
        NoLock
    }

    public enum EA_ObjectType
    {
        Action = 0,
        ActionPin = 1,
        Activity = 2,
        ActivityParameter = 3,
        ActivityPartition = 4,
        ActivityRegion = 5,
        Actor = 6,
        Artifact = 7,
        Association = 8,
        Boundary = 9,
        CentralBufferNode = 10,
        Change = 11,
        Class = 12,
        Collaboration = 13,
        CollaborationOccurrence = 14,
        Comment = 15,
        Component = 16,
        ConditionalNode = 17,
        Constraint = 18,
        DataStore = 19,
        DataType = 20,
        Decision = 21,
        DeploymentSpecification = 22,
        Device = 23,
        DiagramFrame = 24,
        Entity = 25,
        EntryPoint = 26,
        Enumeration = 27,
        Event = 28,
        ExceptionHandler = 29,
        ExecutionEnvironment = 30,
        ExitPoint = 31,
        ExpansionNode = 32,
        ExpansionRegion = 33,
        Feature = 34,
        GUIElement = 35,
        InformationItem = 36,
        Interaction = 37,
        InteractionFragment = 38,
        InteractionOccurrence = 39,
        InteractionState = 40,
        Interface = 41,
        InterruptibleActivityRegion = 42,
        Issue = 43,
        Label = 44,
        LoopNode = 45,
        MergeNode = 46,
        MessageEndpoint = 47,
        Node = 48,
        Note = 49,
        Object = 50,
        ObjectNode = 51,
        Package = 52,
        Parameter = 53,
        Part = 54,
        Port = 55,
        PrimitiveType = 56,
        ProtocolStateMachine = 57,
        ProvidedInterface = 58,
        Region = 59,
        Report = 60,
        RequiredInterface = 61,
        Requirement = 62,
        Risk = 63,
        Screen = 64,
        Sequence = 65,
        Signal = 66,
        State = 67,
        StateMachine = 68,
        StateNode = 69,
        Synchronization = 70,
        Task = 71,
        Text = 72,
        TimeLine = 73,
        Trigger = 74,
        /// <summary>
        /// From here the values are implicit and continue after Trigger = 74: UMLDiagram is 75,
        /// UseCase 76 and User 77.
        /// </summary>
        UMLDiagram,
        UseCase,
        User
    };

    /// <summary>
    /// EA Object Types not visible
    /// </summary>
    public enum EA_ObjectType_BrowserNotVisible
    {
        /// <summary>
        /// Numbered from 0 independently of EA_ObjectType, where Boundary is 9 and Text 72, so the
        /// two enums share names but not values.
        /// </summary>
        Boundary = 0,
        Comment,
        Constraint,
        Note,
        Synchronization,
        Text
    };

    /// <summary>
    /// Row element types
    /// </summary>
    public enum RowType
    {
        Link = 0,
        Classifier,
        Instance_Of,
        Image_Asset,
        Image_Asset_Classifier,
        Flow,
        Connector
    }
}
