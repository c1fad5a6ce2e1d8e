/*
 * Builds the text of one XML-style test step for several plugin features: diagram breadcrumbs and
 * alias generation, find-in-diagram results, SysML stereotype updates on a package, and sorting of
 * diagrams, packages and elements. Each public method first asks the shared TestCaseFinder for the
 * test case element tied to its target, and returns an empty string when there is none. Otherwise
 * it opens the step with renderStepInfo and adds targettype, sometimes a settings block from
 * renderSettings, methodtype and a parameters list. It then adds a postconditions block that
 * reflects the repository as it is when the text is built, and closes the step. All output is made
 * by string concatenation and returned to the caller, which decides where it is written.
 */
using EA;
using System;
using System.Collections.Generic;
using System.Xml;

namespace sytazo.tools.tests
{
    /// <summary>
    /// Holds no state except the finder below; every method returns a new string, so repeated calls
    /// on the same target give the same text as long as the repository does not change.
    /// </summary>
    class RenderHelper : IRenderHelper
    {
        /// <summary>
        /// One finder is shared by all public methods of this instance; each public method calls it
        /// once per step to find the test case element whose tagged values supply stepid and
        /// stepname.
        /// </summary>
        private TestCaseFinder testCaseFinder = new TestCaseFinder();

        /// <summary>
        /// <para>Title: renderDiagramTests</para>
        /// <para>Description: DIAGRAM function tests.</para>
        /// </summary>
        /// <param name="type"></param>
        /// <param name="src"></param>
        /// <param name="sytazoParams"></param>
        /// <param name="stereotype"></param>
        /// <param name="repo"></param>
        /// <returns></returns>
        public string renderDiagramTests(common.SytaZoFeaturesMenu type, Diagram src, sytazo.app.SytazoParameters sytazoParams, string stereotype, Repository repo)
        {
            // Stays empty when no test case is found, so callers get an empty string and no
            // partial step.
            string txt = "";

            // Debug output only; it logs the parent and package ids that decide which package, and
            // so which test case, is used.
            sytazo.tools.logger.LoggerManager.Instance.DebugWriteLn("renderDiagramTests Diagram - Diagram.ParentID: " + src.ParentID.ToString()
                + " | Diagram.PackageID: " + src.PackageID.ToString());

            sytazo.tools.logger.LoggerManager.Instance.DebugWriteLn("renderDiagramTests Diagram - sytazoParams: " + sytazoParams.Render());

            // The test case is looked up through the diagram's owning package, not the diagram, so
            // all diagrams in one package resolve to the same test case element.
            Package srcPkg = repo.GetPackageByID(src.PackageID);

            Element testCase = testCaseFinder.getTestCase(repo, srcPkg);
            if (testCase != null)
            {
                // renderStepInfo opens the steps element and writes stepid, stepname and
                // targetguid; the closing steps tag is appended at the end of this branch, so the
                // two must stay paired or the step text is unbalanced.
                txt = renderStepInfo(src.Name, src.DiagramGUID, testCase);
                txt += "<targettype>diagram</targettype>";
                txt += Environment.NewLine;

                // settings
                txt += renderSettings(sytazoParams);
                txt += Environment.NewLine;

                // methodtype
                if (type == common.SytaZoFeaturesMenu.BREADCRUMB)
                {
                    txt += " <methodtype>Breadcrumb</methodtype>";
                }
                else
                {
                    txt += " <methodtype>GenerateAlias</methodtype>";
                }
                txt += Environment.NewLine;

                // <parameters>
                txt += "<parameters>";
                txt += Environment.NewLine;

                // <menus>
                txt += "	<menus>";
                txt += Environment.NewLine;
                txt += "		<order>1</order>";
                txt += Environment.NewLine;
                // The menu value is written as the enum member name, so a BREADCRUMB call writes
                // BREADCRUMB here at parameter order 1.
                txt += "		<value>" + type.ToString() + "</value>";
                txt += Environment.NewLine;
                txt += "	</menus>";
                txt += Environment.NewLine;

                // <repo>
                txt += "	<repo>";
                txt += Environment.NewLine;
                txt += "		<order>2</order>";
                txt += Environment.NewLine;
                // The repo parameter is always present at order 2 with a fixed true value; nothing
                // in the inputs changes it.
                txt += "		<value>true</value>";
                txt += Environment.NewLine;
                txt += "	</repo>";
                txt += Environment.NewLine;

                // <strs> | only applicable to GenerateAlias
                if (type != common.SytaZoFeaturesMenu.BREADCRUMB)
                {
                    // Order 3 holds the stereotype string for alias steps; breadcrumb steps use
                    // orders 3 to 6 for their flags instead, so order numbers run without gaps in
                    // both cases.
                    txt += "	<strs>";
                    txt += Environment.NewLine;
                    txt += "		<order>3</order>";
                    txt += Environment.NewLine;
                    txt += "		<value>" + stereotype + "</value>";
                    txt += Environment.NewLine;
                    txt += "	</strs>";
                    txt += Environment.NewLine;
                }

                // <bools> | only applicable to Breadcrumb
                if (type == common.SytaZoFeaturesMenu.BREADCRUMB)
                {
                    txt += "	<bools>";
                    txt += Environment.NewLine;
                    txt += "		<order>3</order>";
                    txt += Environment.NewLine;
                    // The four breadcrumb flags get orders 3 to 6 in the sequence composite
                    // elements, packages, hyperlinks, nav cells; this differs from the order in
                    // the breadcrumb settings group, and the order tags, not the settings, set the
                    // parameter positions.
                    txt += getBoolParameterValue(sytazoParams.BCrumbParams.IsCompositeElementsEnabled);
                    txt += Environment.NewLine;
                    txt += "	</bools>";
                    txt += Environment.NewLine;
                    txt += "	<bools>";
                    txt += Environment.NewLine;
                    txt += "		<order>4</order>";
                    txt += Environment.NewLine;
                    txt += getBoolParameterValue(sytazoParams.BCrumbParams.IsPackagesEnabled);
                    txt += Environment.NewLine;
                    txt += "	</bools>";
                    txt += Environment.NewLine;
                    txt += "	<bools>";
                    txt += Environment.NewLine;
                    txt += "		<order>5</order>";
                    txt += Environment.NewLine;
                    txt += getBoolParameterValue(sytazoParams.BCrumbParams.IsHyperlinksEnabled);
                    txt += Environment.NewLine;
                    txt += "	</bools>";
                    txt += Environment.NewLine;
                    txt += "	<bools>";
                    txt += Environment.NewLine;
                    txt += "		<order>6</order>";
                    txt += Environment.NewLine;
                    txt += getBoolParameterValue(sytazoParams.BCrumbParams.IsNavCellsEnabled);
                    txt += Environment.NewLine;
                    txt += "	</bools>";
                    txt += Environment.NewLine;
                }
                txt += "</parameters>";
                txt += Environment.NewLine;

                // <postconditions>
                if (type == common.SytaZoFeaturesMenu.BREADCRUMB)
                {
                    // Breadcrumb postconditions come from the diagram's hyperlink rows read
                    // through QueryManager, not from the diagram's objects.
                    txt += renderPostConditions(src, type, sytazoParams, repo);
                }
                else
                {
                    // Passing EA_ObjectFields.Alias with a SytaZoFeaturesMenu value selects the
                    // overload that lists every shown diagram element with its current Alias and a
                    // position comment.
                    txt += renderPostConditions(src, common.EA_ObjectFields.Alias, type, sytazoParams, repo);
                }
                txt += Environment.NewLine;

                // </steps>
                txt += "</steps>";
            }

            return txt;
        }

