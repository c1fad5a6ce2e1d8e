/*
 * Declares loading, saving and resetting add-in parameters in EA and rendering settings per
 * feature menu. It also declares three UpdateSettings overloads, each applying one test-settings
 * type to a parameters object.
 */
using sytazo.app;
using sytazo.common;
using sytazo.test.settings;

namespace sytazo.tools.parameters
{
    internal interface ISytaZoParametersManager
    {
        void SaveToEA(SytazoParameters sytazoparams);
        void ResetEASettings();
        SytazoParameters GetSytazoParameters();
        string renderSettings(SytaZoFeaturesMenu menuTitle);
        void UpdateSettings(SytazoParameters sytazoparams, GenerateAliasTestSettings generate_alias_settings);
        void UpdateSettings(SytazoParameters sytazoparams, SortingTestSettings sorting_settings);
        void UpdateSettings(SytazoParameters sytazoparams, BreadcrumbTestSettings bcrumb_settings);
    }
}
