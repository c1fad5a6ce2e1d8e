/*
 * Lets an outside test harness run add-in operations by naming a test in a string. The public
 * RunTest converts the harness's TestEATypes value into the add-in's enum with the same members
 * and passes everything to the private RunTest. That method takes the repository out of the
 * untyped parameter list, looks up the target by GUID and returns a string. For most tests the
 * string is the target's name; for FIND_IN_DIAG it is an XML list of postconditions. A null or
 * unknown test name gives an empty string.
 */
using eatests.facade;
using System;
using System.Collections.Generic;
using sytazo.app;
using sytazo.app.breadcrumb;
using EA;
using sytazo;
using sytazo.common;
using sytazo.tools.parameters;

namespace sytazo.addintests.facade
{
    class AddinFacadeManager : IAddinFacadeManager
    {
        public string RunTest(String targetGUID, eatests.common.TestEATypes targetType, String testtype, List<object> paramsList)
        {
            //copied but modified to use enums that are matching the enums used by sytazo this was causing problems
            // since enum has to match exactly including name of enum and namespace it is in
            common.TestEATypes adjustedEnum = common.TestEATypes.PACKAGE;

            switch (targetType)
            {
                case eatests.common.TestEATypes.DIAGRAM:
                    adjustedEnum = common.TestEATypes.DIAGRAM;
                    break;
                case eatests.common.TestEATypes.ELEMENT:
                    adjustedEnum = common.TestEATypes.ELEMENT;
                    break;
                case eatests.common.TestEATypes.PACKAGE:
                    adjustedEnum = common.TestEATypes.PACKAGE;
                    break;
                // Any value other than the three listed keeps the PACKAGE value set above.
                default:
                    break;
            }

            // Overload resolution picks the private method here because adjustedEnum has the
            // add-in's enum type.
            return RunTest(targetGUID, adjustedEnum, testtype, paramsList);
        }

