// Replacement for the outside eaTests framework (not available): written from sytaZo's callers only.
using System.Collections.Generic;
using eatests.postcons;
using eatests.settings;
using eatests.tools.parameters;

namespace eatests.testfile
{
    /// <summary>
    /// A test file as read: its steps, in file order
    /// </summary>
    internal class TestCase
    {
        public List<TestCaseSteps> steps = new List<TestCaseSteps>();
    }

    /// <summary>
    /// One raw step of a test file
    /// </summary>
    internal class TestCaseSteps
    {
        public string stepid;
        public string stepname;
        public string targetguid;
        public string targettype;
        public string methodtype;
        public List<AddinSettings> settings = new List<AddinSettings>();
        public List<TestParameter> parameters = new List<TestParameter>();
        public List<TestEAObject> postconditions = new List<TestEAObject>();
    }
}
