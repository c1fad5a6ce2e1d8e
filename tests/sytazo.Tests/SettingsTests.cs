/*
 * Checks the two places where settings are kept. SytazoParameters go through
 * SytaZoParametersManager into one t_xref row of the model. AddinSettings go into a file at
 * KeptSettingsFile.Path. The model tests save, read back with a fresh manager, render and reset.
 * The file test covers the defaults, a round trip and content that cannot be read.
 */
using System.IO;
using sytazo.app;
using sytazo.common;
using sytazo.tools.configfile;
using sytazo.tools.parameters;
using Xunit;

namespace sytazo.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void ParametersAreSavedToTheModelReadBackAndReset()
        {
            using (var model = new TestModel())
            {
                var manager = new SytaZoParametersManager(model.Repo);
                var parameters = manager.GetSytazoParameters();
                // A model with no saved row gives ABORT as the elements option.
                Assert.Equal(DiagramGenAliasFilteringOptions.ABORT, parameters.GenAliasParams.ElementsOption);

                // The prefix holds XML-special characters, so reading it back unchanged shows that
                // the stored text keeps them.
                parameters.GenAliasParams.PrefixText = "REQ-<&>";
                parameters.GenAliasParams.ElementsOption = DiagramGenAliasFilteringOptions.IGNORE;
                parameters.SortByParams.DiagramSortingOption = DiagramSortingOptions.CreatedDate_Desc;
                manager.SaveToEA(parameters);
                parameters.BCrumbParams.IsPackagesEnabled = false;
                // Saving twice must replace the row and not add a second one: the count below
                // expects exactly one.
                manager.SaveToEA(parameters);

                Assert.Equal("1", model.Scalar("SELECT count(*) AS cnt FROM t_xref WHERE XrefID = 'SytaZo Parameters Settings' AND Type = 'sytazo'"));
                // A new manager reads from the model, so these values come from the saved row and
                // not from the first manager's object.
                var read = new SytaZoParametersManager(model.Repo).GetSytazoParameters();
                Assert.Equal("REQ-<&>", read.GenAliasParams.PrefixText);
                Assert.Equal(DiagramGenAliasFilteringOptions.IGNORE, read.GenAliasParams.ElementsOption);
                Assert.Equal(DiagramSortingOptions.CreatedDate_Desc, read.SortByParams.DiagramSortingOption);
                Assert.False(read.BCrumbParams.IsPackagesEnabled);
                // After IGNORE is saved, the CLEAR_ALIAS rendering is expected to mention ignoring
                // external elements.
                Assert.Contains("Ignore external elements", manager.renderSettings(SytaZoFeaturesMenu.CLEAR_ALIAS));

                // Reset deletes the row, and the next read gives an empty prefix again.
                manager.ResetEASettings();
                Assert.Equal("0", model.Scalar("SELECT count(*) AS cnt FROM t_xref"));
                Assert.Equal("", manager.GetSytazoParameters().GenAliasParams.PrefixText);
            }
        }

        [Fact]
        public void AliasSortingSettingsAreRenderedForTheDefaultSortItem()
        {
            using (var model = new TestModel())
            {
                var manager = new SytaZoParametersManager(model.Repo);
                // A newly built SytazoParameters is saved rather than one read from the model, so
                // every value except the one set here is the type's default.
                var parameters = new SytazoParameters();
                parameters.SortByParams.IsSortNumberingSeq = true;
                manager.SaveToEA(parameters);

                // The expected lines show integer detection enabled and sub elements disabled as
                // defaults, next to the numbering-sequence flag set above.
                string rendering = manager.renderSettings(SytaZoFeaturesMenu.SORT_ALIAS);
                Assert.Contains("Identify and sort integers within string values: Enabled", rendering);
                Assert.Contains("Sort numbering sequences: Enabled", rendering);
                Assert.Contains("Sort sub elements: Disabled", rendering);
            }
        }
    
        [Fact]
        public void AddinFlagsAreSavedPerUserAndAMissingFileGivesTheDefaults()
        {
            using (new KeptSettingsFile())
            {
                // With no file present, a new AddinSettings has all three flags on.
                File.Delete(KeptSettingsFile.Path);
                var defaults = new AddinSettings();
                Assert.True(defaults.IsHotKeyEnabled);
                Assert.True(defaults.IsSysMLEnabled);
                Assert.True(defaults.IsFindInAllDiagramsFullPathEnabled);

                // Only the two flags set to false change; SysML stays on after the round trip.
                new AddinSettings { IsHotKeyEnabled = false, IsFindInAllDiagramsFullPathEnabled = false }.SaveSettings();
                var read = new AddinSettings();
                Assert.False(read.IsHotKeyEnabled);
                Assert.True(read.IsSysMLEnabled);
                Assert.False(read.IsFindInAllDiagramsFullPathEnabled);

                // A file that is not valid settings content gives the defaults again instead of an
                // exception.
                File.WriteAllText(KeptSettingsFile.Path, "not a settings file");
                Assert.True(new AddinSettings().IsHotKeyEnabled);
            }
        }
    }
}