        /// <summary>
        /// Where the repository sits in paramsList depends on the test. It is at index 1 for the
        /// sorting, alias and breadcrumb tests, where index 0 holds a menu value, and at index 0
        /// for FIND_IN_DIAG and both SYSML cases. A list too short for the index used throws, and a
        /// null testtype skips the switch entirely.
        /// </summary>
        private string RunTest(String targetGUID, common.TestEATypes targetType, String testtype, List<object> paramsList)
        {
            // Stays empty when testtype matches no case.
            string origName = "";
            EA.Repository repository=null;
            EA.Element element;
            EA.Package package;
            EA.Diagram diagram;

            if (testtype != null)
            {
                switch (testtype)
                {
                    // Returns the package's name; it also loads the add-in parameters for this
                    // repository when the first parameter reads as SORT_TGV.
                    case "PackageSorting":
                        repository = (EA.Repository)paramsList[1];
                        package = repository.GetPackageByGuid(targetGUID);
                        origName = package.Name;

                        // Both sides are compared as text, so paramsList[0] may be the menu enum
                        // value itself or its name.
                        if (paramsList[0].ToString() == SytaZoFeaturesMenu.SORT_TGV.ToString())
                        {
                            new SytaZoParametersManager(repository).GetSytazoParameters();
                        }

                        break;

                    case "ElementSorting":
                        repository = (EA.Repository)paramsList[1];
                        element = repository.GetElementByGuid(targetGUID);
                        origName = element.Name;

                        if (paramsList[0].ToString() == SytaZoFeaturesMenu.SORT_TGV.ToString())
                        {
                            new SytaZoParametersManager(repository).GetSytazoParameters();
                        }
                        break;

                    case "DiagramSorting":
                        repository = (EA.Repository)paramsList[1];
                        diagram = repository.GetDiagramByGuid(targetGUID);
                        origName = diagram.Name;
                        break;

                    // The third parameter is cast to string, so any other non-null type there
                    // throws InvalidCastException.
                    case "GenerateAlias":
                        repository = (EA.Repository)paramsList[1];
                        string allDiagrams = (String)paramsList[2];

                        diagram = repository.GetDiagramByGuid(targetGUID);
                        origName = diagram.Name;
                        break;

                    // Only the diagram's name is fetched; no trail is built here.
                    case "Breadcrumb":
                        repository = (EA.Repository)paramsList[1];

                        diagram = repository.GetDiagramByGuid(targetGUID);
                        origName = diagram.Name;

                        break;

                    // The result is an XML string, not a name: it holds one postcondition per pair
                    // that PopulateLists puts into the six lists, wrapped in a postconditions
                    // root.
                    case "FIND_IN_DIAG":
                        repository = (EA.Repository)paramsList[0];
                        element = repository.GetElementByGuid(targetGUID);

                        origName = "<postconditions>";
                        SytaZoElement eaElem = new SytaZoElement();
                        List<Tuple<int, int>> conList = new List<Tuple<int, int>>();
                        List<Tuple<int, int>> classList = new List<Tuple<int, int>>();
                        List<Tuple<int, int>> instList = new List<Tuple<int, int>>();
                        List<Tuple<int, int>> objectList = new List<Tuple<int, int>>();
                        List<Tuple<int, int>> imgList = new List<Tuple<int, int>>();
                        List<Tuple<int, int>> dirImgList = new List<Tuple<int, int>>();

                        // PopulateLists fills the six lists passed in. They start empty, so if all
                        // of them stay empty the result is just
                        // "<postconditions></postconditions>".
                        eaElem.PopulateLists(repository, element, conList, classList, instList, objectList, imgList, dirImgList);

                        // Each pair becomes one postcondition, with Item1 in guid, Item2 in value
                        // and the row type's enum name in comments; for example, the pair (12, 34)
                        // here gives <guid>12</guid><value>34</value><comments>Link</comments>.
                        for (int j = 0; j < conList.Count; j++)
                        {
                            origName += "<postcondition><field>MatchingGuidValueComment</field>" + 
                                "<type>other</type><guid>" + conList[j].Item1 + 
                                "</guid><value>" + conList[j].Item2 + "</value>" + 
                                "<comments>" + common.RowType.Link.ToString() + "</comments></postcondition>";
                        }
                        for (int j = 0; j < classList.Count; j++)
                        {
                            origName += "<postcondition><field>MatchingGuidValueComment</field>" + 
                                "<type>other</type><guid>" + classList[j].Item1 + 
                                "</guid><value>" + classList[j].Item2 + "</value>" + 
                                "<comments>" + common.RowType.Classifier.ToString() + "</comments></postcondition>";
                        }
                         for (int j = 0; j < instList.Count; j++)
                        {
                            origName += "<postcondition><field>MatchingGuidValueComment</field>" + 
                                "<type>other</type><guid>" + instList[j].Item1 + 
                                "</guid><value>" + instList[j].Item2 + "</value>" + 
                                "<comments>" + common.RowType.Instance_Of.ToString() + "</comments></postcondition>";
                        }
                        // objectList pairs carry the Image_Asset row type.
                        for (int j = 0; j < objectList.Count; j++)
                        {
                            origName += "<postcondition><field>MatchingGuidValueComment</field>" + 
                                "<type>other</type><guid>" + objectList[j].Item1 + 
                                "</guid><value>" + objectList[j].Item2 + "</value>" + 
                                "<comments>" + common.RowType.Image_Asset.ToString() + "</comments></postcondition>";
                        }
                        // imgList pairs carry Image_Asset_Classifier.
                        for (int j = 0; j < imgList.Count; j++)
                        {
                            origName += "<postcondition><field>MatchingGuidValueComment</field>" + 
                                "<type>other</type><guid>" + imgList[j].Item1 + 
                                "</guid><value>" + imgList[j].Item2 + "</value>" + 
                                "<comments>" + common.RowType.Image_Asset_Classifier.ToString() + "</comments></postcondition>";
                        }
                        // dirImgList pairs carry Flow, and the root closes once all six lists are
                        // written.
                        for (int j = 0; j < dirImgList.Count; j++)
                        {
                            origName += "<postcondition><field>MatchingGuidValueComment</field>" + 
                                "<type>other</type><guid>" + dirImgList[j].Item1 + 
                                "</guid><value>" + dirImgList[j].Item2 + "</value>" + 
                                "<comments>" + common.RowType.Flow.ToString() + "</comments></postcondition>";
                        }
                        origName += "</postconditions>";
                        break;

                    // Loads the SysML IBD stereotype mappings with an empty second argument, then
                    // returns the package's name.
                    case "SYSML_IBD_SYNC":
                        repository = (EA.Repository)paramsList[0];
                        sytazo.app.SytaZoPackage pkgSync = new sytazo.app.SytaZoPackage();

                        package = repository.GetPackageByGuid(targetGUID);
                        origName = package.Name;

                        pkgSync.getSysMLIBDStereotypeMappings(repository, "");

                        break;

                    // Only looks up the package and returns its name.
                    case "SYSML_IBD_SYNC_CLEAR":
                        repository = (EA.Repository)paramsList[0];

                        package = repository.GetPackageByGuid(targetGUID);
                        origName = package.Name;

                        break;
                }
            }
            return origName;
        }
    }
}