        /// <summary>
        /// Returns only the value line, indented with two tabs, as lowercase true or false; the
        /// caller adds the newline and the surrounding bools tags.
        /// </summary>
        private string getBoolParameterValue(bool inputBoolValue)
        {
            string txt = "";

            if (inputBoolValue)
            {
                txt = "		<value>true</value>";
            }
            else
            {
                txt = "		<value>false</value>";
            }

            return txt;
        }

        /// <summary>
        /// <para>Title: displayMatchingGUIDs</para>
        /// <para>Description: Find in diagram tests.</para>
        /// </summary>
        /// <param name="elt">Element object</param>
        /// <param name="repo">Repository object</param>
        /// <param name="foundDiagramObjIDList_Link"></param>
        /// <param name="foundDiagramObjIDList_Instance"></param>
        /// <param name="foundDiagramObjIDList_Classifier"></param>
        /// <param name="foundDiagramObjIDList_ImageAsset"></param>
        /// <param name="foundDiagramObjIDList_ImageAssetClassifier"></param>
        /// <param name="foundDiagramObjIDList_Flow"></param>
        /// <returns>return the text format of the test settings and postconditions for current element</returns>
        public String renderFindInDiagrams(
            Element elt,
            Repository repo,
            List<Tuple<int, int>> foundDiagramObjIDList_Link,
            List<Tuple<int, int>> foundDiagramObjIDList_Instance,
            List<Tuple<int, int>> foundDiagramObjIDList_Classifier,
            List<Tuple<int, int>> foundDiagramObjIDList_ImageAsset,
            List<Tuple<int, int>> foundDiagramObjIDList_ImageAssetClassifier,
            List<Tuple<int, int>> foundDiagramObjIDList_Flow)
        {
            string txt = "";

            sytazo.tools.logger.LoggerManager.Instance.DebugWriteLn(string.Format("renderFindInDiagrams Element.ElementID: {0}", elt.ElementID));

            // Unlike the diagram steps, the test case here is looked up from the element itself
            // rather than from an owning package.
            Element testCase = testCaseFinder.getTestCase(repo, elt);
            if (testCase != null)
            {
                txt = renderStepInfo(elt.Name, elt.ElementGUID, testCase);
                txt += "<targettype>element</targettype>";
                txt += Environment.NewLine;

                // methodtype
                txt += "<methodtype>FIND_IN_DIAG</methodtype>";
                txt += Environment.NewLine;

                // parameters
                txt += "<parameters>";
                txt += Environment.NewLine;
                txt += "	<repo>";
                txt += Environment.NewLine;
                txt += "		<order>1</order>";
                txt += Environment.NewLine;
                txt += "		<value>true</value>";
                txt += Environment.NewLine;
                txt += "	</repo>";
                txt += Environment.NewLine;
                txt += "</parameters>";
                txt += Environment.NewLine;

                // The outer postconditions element wraps one inner block per tuple; the six lists
                // are walked in a fixed order (Link, Instance, Classifier, ImageAsset,
                // ImageAssetClassifier, Flow), so with all lists empty the block is just the open
                // and close tags.
                txt += "<postconditions>";
                txt += Environment.NewLine;
                for (int nXMLDiagObjIndex = 0; nXMLDiagObjIndex < foundDiagramObjIDList_Link.Count; nXMLDiagObjIndex++)
                {
                    // Each list's entries are rendered with the RowType member name passed in this
                    // call as the comments label.
                    txt += renderFindInDiagPostConditions(repo, foundDiagramObjIDList_Link[nXMLDiagObjIndex], common.RowType.Link.ToString());
                }
                for (int nXMLDiagObjIndex = 0; nXMLDiagObjIndex < foundDiagramObjIDList_Instance.Count; nXMLDiagObjIndex++)
                {
                    txt += renderFindInDiagPostConditions(repo, foundDiagramObjIDList_Instance[nXMLDiagObjIndex], common.RowType.Classifier.ToString());
                }
                for (int nXMLDiagObjIndex = 0; nXMLDiagObjIndex < foundDiagramObjIDList_Classifier.Count; nXMLDiagObjIndex++)
                {
                    txt += renderFindInDiagPostConditions(repo, foundDiagramObjIDList_Classifier[nXMLDiagObjIndex], common.RowType.Instance_Of.ToString());
                }
                for (int nXMLDiagObjIndex = 0; nXMLDiagObjIndex < foundDiagramObjIDList_ImageAsset.Count; nXMLDiagObjIndex++)
                {
                    txt += renderFindInDiagPostConditions(repo, foundDiagramObjIDList_ImageAsset[nXMLDiagObjIndex], common.RowType.Image_Asset.ToString());
                }
                for (int nXMLDiagObjIndex = 0; nXMLDiagObjIndex < foundDiagramObjIDList_ImageAssetClassifier.Count; nXMLDiagObjIndex++)
                {
                    txt += renderFindInDiagPostConditions(repo, foundDiagramObjIDList_ImageAssetClassifier[nXMLDiagObjIndex], common.RowType.Image_Asset_Classifier.ToString());
                }
                for (int nXMLDiagObjIndex = 0; nXMLDiagObjIndex < foundDiagramObjIDList_Flow.Count; nXMLDiagObjIndex++)
                {
                    txt += renderFindInDiagPostConditions(repo, foundDiagramObjIDList_Flow[nXMLDiagObjIndex], common.RowType.Flow.ToString());
                }

                txt += "</postconditions>";
                txt += Environment.NewLine;
                txt += "</steps>";
            }

            return txt;
        }

