/*
 * Gathers the add-in's settings into one object: three option groups for sorting, alias generation
 * and breadcrumbs, plus a tagged value label. The default constructor leaves each group at its own
 * defaults. The long constructor copies a flat argument list into the matching groups. Render
 * flattens most of the values into one log string. The properties hand out the live group objects,
 * so changes made through them affect this instance, and the setters replace a whole group.
 */
using sytazo.common;

namespace sytazo.app
{
    public class SytazoParameters
    {
        /// <summary>
        /// Set only by the constructors and read only by Render; no property in this class exposes
        /// it.
        /// </summary>
        string _TVLabel;
        /// <summary>
        /// Each group is created here so that it is never null unless a setter assigns null; Render
        /// would then throw a NullReferenceException.
        /// </summary>
        SytazoParameters_SortBy _sortbyparams = new SytazoParameters_SortBy();
        SytazoParameters_GenAlias _genaliasparams = new SytazoParameters_GenAlias();
        SytazoParameters_BreadCrumb _bcrumbparams = new SytazoParameters_BreadCrumb();

        /// <summary>
        /// Only the label is set here. Every group keeps the values from its own constructor.
        /// </summary>
        public SytazoParameters()
        {
            _TVLabel = "";
            return;
        }

        /// <summary>
        /// Group fields that are not among these arguments keep their group defaults, for example
        /// IncrementStartingNumber, IncludePackageTree and IsCustomTVName.
        /// </summary>
        public SytazoParameters(bool IsTextPrefixSelected, string PrefixText, bool IsElementTypePrefixSelected,
                          bool IsElementTypeAndTextPrefixSelected, bool IsTextSuffixSelected, string SuffixText, bool IsElementTypeSuffixSelected,
                          bool IsElementTypeAndTextSuffixSelected, bool AutoLeadingZerosEnabled, int LeadingZeros, int StartingNumber,
                          string TVLabel, string SelectedObjectType,
                          bool IsSortIntInStringValues, bool IsIgnoreExternalEtsDiagSorting, DiagramGenAliasFilteringOptions ElementsOption,
                          bool IsSortingCaseSensitive, string CustomSortingTVName, DiagramSortingOptions DiagramSortingOption,
                          bool IsSortNumberingSeq, bool IsCompositeElementsEnabled, bool IsPackagesEnabled, bool IsHyperlinksEnabled,
                          bool IsNavCellsEnabled,
                          bool SortSubElements)
        {

            _TVLabel = TVLabel;
            _sortbyparams.IsSortIntInStringValues = IsSortIntInStringValues;
            _sortbyparams.IsIgnoreExternalEts = IsIgnoreExternalEtsDiagSorting;
            _sortbyparams.IsSortingCaseSensitive = IsSortingCaseSensitive;
            _sortbyparams.DiagramSortingOption = DiagramSortingOption;
            _sortbyparams.IsSortNumberingSeq = IsSortNumberingSeq;
            _sortbyparams.SortSubElements = SortSubElements;

            _genaliasparams.IsTextPrefixSelected = IsTextPrefixSelected;
            _genaliasparams.PrefixText = PrefixText;
            _genaliasparams.IsElementTypePrefixSelected = IsElementTypePrefixSelected;
            _genaliasparams.IsElementTypeAndTextPrefixSelected = IsElementTypeAndTextPrefixSelected;
            _genaliasparams.IsTextSuffixSelected = IsTextSuffixSelected;
            _genaliasparams.SuffixText = SuffixText;
            _genaliasparams.IsElementTypeSuffixSelected = IsElementTypeSuffixSelected;
            _genaliasparams.IsElementTypeAndTextSuffixSelected = IsElementTypeAndTextSuffixSelected;
            _genaliasparams.AutoLeadingZerosEnabled = AutoLeadingZerosEnabled;
            _genaliasparams.LeadingZeros = LeadingZeros;
            _genaliasparams.StartingNumber = StartingNumber;
            _genaliasparams.SelectedObjectType = SelectedObjectType;
            _genaliasparams.ElementsOption = ElementsOption;

            _bcrumbparams.IsCompositeElementsEnabled = IsCompositeElementsEnabled;
            _bcrumbparams.IsPackagesEnabled = IsPackagesEnabled;
            _bcrumbparams.IsHyperlinksEnabled = IsHyperlinksEnabled;
            _bcrumbparams.IsNavCellsEnabled = IsNavCellsEnabled;
        }


