/*
 * Holds one global switch, whether hot keys are enabled, which starts false and has a plain
 * property; the finalizer does nothing.
 */
namespace sytazo.app
{
    public class SytazoParameters_Global
    {
        bool _isHotKeysEnabled;

        public SytazoParameters_Global()
        {
            _isHotKeysEnabled = false;
        }

        ~SytazoParameters_Global()
        {
        }

        public bool IsHotKeysEnabled
        {
            get { return (this._isHotKeysEnabled); }
            set { this._isHotKeysEnabled = value; }
        }
    }
}
