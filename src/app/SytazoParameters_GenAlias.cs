/*
 * Holds the options for generating aliases: the prefix and suffix choices with their texts,
 * leading-zero padding, a starting number, a target object type and a filtering option. Every
 * field has a plain get/set property with no validation. Nothing here stops several prefix or
 * suffix choices from being true at once, or a negative LeadingZeros or StartingNumber. The
 * constructor turns every choice off, empties the texts, starts numbering at 1 and picks the ABORT
 * filtering option.
 */
using sytazo.common;

namespace sytazo.app
{
    public class SytazoParameters_GenAlias
    {
        string _selectedObjectType;
        bool _isTextPrefixSelected;
        string _prefixText;
        bool _isElementTypePrefixSelected;
        bool _isElementTypeAndTextPrefixSelected;
        bool _isTextSuffixSelected;
        string _suffixText;
        bool _isElementTypeSuffixSelected;
        bool _isElementTypeAndTextSuffixSelected;
        bool _autoLeadingZerosEnabled;
        /// <summary>
        /// Any int is accepted; no range is enforced here.
        /// </summary>
        int _leadingZeros;
        int _startingNumber;
        /// <summary>
        /// The SytazoParameters long constructor never sets this and Render does not print it. It
        /// changes only through its property.
        /// </summary>
        bool _incrementStartingNumber;
        DiagramGenAliasFilteringOptions _elementsOption;

        /// <summary>
        /// The defaults leave every prefix and suffix choice off, so an untouched instance selects
        /// no prefix or suffix.
        /// </summary>
        public SytazoParameters_GenAlias()
        {
            _isTextPrefixSelected = false;
            _prefixText = "";
            _isElementTypePrefixSelected = false;
            _isElementTypeAndTextPrefixSelected = false;
            _isTextSuffixSelected = false;
            _suffixText = "";
            _isElementTypeSuffixSelected = false;
            _isElementTypeAndTextSuffixSelected = false;
            _autoLeadingZerosEnabled = false;
            _leadingZeros = 0;
            // Numbering starts at 1, not 0, unless the caller changes it.
            _startingNumber = 1;
            _incrementStartingNumber = false;
            _selectedObjectType = "";
            _isElementTypeAndTextSuffixSelected = false;
            _elementsOption = DiagramGenAliasFilteringOptions.ABORT;
        }

        /// <summary>
        /// The finalizer is empty and releases nothing.
        /// </summary>
        ~SytazoParameters_GenAlias()
        {
        }


        public bool IsTextPrefixSelected
        {
            get { return (this._isTextPrefixSelected); }
            set { this._isTextPrefixSelected = value; }
        }

        public string PrefixText
        {
            get { return (this._prefixText); }
            set { this._prefixText = value; }
        }


        public bool IsElementTypePrefixSelected
        {
            get { return (this._isElementTypePrefixSelected); }
            set { this._isElementTypePrefixSelected = value; }
        }

        public bool IsElementTypeAndTextPrefixSelected
        {
            get { return (this._isElementTypeAndTextPrefixSelected); }
            set { this._isElementTypeAndTextPrefixSelected = value; }
        }

        public bool IsTextSuffixSelected
        {
            get { return (this._isTextSuffixSelected); }
            set { this._isTextSuffixSelected = value; }
        }

        public string SuffixText
        {
            get { return (this._suffixText); }
            set { this._suffixText = value; }
        }

        public bool IsElementTypeSuffixSelected
        {
            get { return (this._isElementTypeSuffixSelected); }
            set { this._isElementTypeSuffixSelected = value; }
        }

        public bool IsElementTypeAndTextSuffixSelected
        {
            get { return (this._isElementTypeAndTextSuffixSelected); }
            set { this._isElementTypeAndTextSuffixSelected = value; }
        }

        public bool AutoLeadingZerosEnabled
        {
            get { return (this._autoLeadingZerosEnabled); }
            set { this._autoLeadingZerosEnabled = value; }
        }

        public DiagramGenAliasFilteringOptions ElementsOption
        {
            get { return (this._elementsOption); }
            set { this._elementsOption = value; }
        }

        public int LeadingZeros
        {
            get { return (this._leadingZeros); }
            set { this._leadingZeros = value; }
        }

        public int StartingNumber
        {
            get { return (this._startingNumber); }
            set { this._startingNumber = value; }
        }


        public bool IncrementStartingNumber
        {
            get { return (this._incrementStartingNumber); }
            set { this._incrementStartingNumber = value; }
        }


        public string SelectedObjectType
        {
            get { return (this._selectedObjectType); }
            set { this._selectedObjectType = value; }
        }

    }
}