        /// <summary>
        /// The output is one line, and the section headers are joined with no separator before
        /// them. An example fragment is "SortSubElements: False-- Generate Alias settings --
        /// IsTextPrefixSelected: True". Booleans render as True or False, a null PrefixText or
        /// SuffixText appears as nothing, and enums render by name.
        /// </summary>
        public string Render()
        {
            return ("" +
                    "-- Sort By settings --" +
                    "TVLabel: " + _TVLabel +
                    ", IsSortIntInStringValues: " + _sortbyparams.IsSortIntInStringValues.ToString() +
                    ", IsIgnoreExternalEts (sort by): " + _sortbyparams.IsIgnoreExternalEts.ToString() +
                    ", IsSortingCaseSensitive: " + _sortbyparams.IsSortingCaseSensitive.ToString() +
                    ", DiagramSortingOption: " + _sortbyparams.DiagramSortingOption.ToString() +
                    ", IsSortNumberingSeq: " + _sortbyparams.IsSortNumberingSeq.ToString() +
                    ", SortSubElements: " + _sortbyparams.SortSubElements.ToString() +
                    "-- Generate Alias settings --" +
                    " IsTextPrefixSelected: " + _genaliasparams.IsTextPrefixSelected.ToString() +
                    ", PrefixText: " + _genaliasparams.PrefixText +
                    ", IsElementTypePrefixSelected: " + _genaliasparams.IsElementTypePrefixSelected.ToString() +
                    ", IsElementTypeAndTextPrefixSelected: " + _genaliasparams.IsElementTypeAndTextPrefixSelected.ToString() +
                    ", IsTextSuffixSelected: " + _genaliasparams.IsTextSuffixSelected.ToString() +
                    ", SuffixText: " + _genaliasparams.SuffixText +
                    ", IsElementTypeSuffixSelected: " + _genaliasparams.IsElementTypeSuffixSelected.ToString() +
                    ", IsElementTypeAndTextSuffixSelected: " + _genaliasparams.IsElementTypeAndTextSuffixSelected.ToString() +
                    ", AutoLeadingZerosEnabled: " + _genaliasparams.AutoLeadingZerosEnabled.ToString() +
                    ", LeadingZeros: " + _genaliasparams.LeadingZeros.ToString() +
                    ", StartingNumber: " + _genaliasparams.StartingNumber.ToString() +
                    ", SelectedObjectType: " + _genaliasparams.SelectedObjectType +
                    ", ElementsOption: " + _genaliasparams.ElementsOption.ToString() +
                    "-- Breadcrumb settings --" +
                    " Composite Elements Enabled: " + _bcrumbparams.IsCompositeElementsEnabled.ToString() +
                    " Package Elements Enabled: " + _bcrumbparams.IsPackagesEnabled.ToString() +
                    " Hyperlinks Enabled: " + _bcrumbparams.IsHyperlinksEnabled.ToString() +
                    " Navigation Cells Enabled: " + _bcrumbparams.IsNavCellsEnabled.ToString() +
                    ""
                   );
        }//render



        /// <summary>
        /// Returns the stored object itself, so setting properties on it changes what Render
        /// prints.
        /// </summary>
        public SytazoParameters_SortBy SortByParams
        {
            get { return (this._sortbyparams); }
            set { this._sortbyparams = value; }
        }

        public SytazoParameters_GenAlias GenAliasParams
        {
            get { return (this._genaliasparams); }
            set { this._genaliasparams = value; }
        }

        public SytazoParameters_BreadCrumb BCrumbParams
        {
            get { return (this._bcrumbparams); }
            set { this._bcrumbparams = value; }
        }

    }//class
}//namespace