        /// <summary>
        /// <para>Title: renderFindInDiagPostConditions</para>
        /// <para>Description: DIAGRAM(&Element) - FIND_IN_DIAG function test - write the test postconditions based on user input.</para>
        /// </summary>
        /// <param name="repo">Repository object</param>
        /// <param name="diagramIDobjID"></param>
        /// <param name="type">diagram type(Link, Instance,...)</param>
        /// <returns></returns>
        private String renderFindInDiagPostConditions(
            Repository repo,
            Tuple<int, int> diagramIDobjID,
            String type)
        {
            // Writes one postcondition for a single match: the tuple's first integer goes into
            // guid and the second into value. For example, tuple (12, 345) with type "Link" gives
            // guid 12, value 345 and comments Link, with the fixed field MatchingGuidValueComment
            // and type other.
            string txt = "";

            txt = txt + "	<postconditions>";
            txt = txt + Environment.NewLine;
            txt = txt + "		<field>" + "MatchingGuidValueComment" + "</field>";
            txt = txt + Environment.NewLine;
            txt = txt + "		<type>" + "other" + "</type>";
            txt = txt + Environment.NewLine;
            txt = txt + "		<guid>" + diagramIDobjID.Item1.ToString() + "</guid>";
            txt = txt + Environment.NewLine;
            txt = txt + "		<value>" + diagramIDobjID.Item2.ToString() + "</value>";
            txt = txt + Environment.NewLine;
            // Add matching type to postconditions
            txt = txt + "		<comments>" + type + "</comments>";
            txt = txt + Environment.NewLine;
            txt = txt + "	</postconditions>";
            txt = txt + Environment.NewLine;

            return txt;
        }

        /// <summary>
        /// <para>Title: RenderUpdateSysMLstereotypes</para>
        /// <para>Description: Render PACKAGE-UPDATE_SYSML_STEREOTYPES test case.</para>
        /// </summary>
        /// <param name="type"></param>
        /// <param name="src"></param>
        /// <param name="repo"></param>
        /// <returns></returns>
        public string RenderUpdateSysMLstereotypes(common.SytaZoFeaturesMenu type, Package src, Repository repo)
        {
            string txt = "";

            // The package itself is used to look up the test case.
            Element testCase = testCaseFinder.getTestCase(repo, src);
            if (testCase != null)
            {
                txt = renderStepInfo(src.Name, src.PackageGUID, testCase);
                txt += "<targettype>package</targettype>";
                txt += Environment.NewLine;

                // methodtype
                txt += "<methodtype>" + type.ToString() + "</methodtype>";
                txt += Environment.NewLine;

                // parameters
                txt += "<parameters>";
                txt += Environment.NewLine;
                txt += "	<repo>";
                txt += Environment.NewLine;
                txt += "		<order>1</order>";
                txt += Environment.NewLine;
                txt += "		<value>true</value>";
                txt += Environment.NewLine;
                txt += "	</repo>";
                txt += Environment.NewLine;
                txt += "</parameters>";
                txt += Environment.NewLine;

                txt += "<postconditions>";
                txt += Environment.NewLine;

                // The list is handed to SytaZoPackage.renderTestPostConditions and read
                // afterwards, so whatever entries it holds come from that call; only each entry's
                // Element (Item2) is used below, and the string (Item1) is ignored.
                sytazo.app.SytaZoPackage ptest = new sytazo.app.SytaZoPackage();
                List<Tuple<string, Element>> found = new List<Tuple<string, Element>>();
                ptest.renderTestPostConditions(repo, src, found);
                foreach (var item in found)
                {
                    txt += RenderUpdateSysMLstereotypesPartsPostConditions(item.Item2, repo);
                }

                txt += "</postconditions>";
                txt += Environment.NewLine;
                txt += "</steps>";
            }

            return txt;
        }

        /// <summary>
        /// Emits one postcondition per element with field Stereotype and, as value, the element's
        /// stereotype as stored at render time; the element's GUID identifies which element the
        /// check applies to.
        /// </summary>
        private String RenderUpdateSysMLstereotypesPartsPostConditions(EA.Element blockPart, Repository repo)
        {
            string txt = "";

            txt = txt + "	<postconditions>";
            txt = txt + Environment.NewLine;
            txt = txt + "		<field>" + "Stereotype" + "</field>";
            txt = txt + Environment.NewLine;
            txt = txt + "		<type>" + "element" + "</type>";
            txt = txt + Environment.NewLine;
            txt = txt + "		<guid>" + blockPart.ElementGUID + "</guid>";
            txt = txt + Environment.NewLine;
            txt = txt + "		<value>" + blockPart.Stereotype + "</value>";
            txt = txt + Environment.NewLine;
            txt = txt + "		<comments>" + "Part name " + blockPart.Name + " - Block guid " + blockPart[0] + "</comments>";
            txt = txt + Environment.NewLine;
            txt = txt + "	</postconditions>";
            txt = txt + Environment.NewLine;

            return txt;
        }

        /// <summary>
        /// <para>Title: renderSortBy</para>
        /// <para>Description: Render DIAGRAM(EATestsType.DiagramSorting) sort test case.</para>
        /// </summary>
        /// <param name="type"></param>
        /// <param name="src"></param>
        /// <param name="sytazoParams"></param>
        /// <param name="repo"></param>
        /// <returns></returns>
        public string renderSortBy(common.SortingCriteriaType type, Diagram src, sytazo.app.SytazoParameters sytazoParams, Repository repo)
        {
            string txt = "";

            // Debug output only; it logs the parent id of the diagram being sorted.
            sytazo.tools.logger.LoggerManager.Instance.DebugWriteLn(string.Format("renderSortBy Diagram - Diagram.ParentID: {0}", src.ParentID));

            Package srcPkg = repo.GetPackageByID(src.PackageID);

            // As in renderDiagramTests, the test case is found through the diagram's owning
            // package, so all diagrams of a package share it.
            Element testCase = testCaseFinder.getTestCase(repo, srcPkg);
            if (testCase != null)
            {
                // The private overload writes everything from step info through parameters; this
                // method then adds the postconditions and closes the steps element that
                // renderStepInfo opened.
                txt = renderSortBy(type, src.Name, src.DiagramGUID, testCase, sytazoParams, common.EATestsType.DiagramSorting, repo);
                // With a Diagram and a SortingCriteriaType this resolves to the diagram sorting
                // overload, which writes each shown element's TreePos and, for the diagram-order
                // criteria, its top or left coordinate.
                txt += renderPostConditions(src, common.EA_ObjectFields.TPos, type, sytazoParams, repo);
                txt += Environment.NewLine;
                txt += "</steps>";
            }

            return txt;
        }

