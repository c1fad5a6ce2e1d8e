namespace sytazo.test.settings
{
    /// <summary>
    /// "breadcrumb" settings of an internal test step (defaults = SytazoParameters_BreadCrumb defaults)
    /// </summary>
    internal class BreadcrumbTestSettings : ISettings
    {
        /// <summary>
        /// Every option is enabled by default.
        /// </summary>
        public bool IsCompositeElementsEnabled { get; set; } = true;
        public bool IsHyperlinksEnabled { get; set; } = true;
        public bool IsNavCellsEnabled { get; set; } = true;
        public bool IsPackagesEnabled { get; set; } = true;

        public string Render()
        {
            // Output looks like "IsCompositeElementsEnabled=True; IsHyperlinksEnabled=True; ...".
            // Booleans render as True or False.
            return "IsCompositeElementsEnabled=" + IsCompositeElementsEnabled + "; IsHyperlinksEnabled=" + IsHyperlinksEnabled
                + "; IsNavCellsEnabled=" + IsNavCellsEnabled + "; IsPackagesEnabled=" + IsPackagesEnabled;
        }
    }
}
