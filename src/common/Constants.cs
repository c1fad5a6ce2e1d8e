using System;
using System.Linq;

namespace sytazo.common
{
    public static class Constants
    {
        public const String VERSION = "2.0.1";
        public const String BUILD = "2501-1";
        public const String COPYRIGHT = "Copyright © Alex Morgan. All rights reserved.";
        public const String AUTHOR = "Alex Morgan";

        public const String SORT_TAGGED_VALUE_NAME = "BrowserOrder";

    }

    /// <summary>
    /// An enum type defining the different possible colour references to be used by a diagram SortingCriteria property
    /// </summary>
    public enum ColourRefType
    {
        /// <summary>
        /// Values pack as 0x00BBGGRR, blue high and red low: 0x71B33C gives R=0x3C (60), G=0xB3
        /// (179), B=0x71 (113). So RED sets only the low byte and YELLOW sets red and green.
        /// </summary>
        GREEN = 0x0071B33C,    //MediumSeaGreen = (60, 179, 113)
        RED = 0x000000FF,      //FF0000;
        BLACK = -1,
        BLUE = 0x00FF0000,
        YELLOW = 0x0000FFFF,
    };

    /// <summary>
    /// An enum type defining the different possible options to be used by a diagram generation of element aliasing according to the diagram element ordering
    /// </summary>
    public enum DiagramSortingOptions
    {
        ModifiedDate_Asc,
        ModifiedDate_Desc,
        CreatedDate_Asc,
        CreatedDate_Desc,
    };

    /// <summary>
    /// An enum type defining the different lock types
    /// </summary>
    public enum EALockTypes
    {
        /// <summary>
        /// Values are set explicitly, so reordering these members does not change them.
        /// </summary>
        VersionControl = 0,
        Security = 1,
    }

    /// <summary>
    /// An enum type defining the different definitions of what to do in case of filtering against specified values from settings
    /// </summary>
    public enum DiagramGenAliasFilteringOptions
    {
        ABORT,
        IGNORE,
        INCLUDE
    };

    /// <summary>
    /// An enum type defining the different EA type of objects for tests
    /// </summary>
    public enum EATestsType
    {
        PackageSorting,
        ElementSorting,
        DiagramSorting,
        GenerateAlias,
        ClearAlias,
        Breadcrumb
    };

    /// <summary>
    /// An enum type defining the different EA type of objects
    /// </summary>
    public enum EAType
    {
        Package, Element, Diagram
    };

    /// <summary>
    /// An enum type defining the different EA database types
    /// </summary>
    public enum DBType
    {
        /// <summary>
        /// MYSQL through ASA take 0 to 5 from declaration order; inserting a member here shifts
        /// them.
        /// </summary>
        MYSQL,
        SQLSVR,
        ADOJET,
        ORACLE,
        POSTGRES,
        ASA,
        /// <summary>
        /// OPENEDGE is pinned to 7, leaving 6 unused; ACCESS2007, FIREBIRD and SQLLITE follow as 8,
        /// 9 and 10.
        /// </summary>
        OPENEDGE = 7,
        ACCESS2007,
        FIREBIRD,
        SQLLITE
    }

    /// <summary>
    /// An enum type defining in integer the different Element field types with the Element browser visibility
    /// </summary>
    public enum EA_ObjectFields
    {
        Name,
        Alias,
        Stereotype,
        Abstract,
        Classifier,
        TPos,
        PDATA1,
    }
}