        /// <summary>
        /// <para>Title: renderSortBy</para>
        /// <para>Description: Render PACKAGE(EATestsType.PackageSorting) sort test case.</para>
        /// </summary>
        /// <param name="type"></param>
        /// <param name="src"></param>
        /// <param name="sytazoParams"></param>
        /// <param name="repo"></param>
        /// <returns></returns>
        public string renderSortBy(common.SortingCriteriaType type, Package src, sytazo.app.SytazoParameters sytazoParams, Repository repo)
        {
            string txt = "";

            Element testCase = testCaseFinder.getTestCase(repo, src);
            if (testCase != null)
            {
                // PackageSorting is passed so the private overload writes a package targettype and
                // PackageSorting as methodtype.
                txt = renderSortBy(type, src.Name, src.PackageGUID, testCase, sytazoParams, common.EATestsType.PackageSorting, repo);
                // Lists the package's elements, and one level of their children when
                // SortSubElements is set, each with its current TreePos.
                txt += renderPostConditions(src, common.EA_ObjectFields.TPos, type, sytazoParams);
                txt += Environment.NewLine;
                txt += "</steps>";
            }

            return txt;
        }

        /// <summary>
        /// <para>Title: renderSortBy</para>
        /// <para>Description: Render MODEL(EATestsType.ElementSorting) sort test case.</para>
        /// </summary>
        /// <param name="type"></param>
        /// <param name="src"></param>
        /// <param name="sytazoParams"></param>
        /// <param name="repo"></param>
        /// <returns></returns>
        public string renderSortBy(common.SortingCriteriaType type, Element src, sytazo.app.SytazoParameters sytazoParams, Repository repo)
        {
            string txt = "";

            Element testCase = testCaseFinder.getTestCase(repo, src);
            if (testCase != null)
            {
                // ElementSorting makes the target an element; the postconditions below cover the
                // element's child elements, not the element itself.
                txt = renderSortBy(type, src.Name, src.ElementGUID, testCase, sytazoParams, common.EATestsType.ElementSorting, repo);
                txt += renderPostConditions(src, common.EA_ObjectFields.TPos, type, sytazoParams);
                txt += Environment.NewLine;
                txt += "</steps>";
            }

            return txt;
        }

        // ------------------------------------------------

        /// <summary>
        /// <para>Title: renderSortBy</para>
        /// <para>Description: Render sort test case.</para>
        /// </summary>
        /// <param name="type"></param>
        /// <param name="srcName"></param>
        /// <param name="srcGUID"></param>
        /// <param name="testCase"></param>
        /// <param name="sytazoParams"></param>
        /// <param name="testype"></param>
        /// <param name="repo"></param>
        /// <returns></returns>
        private string renderSortBy(common.SortingCriteriaType type, string srcName, string srcGUID, Element testCase, sytazo.app.SytazoParameters sytazoParams, common.EATestsType testype, Repository repo)
        {
            // Shared header for all three sorting steps; it returns text that still lacks
            // postconditions and the closing steps tag, which the public callers append.
            string txt = renderStepInfo(srcName, srcGUID, testCase);

            // targettype follows the test type: element for ElementSorting, package for
            // PackageSorting, diagram for DiagramSorting, GenerateAlias, Breadcrumb and
            // ClearAlias, and an empty element for any other value.
            switch (testype)
            {
                case common.EATestsType.ElementSorting:
                    txt += "<targettype>element</targettype>";
                    break;
                case common.EATestsType.PackageSorting:
                    txt += "<targettype>package</targettype>";
                    break;
                case common.EATestsType.DiagramSorting:
                    txt += "<targettype>diagram</targettype>";
                    break;
                case common.EATestsType.GenerateAlias:
                    txt += "<targettype>diagram</targettype>";
                    break;
                case common.EATestsType.Breadcrumb:
                    txt += "<targettype>diagram</targettype>";
                    break;
                case common.EATestsType.ClearAlias:
                    txt += "<targettype>diagram</targettype>";
                    break;
                default:
                    txt += "<targettype></targettype>";
                    break;
            }
            txt += Environment.NewLine;


            // settings
            txt += renderSettings(sytazoParams);
            txt += Environment.NewLine;

            // methodtype is the EATestsType member name, for example DiagramSorting for a diagram
            // sort.
            txt += "<methodtype>" + testype.ToString() + "</methodtype>";
            txt += Environment.NewLine;

            // parameters
            txt += "<parameters>";
            txt += Environment.NewLine;
            txt += "	<menus>";
            txt += Environment.NewLine;
            txt += "		<order>1</order>";
            txt += Environment.NewLine;
            // SORT_TV is written as SORT_TGV; every other criterion is written by its enum name,
            // so SORT_NAME gives SORT_NAME.
            if (type == common.SortingCriteriaType.SORT_TV)
            {
                txt += "		<value>SORT_TGV</value>";
            }
            else
            {
                txt += "		<value>" + type.ToString() + "</value>";
            }
            txt += Environment.NewLine;
            txt += "	</menus>";
            txt += Environment.NewLine;
            // As in the other steps, the repo parameter is fixed to true at order 2.
            txt += "	<repo>";
            txt += Environment.NewLine;
            txt += "		<order>2</order>";
            txt += Environment.NewLine;
            txt += "		<value>true</value>";
            txt += Environment.NewLine;
            txt += "	</repo>";
            txt += Environment.NewLine;
            txt += "</parameters>";
            txt += Environment.NewLine;

            return txt;
        }

