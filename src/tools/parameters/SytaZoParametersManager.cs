/*
 * Loads, stores and describes the add-in's whole parameter set, which is kept as one
 * XML-serialized record in the repository under the fixed xrefid. GetSytazoParameters reads that
 * record's Description through QueryManager and turns it back into an object with XMLSerializer.
 * When nothing is stored, it falls back to a fresh SytazoParameters. SaveToEA serializes an object
 * and either updates the existing row or inserts a new one. The UpdateSettings overloads copy
 * dialog-side settings objects into a SytazoParameters instance in memory only, so nothing is
 * written until SaveToEA is called with it. renderSettings reads the stored parameters again and
 * builds a multi-line summary for one menu entry.
 */
using System;
using System.Windows;
using System.Xml;


// SytaZo namespaces
using sytazo.common;
using sytazo.tools.logger;
using sytazo.tools.serializer;
using sytazo.tools.sql;
using sytazo.tools.msgbox;
using sytazo.app;
using sytazo.test.settings;




namespace sytazo.tools.parameters
{
	class SytaZoParametersManager: ISytaZoParametersManager
	{
		/// <summary>
		/// Repository handle passed to every QueryManager call; set once by the constructor.
		/// </summary>
		EA.Repository _repository = null;
		/// <summary>
		/// Key under which the single parameter record is read, updated, inserted and deleted;
		/// every QueryManager call in this class uses it, so changing it makes previously saved
		/// settings unreachable.
		/// </summary>
		private string xrefid = "SytaZo Parameters Settings";
		/// <summary>
		/// Type value used only when SaveToEA inserts a new record.
		/// </summary>
		private string type = "sytazo";
		
		
		public SytaZoParametersManager (EA.Repository _repo)
		{
			_repository = _repo;
		}
		
		/// <summary>
		/// Default values, returned whenever no stored description is found.
		/// </summary>
		public SytazoParameters Initialize()
		{
			return new SytazoParameters();
		}
		
		
		public SytazoParameters GetSytazoParameters()
		{
			ISerializer ser = new XMLSerializer();
			SytazoParameters sytazoparams = new SytazoParameters();
			
			XmlDocument results = new XmlDocument();
			// The query result is parsed as XML here, outside the try block, so a result that is
			// not well-formed XML throws to the caller instead of being caught below.
			results.LoadXml(QueryManager.Instance.getxrefDescription(_repository,xrefid));
			LoggerManager.Instance.DebugWriteLn(" results.InnerText : " + results.InnerText);
			
			// Empty InnerText means the query brought back no stored text, for example before the
			// first save, so defaults are returned without deserializing.
			if (String.IsNullOrEmpty(results.InnerText))
			{
				sytazoparams = Initialize();
				
			}
			else
			{
				try
				{
					LoggerManager.Instance.DebugWriteLn(results.OuterXml);
					// The element name goes through formatColumnName before the XPath search, so
					// the name looked up follows the column naming produced by the current
					// dbmsManager.
					XmlNode node = results.SelectSingleNode(QueryManager.Instance.dbmsManager.formatColumnName(".//Description"));
					// If no Description node exists, node is null and this line throws; the catch
					// then reports it and the default object created above is returned.
					LoggerManager.Instance.DebugWriteLn("node : " + node.InnerText);
					
					if (String.IsNullOrEmpty(node.InnerXml))
					{
						sytazoparams = Initialize();
					}
					else
					{
						LoggerManager.Instance.DebugWriteLn("DeserializeFromStream : " + node.InnerText);

						// The description holds the serialized SytazoParameters as text, so
						// InnerText (the unescaped markup) is what gets deserialized.
						sytazoparams = (SytazoParameters)ser.DeserializeFromStream(node.InnerText, sytazoparams.GetType());
						LoggerManager.Instance.DebugWriteLn("DeserializeFromStream result.Render: " + sytazoparams.Render());
					}
				}
				catch (Exception ex){
					// After logging and showing the error, sytazoparams still holds the defaults
					// created at the start, so callers always get a usable object even when the
					// stored text is unreadable.
					LoggerManager.Instance.WriteException(ex);
					MsgBox.Instance.showExceptionMsgBox(ex);
				}
			}
			
			
			return sytazoparams;
		}
		
		
		public void SaveToEA(SytazoParameters sytazoparams)
		{
			ISerializer ser = new XMLSerializer();
			// The whole object becomes one XML string, so every section (sorting, alias,
			// breadcrumb) is saved together.
			string objectContent = ser.Serialize<SytazoParameters>(sytazoparams);
			
			XmlDocument results = new XmlDocument();
			results.LoadXml(QueryManager.Instance.getxrefDISTINCT_xrefid_as_ID(_repository, xrefid));
			
			// At least one Row for this xrefid selects an update; no row selects an insert, so
			// repeated saves update the stored record rather than inserting it again.
			if (results.SelectNodes("//Row").Count > 0)
			{
				// Failure is reported only through the boolean result; no exception or message
				// comes from this method.
				if (QueryManager.Instance.updatexrefDescription(_repository, objectContent, xrefid) == false)
				{
					return;
				}
			}
			else
			{
				if (QueryManager.Instance.insertxrefRecord(_repository, type, objectContent, xrefid) == false)
				{
					return;
				}
			}
		}
		
