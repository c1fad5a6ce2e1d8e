/*
 * Holds four breadcrumb switches, composite elements, packages, hyperlinks and navigation cells,
 * which all start true. Each is read and written through a plain property with no checks, and the
 * empty finalizer does no work.
 */
namespace sytazo.app
{
    public class SytazoParameters_BreadCrumb
    {
        private bool _isCompositeElementsEnabled;
        private bool _isPackagesEnabled;
        private bool _isHyperlinksEnabled;
        private bool _isNavCellsEnabled;

        public SytazoParameters_BreadCrumb()
        {
            _isCompositeElementsEnabled = true;
            _isPackagesEnabled = true;
            _isHyperlinksEnabled = true;
            _isNavCellsEnabled = true;
        }

        /// <summary>
        /// Has nothing to release, since the object holds only booleans.
        /// </summary>
        ~SytazoParameters_BreadCrumb()
        {
        }

        public bool IsCompositeElementsEnabled
        {
            get { return (this._isCompositeElementsEnabled); }
            set { this._isCompositeElementsEnabled = value; }
        }

        public bool IsPackagesEnabled
        {
            get { return (this._isPackagesEnabled); }
            set { this._isPackagesEnabled = value; }
        }

        public bool IsHyperlinksEnabled
        {
            get { return (this._isHyperlinksEnabled); }
            set { this._isHyperlinksEnabled = value; }
        }

        public bool IsNavCellsEnabled
        {
            get { return (this._isNavCellsEnabled); }
            set { this._isNavCellsEnabled = value; }
        }
    }
}