        /// <summary>
        /// <para>Title: renderStepInfo</para>
        /// <para>Description: Render test step identification elements.</para>
        /// </summary>
        /// <param name="srcName"></param>
        /// <param name="srcGUID"></param>
        /// <param name="testCase"></param>
        /// <returns></returns>
        private string renderStepInfo(string srcName, string srcGUID, Element testCase)
        {
            string txt = "";

            // Without a test case no tagged values can be read, so the step is written as a
            // template with stepid x and the source name as stepname.
            if (testCase == null)
            {
                txt += " <!-- STEP IDx -->";
                txt += Environment.NewLine;
                txt += "<steps xmlns=" + "\"" + "\"" + ">";
                txt += Environment.NewLine;
                txt += "<stepid>" + "x" + "</stepid>";
                txt += Environment.NewLine;
                txt += "<stepname>" + srcName + "</stepname>";
            }
            else
            {
                // The stepid tagged value is looked up by name on the test case; a missing tag and
                // an empty value both fall back to the template id x.
                EA.TaggedValue tmpTaggedValue = (EA.TaggedValue)testCase.TaggedValues.GetByName("stepid");    // stepid
                if (tmpTaggedValue != null) // has been found
                {
                    if (string.IsNullOrEmpty(tmpTaggedValue.Value)) // step id empty so treat it as a template
                    {
                        txt += " <!-- STEP IDx -->";
                        txt += Environment.NewLine;
                        txt += "<steps xmlns=" + "\"" + "\"" + ">";
                        txt += Environment.NewLine;
                        txt += "<stepid>" + "x" + "</stepid>";
                    }
                    else
                    {
                        // A set stepid appears in both the leading XML comment and the stepid
                        // element; for stepid 7 this writes " <!-- STEP ID7 -->" and
                        // "<stepid>7</stepid>".
                        txt += " <!-- STEP ID" + tmpTaggedValue.Value + " -->";
                        txt += Environment.NewLine;
                        txt += "<steps xmlns=" + "\"" + "\"" + ">";
                        txt += Environment.NewLine;
                        txt += "<stepid>" + tmpTaggedValue.Value + "</stepid>";
                    }
                }
                else
                {
                    txt += " <!-- STEP IDx -->";
                    txt += Environment.NewLine;
                    txt += "<steps xmlns=" + "\"" + "\"" + ">";
                    txt += Environment.NewLine;
                    txt += "<stepid>" + "x" + "</stepid>";
                }
                txt += Environment.NewLine;
                // stepname follows the same rule: a non-empty tagged value wins, otherwise the
                // name of the diagram, package or element being tested is used.
                tmpTaggedValue = (EA.TaggedValue)testCase.TaggedValues.GetByName("stepname");  // stepname
                if (tmpTaggedValue != null) // has been found
                {
                    if (string.IsNullOrEmpty(tmpTaggedValue.Value)) // step name empty so write the element's name in it
                    {
                        txt += "<stepname>" + srcName + "</stepname>";
                    }
                    else
                    {
                        txt += "<stepname>" + tmpTaggedValue.Value + "</stepname>";
                    }
                }
                else
                {
                    txt += "<stepname>" + srcName + "</stepname>";
                }
            }

            txt += Environment.NewLine;
            // targetguid is always the last line of the header, so callers append targettype and
            // the rest right after it.
            txt += "<targetguid>" + srcGUID + "</targetguid>";
            txt += Environment.NewLine;

            return txt;
        }

        /// <summary>
        /// <para>Title: renderPostConditions</para>
        /// <para>Description: Diagram post conditions - AUTODIAGRAM_PNG.</para>
        /// </summary>
        /// <param name="src"></param>
        /// <param name="type"></param>
        /// <param name="sytazoParams"></param>
        /// <param name="repo"></param>
        /// <returns></returns>
        private string renderPostConditions(Diagram src, common.SytaZoFeaturesMenu type, sytazo.app.SytazoParameters sytazoParams, Repository repo)
        {            
            // Breadcrumb postconditions: one inner block per hyperlink row returned by the query
            // for this diagram and package.
            string txt = "<postconditions>";
            txt += Environment.NewLine;

            // get diagram's hyperlinks
            XmlDocument xmlDoc = new XmlDocument();
            // LoadXml needs the query result to be well-formed XML; it throws an XmlException
            // otherwise, and nothing here catches it.
            xmlDoc.LoadXml(sytazo.tools.sql.QueryManager.Instance.getDiagramHyperlinks(repo, src.DiagramID, src.PackageID));
            // The row path is passed through the DBMS manager's formatColumnName before it is used
            // as the XPath query.
            string queryString = sytazo.tools.sql.QueryManager.Instance.dbmsManager.formatColumnName("//Row");
            XmlNodeList nodes = xmlDoc.SelectNodes(queryString);
            for (int i = 0; i < nodes.Count; i++)
            {
                txt += "	<postconditions>";
                txt += Environment.NewLine;
                txt += "		<field>" + "PDATA1" + "</field>";
                txt += Environment.NewLine;
                txt += "		<type>" + "diagram" + "</type>";
                txt += Environment.NewLine;
                // The guid is a fixed label plus the row index, for example newGuid0, newGuid1,
                // and not an id read from the row.
                txt += "		<guid>" + "newGuid" + i.ToString() + "</guid>";
                txt += Environment.NewLine;
                // The paths start at the document root, so each SelectNodes returns matching nodes
                // of the whole result and Item(i) picks the i-th one, which lines up with row i
                // when each row has one PDATA1, Note and Object_ID.
                txt += "		<value>" + nodes[i].SelectNodes("//PDATA1").Item(i).InnerText + "</value>";
                txt += Environment.NewLine;
                txt += "		<comments>" + "Title: '" + nodes[i].SelectNodes("//Note").Item(i).InnerText + "' - Object ID: " + nodes[i].SelectNodes("//Object_ID").Item(i).InnerText + "</comments>";
                txt += Environment.NewLine;
                txt += "	</postconditions>";
                txt += Environment.NewLine;
            }

            txt += "</postconditions>";

            return txt;
        }

        /// <summary>
        /// <para>Title: renderPostConditions</para>
        /// <para>Description: Diagram post conditions - GenerateAlias.</para>
        /// </summary>
        /// <param name="src"></param>
        /// <param name="field"></param>
        /// <param name="type"></param>
        /// <param name="sytazoParams"></param>
        /// <param name="repo"></param>
        /// <returns></returns>
        private string renderPostConditions(Diagram src, common.EA_ObjectFields field, common.SytaZoFeaturesMenu type, sytazo.app.SytazoParameters sytazoParams, Repository repo)
        {
            // GenerateAlias postconditions: one entry per diagram object, in the order of the
            // diagram's DiagramObjects collection.
            string txt = "<postconditions>";
            txt += Environment.NewLine;

            // get all diagram objects
            foreach (DiagramObject diagramobj in src.DiagramObjects)
            {
                // Each diagram object is resolved to its model element by ElementID so that its
                // type, GUID and Alias can be read.
                Element e = repo.GetElementByID(diagramobj.ElementID);
                txt += renderElementPostConditions(e, diagramobj, field, type, sytazoParams);
            }

            txt += "</postconditions>";

            return txt;
        }

