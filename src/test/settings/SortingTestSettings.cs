using sytazo.common;

namespace sytazo.test.settings
{
    /// <summary>
    /// "sort by" settings of an internal test step (defaults = SytazoParameters_SortBy defaults)
    /// </summary>
    internal class SortingTestSettings : ISettings
    {
        /// <summary>
        /// SortIntInStringValues is the only flag that defaults to true. All others start false.
        /// </summary>
        public bool SortIntInStringValues { get; set; } = true;
        public bool IsSortNumberingSeq { get; set; }
        public bool IncludePackageTree { get; set; }
        public bool CustomTVSelected { get; set; }
        public bool IsSortingCaseSensitive { get; set; }
        public bool SortSubElements { get; set; }
        public bool IsIgnoreExternalEtsDiagSorting { get; set; }
        /// <summary>
        /// Empty until a custom tagged value name is set.
        /// </summary>
        public string CustomTVName { get; set; } = "";
        public DiagramSortingOptions DiagramSortingOption { get; set; } = DiagramSortingOptions.ModifiedDate_Asc;

        public string Render()
        {
            // One "Name=value" pair per property, joined by "; ". The sorting option renders as
            // its enum member name, e.g. "ModifiedDate_Asc".
            return "SortIntInStringValues=" + SortIntInStringValues + "; IsSortNumberingSeq=" + IsSortNumberingSeq
                + "; IncludePackageTree=" + IncludePackageTree + "; CustomTVSelected=" + CustomTVSelected
                + "; IsSortingCaseSensitive=" + IsSortingCaseSensitive + "; SortSubElements=" + SortSubElements
                + "; IsIgnoreExternalEtsDiagSorting=" + IsIgnoreExternalEtsDiagSorting + "; CustomTVName=" + CustomTVName
                + "; DiagramSortingOption=" + DiagramSortingOption;
        }
    }
}
