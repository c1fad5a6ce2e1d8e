using sytazo.common;

namespace sytazo.test.settings
{
    /// <summary>
    /// "generate alias" settings of an internal test step (defaults = SytazoParameters_GenAlias defaults)
    /// </summary>
    internal class GenerateAliasTestSettings : ISettings
    {
        /// <summary>
        /// Numbering starts at 1 with no leading zeros.
        /// </summary>
        public int LeadingZeros { get; set; } = 0;
        public int StartingNumber { get; set; } = 1;
        public string SelectedObjectType { get; set; } = "";
        public string RadioPrefixText { get; set; } = "";
        public string RadioSuffixText { get; set; } = "";
        /// <summary>
        /// All selection flags default to false.
        /// </summary>
        public bool SelectedAutoLeadingZeros { get; set; }
        public bool SelectedRadioPrefixText { get; set; }
        public bool SelectedRadioPrefixTypeText { get; set; }
        public bool SelectedRadioPrefixElementType { get; set; }
        public bool SelectedIncrementStartingNumber { get; set; }
        public bool SelectedRadioSuffixText { get; set; }
        public bool SelectedRadioSuffixTypeText { get; set; }
        public bool SelectedRadioSuffixElementType { get; set; }
        /// <summary>
        /// Defaults to ABORT.
        /// </summary>
        public DiagramGenAliasFilteringOptions DiagramGenAliasFilteringOptions { get; set; } = DiagramGenAliasFilteringOptions.ABORT;

        public string Render()
        {
            // One "Name=value" pair per property, joined by "; ". Empty strings leave nothing
            // after the '=', as in "RadioPrefixText=; ". The enum renders as its member name.
            return "LeadingZeros=" + LeadingZeros + "; StartingNumber=" + StartingNumber + "; SelectedObjectType=" + SelectedObjectType
                + "; RadioPrefixText=" + RadioPrefixText + "; RadioSuffixText=" + RadioSuffixText
                + "; SelectedAutoLeadingZeros=" + SelectedAutoLeadingZeros + "; SelectedRadioPrefixText=" + SelectedRadioPrefixText
                + "; SelectedRadioPrefixTypeText=" + SelectedRadioPrefixTypeText + "; SelectedRadioPrefixElementType=" + SelectedRadioPrefixElementType
                + "; SelectedIncrementStartingNumber=" + SelectedIncrementStartingNumber + "; SelectedRadioSuffixText=" + SelectedRadioSuffixText
                + "; SelectedRadioSuffixTypeText=" + SelectedRadioSuffixTypeText + "; SelectedRadioSuffixElementType=" + SelectedRadioSuffixElementType
                + "; DiagramGenAliasFilteringOptions=" + DiagramGenAliasFilteringOptions;
        }
    }
}