        private string renderElementPostConditions(EA.Element e, DiagramObject diagobj, common.EA_ObjectFields field, common.SytaZoFeaturesMenu type, sytazo.app.SytazoParameters sytazoParams)
        {
            string txt = "";

            // Enum.IsDefined with a string tests for a member name, case-sensitively; element
            // types named in EA_ObjectType_BrowserNotVisible are skipped, and so are packages, and
            // a skipped element adds an empty string.
            if (!Enum.IsDefined(typeof(common.EA_ObjectType_BrowserNotVisible), e.Type))
            {
                if (e.Type != common.EA_ObjectType.Package.ToString())
                {
                    txt += "	<postconditions>";
                    txt += Environment.NewLine;
                    txt += "		<field>" + field.ToString() + "</field>";
                    txt += Environment.NewLine;
                    txt += "		<type>element</type>";
                    txt += Environment.NewLine;
                    txt += "		<guid>" + e.ElementGUID + "</guid>";
                    txt += Environment.NewLine;
                    // The expected value is the Alias the element holds now, so the step records
                    // the current state as its expected result.
                    txt += "		<value>" + e.Alias + "</value>";
                    txt += Environment.NewLine;
                    // The comment records the position the alias order depends on: top for
                    // GENERATE_ALIAS_DIAGRAM_ORDER, left for GENERATE_ALIAS_DIAGRAM_ORDER_1, NONE
                    // for any other menu value; an object with top 150 writes
                    // "<comments>150</comments>".
                    switch (type)
                    {
                        case common.SytaZoFeaturesMenu.GENERATE_ALIAS_DIAGRAM_ORDER:
                            txt += "		<comments>" + diagobj.top.ToString() + "</comments>";
                            break;
                        case common.SytaZoFeaturesMenu.GENERATE_ALIAS_DIAGRAM_ORDER_1:
                            txt += "		<comments>" + diagobj.left.ToString() + "</comments>";
                            break;
                        default:
                            txt += "		<comments>NONE</comments>";
                            break;
                    }
                    txt += Environment.NewLine;
                    txt += "	</postconditions>";
                    txt += Environment.NewLine;
                }
            }

            return txt;
        }

        /// <summary>
        /// Same filter and layout as the diagram-object version, but with no diagram object to
        /// read, the comments line repeats the element's Alias.
        /// </summary>
        private string renderElementPostConditions(EA.Element e, common.EA_ObjectFields field, common.SytaZoFeaturesMenu type, sytazo.app.SytazoParameters sytazoParams)
        {
            string txt = "";

            if (!Enum.IsDefined(typeof(common.EA_ObjectType_BrowserNotVisible), e.Type))
            {
                if (e.Type != common.EA_ObjectType.Package.ToString())
                {
                    txt += "	<postconditions>";
                    txt += Environment.NewLine;
                    txt += "		<field>" + field.ToString() + "</field>";
                    txt += Environment.NewLine;
                    txt += "		<type>element</type>";
                    txt += Environment.NewLine;
                    txt += "		<guid>" + e.ElementGUID + "</guid>";
                    txt += Environment.NewLine;
                    txt += "		<value>" + e.Alias + "</value>";
                    txt += Environment.NewLine;
                    txt += "		<comments>" + e.Alias + "</comments>";
                    txt += Environment.NewLine;
                    txt += "	</postconditions>";
                    txt += Environment.NewLine;
                }
            }

            return txt;
        }

        // ------------------------------------------------

        /// <summary>
        /// <para>Title: renderPostConditions</para>
        /// <para>Description: Element - sorting.</para>
        /// </summary>
        /// <param name="src"></param>
        /// <param name="field"></param>
        /// <param name="type"></param>
        /// <param name="sytazoParams"></param>
        /// <returns></returns>
        private string renderPostConditions(EA.Element src, common.EA_ObjectFields field, common.SortingCriteriaType type, sytazo.app.SytazoParameters sytazoParams)
        {
            // Walks the element's direct children; with SortSubElements set, each child is
            // followed at once by its own children, and deeper levels are never visited.
            string txt = "<postconditions>";
            txt += Environment.NewLine;

            foreach (EA.Element sorted in src.Elements)
            {
                txt += renderElementPostConditions(sorted, field, type, sytazoParams);
                if (sytazoParams.SortByParams.SortSubElements)
                {
                    // scan descendants
                    foreach (EA.Element sublevel in sorted.Elements)
                    {
                        txt += renderElementPostConditions(sublevel, field, type, sytazoParams);
                    }
                }
            }

            txt += "</postconditions>";

            return txt;
        }

        /// <summary>
        /// <para>Title: renderPostConditions</para>
        /// <para>Description: Diagram - sorting.</para>
        /// </summary>
        /// <param name="src"></param>
        /// <param name="field"></param>
        /// <param name="type"></param>
        /// <param name="sytazoParams"></param>
        /// <param name="repo"></param>
        /// <returns></returns>
        private string renderPostConditions(Diagram src, common.EA_ObjectFields field, common.SortingCriteriaType type, sytazo.app.SytazoParameters sytazoParams, Repository repo)
        {
            // Diagram sorting: one entry per diagram object, resolved to its element so the
            // element overload with coordinates can be used.
            string txt = "<postconditions>";
            txt += Environment.NewLine;

            // get all diagram objects
            foreach (DiagramObject diagramobj in src.DiagramObjects)
            {
                Element e = repo.GetElementByID(diagramobj.ElementID);
                txt += renderElementPostConditions(e, diagramobj, field, type, sytazoParams);
            }

            txt += "</postconditions>";

            return txt;
        }

        /// <summary>
        /// <para>Title: renderPostConditions</para>
        /// <para>Description: Package - sorting.</para>
        /// </summary>
        /// <param name="src"></param>
        /// <param name="field"></param>
        /// <param name="type"></param>
        /// <param name="sytazoParams"></param>
        /// <returns></returns>
        private string renderPostConditions(EA.Package src, common.EA_ObjectFields field, common.SortingCriteriaType type, sytazo.app.SytazoParameters sytazoParams)
        {
            // Same walk as the element version but over the package's elements: each direct
            // element, then its children when SortSubElements is set.
            string txt = "<postconditions>";
            txt += Environment.NewLine;

            foreach (EA.Element sorted in src.Elements)
            {
                txt += renderElementPostConditions(sorted, field, type, sytazoParams);
                if (sytazoParams.SortByParams.SortSubElements)
                {
                    // scan descendants
                    foreach (EA.Element sublevel in sorted.Elements)
                    {
                        txt += renderElementPostConditions(sublevel, field, type, sytazoParams);
                    }
                }
            }

            txt += "</postconditions>";

            return txt;
        }

        /// <summary>
        /// Writes the element's TreePos as the expected value; skipped types and packages add
        /// nothing, as in the alias overloads.
        /// </summary>
        private string renderElementPostConditions(EA.Element e, DiagramObject diagobj, common.EA_ObjectFields field, common.SortingCriteriaType type, sytazo.app.SytazoParameters sytazoParams)
        {
            string txt = "";

            if (!Enum.IsDefined(typeof(common.EA_ObjectType_BrowserNotVisible), e.Type))
            {
                if (e.Type != common.EA_ObjectType.Package.ToString())
                {
                    txt += "	<postconditions>";
                    txt += Environment.NewLine;
                    txt += "		<field>" + field.ToString() + "</field>";
                    txt += Environment.NewLine;
                    txt += "		<type>element</type>";
                    txt += Environment.NewLine;
                    txt += "		<guid>" + e.ElementGUID + "</guid>";
                    txt += Environment.NewLine;
                    txt += "		<value>" + e.TreePos.ToString() + "</value>";
                    txt += Environment.NewLine;
                    // Only the diagram-order criteria have coordinates to record: top for
                    // SORT_DIAGRAM_ORDER, left for SORT_DIAGRAM_ORDER_1; every other criterion
                    // writes NONE.
                    switch (type)
                    {
                        case common.SortingCriteriaType.SORT_DIAGRAM_ORDER:
                            txt += "		<comments>" + diagobj.top.ToString() + "</comments>";
                            break;
                        case common.SortingCriteriaType.SORT_DIAGRAM_ORDER_1:
                            txt += "		<comments>" + diagobj.left.ToString() + "</comments>";
                            break;
                        default:
                            txt += "		<comments>NONE</comments>";
                            break;
                    }
                    txt += Environment.NewLine;
                    txt += "	</postconditions>";
                    txt += Environment.NewLine;
                }
            }

            return txt;
        }

