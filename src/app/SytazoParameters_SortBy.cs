/*
 * Holds the sorting options: numbering sequence, integers inside string values, ignoring external
 * elements, case sensitivity, a custom tagged value name with its flag, package tree inclusion,
 * sub-element sorting and the diagram sort order. Only sorting of integers inside strings starts
 * on; every other flag starts off, and the order defaults to modified date ascending. The
 * properties are plain with no checks.
 */
using sytazo.common;

namespace sytazo.app
{
    public class SytazoParameters_SortBy
    {
        bool _isSortNumberingSeq;
        bool _isSortIntInStringValues;
        bool _isIgnoreExternalEts;
        bool _isSortingCaseSensitive;
        /// <summary>
        /// The flag and the name are stored separately, and nothing here keeps them consistent. The
        /// name can be set while the flag is false, or the reverse.
        /// </summary>
        bool _isCustomTVName;
        string _sCustomTVName;
        /// <summary>
        /// Neither the SytazoParameters long constructor nor Render touches this field, or the
        /// custom name pair above.
        /// </summary>
        bool _includePackageTree;
        bool _sortSubElements;
        DiagramSortingOptions _diagramSortingOption;

        public SytazoParameters_SortBy()
        {
            _isSortNumberingSeq = false;
            // The only option that starts true, so a default instance already sorts integers
            // inside strings.
            _isSortIntInStringValues = true;
            _isSortingCaseSensitive = false;
            _isIgnoreExternalEts = false;
            _isCustomTVName = false;
            _sCustomTVName = "";
            _includePackageTree = false;
            _sortSubElements = false;
            _diagramSortingOption = DiagramSortingOptions.ModifiedDate_Asc;
        }

        ~SytazoParameters_SortBy()
        {
        }

        public bool IsSortNumberingSeq
        {
            get { return (this._isSortNumberingSeq); }
            set { this._isSortNumberingSeq = value; }
        }

        public bool IsSortIntInStringValues
        {
            get { return (this._isSortIntInStringValues); }
            set { this._isSortIntInStringValues = value; }
        }

        public bool IsIgnoreExternalEts
        {
            get { return (this._isIgnoreExternalEts); }
            set { this._isIgnoreExternalEts = value; }
        }

        public bool IsSortingCaseSensitive
        {
            get { return (this._isSortingCaseSensitive); }
            set { this._isSortingCaseSensitive = value; }
        }

        public bool IsCustomTVName
        {
            get { return (this._isCustomTVName); }
            set { this._isCustomTVName = value; }
        }

        public string CustomTVName
        {
            get { return (this._sCustomTVName); }
            set { this._sCustomTVName = value; }
        }

        public bool IncludePackageTree
        {
            get { return (this._includePackageTree); }
            set { this._includePackageTree = value; }
        }

        public bool SortSubElements
        {
            get { return (this._sortSubElements); }
            set { this._sortSubElements = value; }
        }

        public DiagramSortingOptions DiagramSortingOption
        {
            get { return (this._diagramSortingOption); }
            set { this._diagramSortingOption = value; }
        }
    }
}