		/// <summary>
		/// Once the record is removed, GetSytazoParameters finds no text and returns defaults.
		/// </summary>
		public void ResetEASettings()
		{
			QueryManager.Instance.deletexrefEASettings(_repository, xrefid);
		}
		
		/// <summary>
		/// Each block below appends only for the menu entries it lists, and several entries match
		/// more than one block, so block order fixes line order. Example: SORT_NAME gives the
		/// integer, numbering-sequence and case lines, then a newline with "Process package tree:
		/// ...", then a newline with "Sort sub elements: ...".
		/// </summary>
		public String renderSettings(SytaZoFeaturesMenu menuTitle)
		{
			LoggerManager.Instance.DebugWriteLn("SytaZoParametersManager.renderSettings menuTitle = " + menuTitle.ToString());
			
			// sorting settings are always initialized
			// other settings must be displayed only on the concerned dialogs
			if (menuTitle == SytaZoFeaturesMenu.SORT_BY || menuTitle == SytaZoFeaturesMenu.SYSML_IBD_SYNC )
			{
				// These two entries return before the parameters are read, so no query runs for
				// them.
				return "";
			}
			
			// Parameters are re-read from the repository on each call, so the summary shows the
			// saved state, not unsaved in-memory edits.
			SytazoParameters sytazoparams = GetSytazoParameters();

			
			String rendering = "";
			
			// An option matching none of the four values leaves only the label. The package-tree
			// block below adds the newline that follows this line.
			if (menuTitle == SytaZoFeaturesMenu.SORT_DIAGRAMS)
			{
				rendering = "Diagram sorting option: ";

				if ( sytazoparams.SortByParams.DiagramSortingOption == DiagramSortingOptions.CreatedDate_Asc )
				{
					rendering += "Created Date (ascending order)";
				}
				else if (sytazoparams.SortByParams.DiagramSortingOption == DiagramSortingOptions.CreatedDate_Desc )
				{
					rendering += "Created Date (descending order)";
				}
				else if (sytazoparams.SortByParams.DiagramSortingOption == DiagramSortingOptions.ModifiedDate_Asc )
				{
					rendering += "Modified Date (ascending order)";
				}
				else if (sytazoparams.SortByParams.DiagramSortingOption == DiagramSortingOptions.ModifiedDate_Desc )
				{
					rendering += "Modified Date (descending order)";
				}

			}
			
			if (
				menuTitle == SytaZoFeaturesMenu.SORT_TGV
				|| menuTitle == SytaZoFeaturesMenu.SORT_STEREOTYPE
				|| menuTitle == SytaZoFeaturesMenu.SORT_NAME
				|| menuTitle == SytaZoFeaturesMenu.SORT_DEFAULT 
			)
			{
				rendering += "Identify and sort integers within string values: ";
				if (sytazoparams.SortByParams.IsSortIntInStringValues)
				{
					rendering += "Enabled";
				}
				else
				{
					rendering += "Disabled";
				}
				rendering += Environment.NewLine + "Sort numbering sequences: ";
				if (sytazoparams.SortByParams.IsSortNumberingSeq)
				{
					rendering += "Enabled";
				}
				else
				{
					rendering += "Disabled";
				}
				rendering += Environment.NewLine + "Case sensitive values: ";
				if (sytazoparams.SortByParams.IsSortingCaseSensitive)
				{
					rendering += "Enabled";
				}
				else
				{
					rendering += "Disabled";
				}
			}
			if (
				menuTitle == SytaZoFeaturesMenu.SORT_TGV
				|| menuTitle == SytaZoFeaturesMenu.SORT_STEREOTYPE
				|| menuTitle == SytaZoFeaturesMenu.SORT_NAME
				|| menuTitle == SytaZoFeaturesMenu.SORT_DEFAULT  
				|| menuTitle == SytaZoFeaturesMenu.SORT_OBJECTID  
				|| menuTitle == SytaZoFeaturesMenu.SORT_DIAGRAMS 
				|| menuTitle == SytaZoFeaturesMenu.CLEAR_SORTING_ORDER
			)
			{
				// SORT_OBJECTID and CLEAR_SORTING_ORDER have no earlier text at this point, so
				// they get no leading newline. The sort entries and SORT_DIAGRAMS already have a
				// line before this one.
				if (
					menuTitle != SytaZoFeaturesMenu.SORT_OBJECTID  
					&& menuTitle != SytaZoFeaturesMenu.CLEAR_SORTING_ORDER
				)
				{
					rendering += Environment.NewLine;
				}
				rendering += "Process package tree: ";
				if (sytazoparams.SortByParams.IncludePackageTree)
				{
					rendering += "Enabled";
				}
				else
				{
					rendering += "Disabled";
				}
				
				// For CLEAR_SORTING_ORDER, the newline comes after instead, because the
				// sub-elements block skips its leading newline for that entry. The result is
				// "Process package tree: X", a newline, then "Sort sub elements: Y".
				if (menuTitle == SytaZoFeaturesMenu.CLEAR_SORTING_ORDER)
				{
					rendering += Environment.NewLine;
				}
			}
			
			
			
			if (
				menuTitle == SytaZoFeaturesMenu.SORT_DIAGRAM_ORDER
				|| menuTitle == SytaZoFeaturesMenu.SORT_DIAGRAM_ORDER_1
				|| menuTitle == SytaZoFeaturesMenu.SORT_DIAGRAM_BY_ORDER)
			{
				rendering += "Ignore external elements (diagram sorting): ";
				if (sytazoparams.SortByParams.IsIgnoreExternalEts)
				{
					rendering += "Enabled";
				}
				else
				{
					rendering += "Disabled";
				}
			}
			
			
			if (
				menuTitle == SytaZoFeaturesMenu.GENERATE_ALIAS_BY_DIAGRAM_ORDER
				|| menuTitle == SytaZoFeaturesMenu.GENERATE_ALIAS_DIAGRAM_ORDER
				|| menuTitle == SytaZoFeaturesMenu.GENERATE_ALIAS_DIAGRAM_ORDER_1)
			{
				
				
				rendering += "Alias prefix: ";
				
				// Each branch requires exactly one of the three flags to be true; any other mix
				// matches no branch and leaves the label without a value. Example: text prefix
				// only, with PrefixText "REQ", gives "Alias prefix: 'REQ'".
				if ( sytazoparams.GenAliasParams.IsTextPrefixSelected == false
				    && sytazoparams.GenAliasParams.IsElementTypePrefixSelected == false
				    && sytazoparams.GenAliasParams.IsElementTypeAndTextPrefixSelected == false)
				{
					rendering += "None";
				}
				else if ( sytazoparams.GenAliasParams.IsTextPrefixSelected == true
				    && sytazoparams.GenAliasParams.IsElementTypePrefixSelected == false
				    && sytazoparams.GenAliasParams.IsElementTypeAndTextPrefixSelected == false)
				{
					rendering += "'" + sytazoparams.GenAliasParams.PrefixText + "'";
				}
				else if ( sytazoparams.GenAliasParams.IsTextPrefixSelected == false
				    && sytazoparams.GenAliasParams.IsElementTypePrefixSelected == true
				    && sytazoparams.GenAliasParams.IsElementTypeAndTextPrefixSelected == false)
				{
					rendering += "Element Type";
				}
				else if ( sytazoparams.GenAliasParams.IsTextPrefixSelected == false
				    && sytazoparams.GenAliasParams.IsElementTypePrefixSelected == false
				    && sytazoparams.GenAliasParams.IsElementTypeAndTextPrefixSelected == true)
				{
					rendering += "Element Type + '" + sytazoparams.GenAliasParams.PrefixText + "'";
				}
				
				rendering += Environment.NewLine + "Alias suffix: ";
				
				// Same exactly-one-flag rule as the prefix, applied to the suffix flags and
				// SuffixText.
				if ( sytazoparams.GenAliasParams.IsTextSuffixSelected == false
				    && sytazoparams.GenAliasParams.IsElementTypeSuffixSelected == false
				    && sytazoparams.GenAliasParams.IsElementTypeAndTextSuffixSelected == false)
				{
					rendering += "None";
				}
				else if ( sytazoparams.GenAliasParams.IsTextSuffixSelected == true
				    && sytazoparams.GenAliasParams.IsElementTypeSuffixSelected == false
				    && sytazoparams.GenAliasParams.IsElementTypeAndTextSuffixSelected == false)
				{
					rendering += "'" + sytazoparams.GenAliasParams.SuffixText + "'";
				}
				else if ( sytazoparams.GenAliasParams.IsTextSuffixSelected == false
				    && sytazoparams.GenAliasParams.IsElementTypeSuffixSelected == true
				    && sytazoparams.GenAliasParams.IsElementTypeAndTextSuffixSelected == false)
				{
					rendering += "Element Type";
				}
				else if ( sytazoparams.GenAliasParams.IsTextSuffixSelected == false
				    && sytazoparams.GenAliasParams.IsElementTypeSuffixSelected == false
				    && sytazoparams.GenAliasParams.IsElementTypeAndTextSuffixSelected == true)
				{
					rendering += "Element Type + '" + sytazoparams.GenAliasParams.SuffixText + "'";
				}
				
				rendering += Environment.NewLine;

				// Only LeadingZeros decides this line, not AutoLeadingZerosEnabled. -1 gives "Auto
				// Leading zeros management: Enabled", and 3 gives "Leading zeros: 3".
				if (sytazoparams.GenAliasParams.LeadingZeros < 0)
				{
					rendering += "Auto Leading zeros management: Enabled";
				}
				else
				{
					rendering += "Leading zeros: " +  sytazoparams.GenAliasParams.LeadingZeros.ToString();
				}
				rendering += Environment.NewLine + "Starting number: " +  sytazoparams.GenAliasParams.StartingNumber.ToString() + Environment.NewLine;
				
				
				rendering +=  "Increment Starting number: ";
				if (sytazoparams.GenAliasParams.IncrementStartingNumber)
				{
					rendering += "Enabled";
				}
				else
				{
					rendering  += "Disabled";
				}
				rendering += Environment.NewLine;


				// Null or empty means no type restriction.
				if (string.IsNullOrEmpty(sytazoparams.GenAliasParams.SelectedObjectType))
				{
					rendering += "Object type: All";
				}
				else
				{
					rendering += "Limit to object type: " +  sytazoparams.GenAliasParams.SelectedObjectType;
				}
				
				rendering += Environment.NewLine + "Processing external elements: ";
				// A value outside the three options leaves the label with nothing after it.
				if (sytazoparams.GenAliasParams.ElementsOption == DiagramGenAliasFilteringOptions.ABORT)
				{
					rendering += "Abort if external elements found";
				}
				else if (sytazoparams.GenAliasParams.ElementsOption == DiagramGenAliasFilteringOptions.IGNORE)
				{
					rendering += "Ignore external elements";
				}
				else if (sytazoparams.GenAliasParams.ElementsOption == DiagramGenAliasFilteringOptions.INCLUDE)
				{
					rendering += "Update external elements";
				}
				rendering += Environment.NewLine;

			}
			
			// CLEAR_ALIAS shows only the external-elements line, read from the same ElementsOption
			// as alias generation.
			if (menuTitle == SytaZoFeaturesMenu.CLEAR_ALIAS)
			{
				rendering += "Processing external elements: ";
				if (sytazoparams.GenAliasParams.ElementsOption == DiagramGenAliasFilteringOptions.ABORT)
				{
					rendering += "Abort if external elements found";
				}
				else if (sytazoparams.GenAliasParams.ElementsOption == DiagramGenAliasFilteringOptions.IGNORE)
				{
					rendering += "Ignore external elements";
				}
				else if (sytazoparams.GenAliasParams.ElementsOption == DiagramGenAliasFilteringOptions.INCLUDE)
				{
					rendering += "Update external elements";
				}
				rendering += Environment.NewLine;
			}
			
			if (
				menuTitle == SytaZoFeaturesMenu.SORT_TGV
				|| menuTitle == SytaZoFeaturesMenu.SORT_STEREOTYPE
				|| menuTitle == SytaZoFeaturesMenu.SORT_NAME
				|| menuTitle == SytaZoFeaturesMenu.SORT_DEFAULT  
				|| menuTitle == SytaZoFeaturesMenu.SORT_OBJECTID  
				|| menuTitle == SytaZoFeaturesMenu.CLEAR_SORTING_ORDER
			)
			{
				if (menuTitle != SytaZoFeaturesMenu.CLEAR_SORTING_ORDER)
				{
					rendering += Environment.NewLine;
				}
				rendering += "Sort sub elements: ";
				if (sytazoparams.SortByParams.SortSubElements)
				{
					rendering += "Enabled";
				}
				else
				{
					rendering += "Disabled";
				}
			}
			
			// CustomTVName is shown only when IsCustomTVName is set; otherwise the fixed name
			// BrowserOrder is shown.
			if ( menuTitle == SytaZoFeaturesMenu.SORT_TGV )
			{
				rendering +=  Environment.NewLine + "Sort by Tagged Value '";
				if (sytazoparams.SortByParams.IsCustomTVName)
				{
					rendering += sytazoparams.SortByParams.CustomTVName + "'";
				}
				else
				{
					rendering += "BrowserOrder'";
				}
			}
			
			// Every breadcrumb line starts with a newline, so the BREADCRUMB summary begins with
			// an empty line.
			if ( menuTitle == SytaZoFeaturesMenu.BREADCRUMB )
			{
				rendering +=  Environment.NewLine + "Composite Elements: ";
				if (sytazoparams.BCrumbParams.IsCompositeElementsEnabled)
				{
					rendering += "Enabled";
				}
				else
				{
					rendering += "Disabled";
				}
				
				rendering +=  Environment.NewLine + "Packages: ";
				if (sytazoparams.BCrumbParams.IsPackagesEnabled)
				{
					rendering += "Enabled";
				}
				else
				{
					rendering += "Disabled";
				}
				
				rendering +=  Environment.NewLine + "Hyperlinks: ";
				if (sytazoparams.BCrumbParams.IsHyperlinksEnabled)
				{
					rendering += "Enabled";
				}
				else
				{
					rendering += "Disabled";
				}
				
				rendering +=  Environment.NewLine + "Navigation Cells: ";
				if (sytazoparams.BCrumbParams.IsNavCellsEnabled)
				{
					rendering += "Enabled";
				}
				else
				{
					rendering += "Disabled";
				}
			}
			
			// A menu entry matched by no block yields an empty string.
			return rendering;
		}
		
		
		