        /// <summary>
        /// Non-diagram sorting: TreePos is the expected value and the comment holds the attribute
        /// the chosen criterion sorts by.
        /// </summary>
        private string renderElementPostConditions(EA.Element e, common.EA_ObjectFields field, common.SortingCriteriaType type, sytazo.app.SytazoParameters sytazoParams)
        {
            string txt = "";

            if (!Enum.IsDefined(typeof(common.EA_ObjectType_BrowserNotVisible), e.Type))
            {
                if (e.Type != common.EA_ObjectType.Package.ToString())
                {
                    txt += "	<postconditions>";
                    txt += Environment.NewLine;
                    txt += "		<field>" + field.ToString() + "</field>";
                    txt += Environment.NewLine;
                    txt += "		<type>element</type>";
                    txt += Environment.NewLine;
                    txt += "		<guid>" + e.ElementGUID + "</guid>";
                    txt += Environment.NewLine;
                    txt += "		<value>" + e.TreePos.ToString() + "</value>";
                    txt += Environment.NewLine;
                    switch (type)
                    {
                        case common.SortingCriteriaType.SORT_OBJECTID:
                            txt += "		<comments>" + e.ElementID.ToString() + "</comments>";
                            break;
                        case common.SortingCriteriaType.SORT_ALIAS:
                            txt += "		<comments>" + e.Alias + "</comments>";
                            break;
                        case common.SortingCriteriaType.SORT_NAME:
                            txt += "		<comments>" + e.Name + "</comments>";
                            break;
                        case common.SortingCriteriaType.SORT_STEREOTYPE:
                            txt += "		<comments>" + e.Stereotype + "</comments>";
                            break;
                        case common.SortingCriteriaType.SORT_TV:
                            EA.TaggedValue tVal;
                            // The custom tag name is used only when it is both selected and
                            // non-empty; otherwise the name comes from
                            // PackageSorting.getConstTaggedValueName.
                            if ((sytazoParams.SortByParams.IsCustomTVName) && (!String.IsNullOrEmpty(sytazoParams.SortByParams.CustomTVName)))
                            {
                                tVal = (EA.TaggedValue)e.TaggedValues.GetByName(sytazoParams.SortByParams.CustomTVName);
                            }
                            else
                            {
                                sytazo.app.sorting.IPackageSorting packageSorting = new sytazo.app.sorting.PackageSorting();
                                tVal = (EA.TaggedValue)e.TaggedValues.GetByName(packageSorting.getConstTaggedValueName());
                                packageSorting = null;
                            }
                            // An element without the tagged value gets NONE, the same text as for
                            // criteria with nothing to record.
                            if (tVal != null)
                            {
                                txt += "		<comments>" + tVal.Value + "</comments>";
                            }
                            else
                            {
                                txt += "		<comments>" + "NONE" + "</comments>";
                            }
                            tVal = null;
                            break;
                        default:
                            txt += "		<comments>NONE</comments>";
                            break;
                    }
                    txt += Environment.NewLine;
                    txt += "	</postconditions>";
                    txt += Environment.NewLine;
                }
            }

            return txt;
        }

        // ------------------------------------------------

