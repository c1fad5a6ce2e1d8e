// Replacement for the outside eaTests framework (not available): written from sytaZo's callers only.
using System.Collections.Generic;

namespace eatests.scenarios
{
    /// <summary>
    /// Base of an add-in's test scenarios: the state the add-in's subclass reads the scenario into and runs it from
    /// </summary>
    internal abstract class TestScenarios
    {
        protected List<eatests.cases.TestCase> Tests;
        protected EA.Repository _repo;
        protected sytazo.tools.file.IFileManager _fileManager;
        protected string _fileContent;
        protected bool _isValid;
        protected string _testRunPrefix;
        protected EA.Package _testrunsPackage;
        protected EA.Package _resultsPackage;

        protected TestScenarios(EA.Repository repository, string fileName, string fileExtension, string filePath, bool flag)
        {
            _repo = repository;
            Tests = new List<eatests.cases.TestCase>();
            _testRunPrefix = "Test Run_";
            _isValid = false;
        }

        protected EA.Repository Repo
        {
            get { return _repo; }
        }

        public abstract void initializeTests();

        public abstract bool runTest(int caseNumber);

        public abstract bool runTests();
    }
}