		/// <summary>
		/// Overwrites the alias-generation fields of GenAliasParams on the given object in place.
		/// The six radio selections map one to one onto the prefix and suffix flags that
		/// renderSettings reads.
		/// </summary>
		public void UpdateSettings(SytazoParameters sytazoparams, GenerateAliasTestSettings generate_alias_settings)
		{
			sytazoparams.GenAliasParams.AutoLeadingZerosEnabled = generate_alias_settings.SelectedAutoLeadingZeros;
			sytazoparams.GenAliasParams.ElementsOption = generate_alias_settings.DiagramGenAliasFilteringOptions;
			
			sytazoparams.GenAliasParams.IncrementStartingNumber = generate_alias_settings.SelectedIncrementStartingNumber;
			sytazoparams.GenAliasParams.AutoLeadingZerosEnabled = generate_alias_settings.SelectedAutoLeadingZeros;

			sytazoparams.GenAliasParams.IsElementTypeAndTextPrefixSelected = generate_alias_settings.SelectedRadioPrefixTypeText;
			sytazoparams.GenAliasParams.IsElementTypeAndTextSuffixSelected = generate_alias_settings.SelectedRadioSuffixTypeText;
			sytazoparams.GenAliasParams.IsElementTypePrefixSelected = generate_alias_settings.SelectedRadioPrefixElementType;
			sytazoparams.GenAliasParams.IsElementTypeSuffixSelected = generate_alias_settings.SelectedRadioSuffixElementType;
			sytazoparams.GenAliasParams.IsTextPrefixSelected = generate_alias_settings.SelectedRadioPrefixText	;
			sytazoparams.GenAliasParams.IsTextSuffixSelected = generate_alias_settings.SelectedRadioSuffixText;
			
			sytazoparams.GenAliasParams.LeadingZeros = generate_alias_settings.LeadingZeros;
			sytazoparams.GenAliasParams.PrefixText = generate_alias_settings.RadioPrefixText;
			sytazoparams.GenAliasParams.SelectedObjectType = generate_alias_settings.SelectedObjectType;
			sytazoparams.GenAliasParams.StartingNumber = generate_alias_settings.StartingNumber;
			sytazoparams.GenAliasParams.SuffixText = generate_alias_settings.RadioSuffixText;
		}
		
		
		/// <summary>
		/// Copies nine sorting fields onto SortByParams. Several names differ between the two
		/// sides: CustomTVSelected feeds IsCustomTVName, IsIgnoreExternalEtsDiagSorting feeds
		/// IsIgnoreExternalEts, and SortIntInStringValues feeds IsSortIntInStringValues.
		/// </summary>
		public void UpdateSettings(SytazoParameters sytazoparams, SortingTestSettings sorting_settings)
		{
			sytazoparams.SortByParams.CustomTVName = sorting_settings.CustomTVName;
			sytazoparams.SortByParams.DiagramSortingOption = sorting_settings.DiagramSortingOption;
			sytazoparams.SortByParams.IncludePackageTree = sorting_settings.IncludePackageTree;
			sytazoparams.SortByParams.IsCustomTVName = sorting_settings.CustomTVSelected;
			sytazoparams.SortByParams.IsIgnoreExternalEts = sorting_settings.IsIgnoreExternalEtsDiagSorting;
			sytazoparams.SortByParams.IsSortingCaseSensitive = sorting_settings.IsSortingCaseSensitive;
			sytazoparams.SortByParams.IsSortIntInStringValues =  sorting_settings.SortIntInStringValues;
			sytazoparams.SortByParams.IsSortNumberingSeq = sorting_settings.IsSortNumberingSeq;
			sytazoparams.SortByParams.SortSubElements = sorting_settings.SortSubElements;
		}
		
		
		/// <summary>
		/// Copies the four breadcrumb switches onto BCrumbParams without saving.
		/// </summary>
		public void UpdateSettings(SytazoParameters sytazoparams, BreadcrumbTestSettings bcrumb_settings)
		{
			sytazoparams.BCrumbParams.IsCompositeElementsEnabled = bcrumb_settings.IsCompositeElementsEnabled;
			sytazoparams.BCrumbParams.IsHyperlinksEnabled = bcrumb_settings.IsHyperlinksEnabled;
			sytazoparams.BCrumbParams.IsNavCellsEnabled = bcrumb_settings.IsNavCellsEnabled;
			sytazoparams.BCrumbParams.IsPackagesEnabled = bcrumb_settings.IsPackagesEnabled;
		}
		
	}
}