        /// <summary>
        /// <para>Title: renderSettings</para>
        /// <para>Description: Write the data in appropriate format to test step file.</para>
        /// </summary>
        /// <param name="sytazoParams"></param>
        /// <returns></returns>
        private string renderSettings(sytazo.app.SytazoParameters sytazoParams)
        {
            // Writes three settings groups in a fixed order (generate alias, sort by, breadcrumb);
            // bools go through ToString().ToLower() so they appear as true or false rather than
            // True or False.
            string txt = "<settings_groups>";
            txt += Environment.NewLine;
            txt += "  <name>" + "generate alias" + "</name>";
            txt += Environment.NewLine;
            txt += renderSettingContent("selectedradioprefixtext", sytazoParams.GenAliasParams.IsTextPrefixSelected.ToString().ToLower(), "bool");
            txt += renderSettingContent("radioprefixtext", sytazoParams.GenAliasParams.PrefixText, "string");
            txt += renderSettingContent("selectedradioprefixtypetext", sytazoParams.GenAliasParams.IsElementTypeAndTextPrefixSelected.ToString().ToLower(), "bool");
            txt += renderSettingContent("selectedradioprefixelementtype", sytazoParams.GenAliasParams.IsElementTypePrefixSelected.ToString().ToLower(), "bool");
            // selectedradioprefixnone: writes true value if none of the above values are true
            if ((!sytazoParams.GenAliasParams.IsTextPrefixSelected) &&
                (!sytazoParams.GenAliasParams.IsElementTypePrefixSelected) &&
                (!sytazoParams.GenAliasParams.IsElementTypeAndTextPrefixSelected))
            {
                txt += renderSettingContent("selectedradioprefixnone", "true", "bool");
            }
            else
            {
                txt += renderSettingContent("selectedradioprefixnone", "false", "bool");
            }
            // Numeric settings are written with plain ToString under the int tag and are not
            // lowercased.
            txt += renderSettingContent("leadingzeros", sytazoParams.GenAliasParams.LeadingZeros.ToString(), "int");
            txt += renderSettingContent("selectedautoleadingzeros", sytazoParams.GenAliasParams.AutoLeadingZerosEnabled.ToString().ToLower(), "bool");
            txt += renderSettingContent("startingnumber", sytazoParams.GenAliasParams.StartingNumber.ToString(), "int");
            txt += renderSettingContent("selectedincrementstartingnumber", sytazoParams.GenAliasParams.IncrementStartingNumber.ToString().ToLower(), "bool");
            txt += renderSettingContent("selectedobjecttype", sytazoParams.GenAliasParams.SelectedObjectType, "string");
            // Only ABORT, IGNORE and INCLUDE are written; any other option leaves
            // diagramgenaliasfilteringoptions out of the group entirely.
            if (sytazoParams.GenAliasParams.ElementsOption == common.DiagramGenAliasFilteringOptions.ABORT)
            {
                txt += renderSettingContent("diagramgenaliasfilteringoptions", "ABORT", "string");
            }
            else if (sytazoParams.GenAliasParams.ElementsOption == common.DiagramGenAliasFilteringOptions.IGNORE)
            {
                txt += renderSettingContent("diagramgenaliasfilteringoptions", "IGNORE", "string");
            }
            else if (sytazoParams.GenAliasParams.ElementsOption == common.DiagramGenAliasFilteringOptions.INCLUDE)
            {
                txt += renderSettingContent("diagramgenaliasfilteringoptions", "INCLUDE", "string");
            }
            // The suffix settings are written in a different order from the prefix ones (text,
            // element type, none, type and text, selected text), and the output follows this
            // order.
            txt += renderSettingContent("radiosuffixtext", sytazoParams.GenAliasParams.SuffixText, "string");
            txt += renderSettingContent("selectedradiosuffixelementtype", sytazoParams.GenAliasParams.IsElementTypeSuffixSelected.ToString().ToLower(), "bool");
            // selectedradiosuffixnone: writes true value if none of the above values are true
            if ((!sytazoParams.GenAliasParams.IsTextSuffixSelected) &&
                (!sytazoParams.GenAliasParams.IsElementTypeSuffixSelected) &&
                (!sytazoParams.GenAliasParams.IsElementTypeAndTextSuffixSelected))
            {
                txt += renderSettingContent("selectedradiosuffixnone", "true", "bool");
            }
            else
            {
                txt += renderSettingContent("selectedradiosuffixnone", "false", "bool");
            }
            txt += renderSettingContent("selectedradiosuffixtypetext", sytazoParams.GenAliasParams.IsElementTypeAndTextSuffixSelected.ToString().ToLower(), "bool");
            txt += renderSettingContent("selectedradiosuffixtext", sytazoParams.GenAliasParams.IsTextSuffixSelected.ToString().ToLower(), "bool");
            txt += "</settings_groups>";
            txt += Environment.NewLine;

            // next section
            txt += "<settings_groups>";
            txt += Environment.NewLine;
            txt += "  <name>" + "sort by" + "</name>";
            txt += Environment.NewLine;
            txt += renderSettingContent("sortintinstringvalues", sytazoParams.SortByParams.IsSortIntInStringValues.ToString().ToLower(), "bool");
            txt += renderSettingContent("issortnumberingseq", sytazoParams.SortByParams.IsSortNumberingSeq.ToString().ToLower(), "bool");
            txt += renderSettingContent("isignoreexternaletsdiagsorting", sytazoParams.SortByParams.IsIgnoreExternalEts.ToString().ToLower(), "bool");
            txt += renderSettingContent("issortingcasesensitive", sytazoParams.SortByParams.IsSortingCaseSensitive.ToString().ToLower(), "bool");
            txt += renderSettingContent("includepackagetree", sytazoParams.SortByParams.IncludePackageTree.ToString().ToLower(), "bool");
            txt += renderSettingContent("sortsubelements", sytazoParams.SortByParams.SortSubElements.ToString().ToLower(), "bool");
            txt += renderSettingContent("customtvname", sytazoParams.SortByParams.CustomTVName, "string");
            txt += renderSettingContent("customtvselected", sytazoParams.SortByParams.IsCustomTVName.ToString().ToLower(), "bool");
            // Only the four created or modified date options are written; any other value leaves
            // diagramsortingoption out of the sort by group.
            if (sytazoParams.SortByParams.DiagramSortingOption == common.DiagramSortingOptions.CreatedDate_Asc)
            {
                txt += renderSettingContent("diagramsortingoption", "CreatedDate_Asc", "string");
            }
            else if (sytazoParams.SortByParams.DiagramSortingOption == common.DiagramSortingOptions.CreatedDate_Desc)
            {
                txt += renderSettingContent("diagramsortingoption", "CreatedDate_Desc", "string");
            }
            else if (sytazoParams.SortByParams.DiagramSortingOption == common.DiagramSortingOptions.ModifiedDate_Asc)
            {
                txt += renderSettingContent("diagramsortingoption", "ModifiedDate_Asc", "string");
            }
            else if (sytazoParams.SortByParams.DiagramSortingOption == common.DiagramSortingOptions.ModifiedDate_Desc)
            {
                txt += renderSettingContent("diagramsortingoption", "ModifiedDate_Desc", "string");
            }

            txt += "</settings_groups>";
            txt += Environment.NewLine;

            // next section
            txt += "<settings_groups>";
            txt += Environment.NewLine;
            txt += "  <name>" + "breadcrumb" + "</name>";
            txt += Environment.NewLine;
            // The breadcrumb group ends without a trailing newline; each caller appends one after
            // renderSettings.
            txt += renderSettingContent("iscompositeelementsenabled", sytazoParams.BCrumbParams.IsCompositeElementsEnabled.ToString().ToLower(), "bool");
            txt += renderSettingContent("ishyperlinksenabled", sytazoParams.BCrumbParams.IsHyperlinksEnabled.ToString().ToLower(), "bool");
            txt += renderSettingContent("isnavcellsenabled", sytazoParams.BCrumbParams.IsNavCellsEnabled.ToString().ToLower(), "bool");
            txt += renderSettingContent("ispackagesenabled", sytazoParams.BCrumbParams.IsPackagesEnabled.ToString().ToLower(), "bool");
            txt += "</settings_groups>";

            return txt;
        }

        /// <summary>
        /// Writes one settings entry whose value element depends on type: bool gives bValue, string
        /// gives sValue, int gives iValue. The comparisons are exact, so any other type string
        /// writes no value element, only an empty line. For example ("startingnumber", "1", "int")
        /// writes name startingnumber, type int and iValue 1.
        /// </summary>
        private string renderSettingContent(string settingName, string settingValue, string type)
        {
            string txt = "	<settings>";
            txt += Environment.NewLine;
            txt += "		<name>" + settingName + "</name>";
            txt += Environment.NewLine;
            txt += "		<type>" + type + "</type>";
            txt += Environment.NewLine;
            if (type == "bool")
            {
                txt += "		<bValue>" + settingValue + "</bValue>";
            }
            if (type == "string")
            {
                txt += "		<sValue>" + settingValue + "</sValue>";
            }
            if (type == "int")
            {
                txt += "		<iValue>" + settingValue + "</iValue>";
            }
            txt += Environment.NewLine;
            txt += "	</settings>";
            txt += Environment.NewLine;

            return txt;
        }
    }


}
