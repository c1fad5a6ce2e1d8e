// Replacement for the outside eaTests framework (not available): written from sytaZo's callers only.
using System.Collections.Generic;
using eatests.common;
using eatests.postcons;
using eatests.settings;
using eatests.tools.parameters;

namespace eatests.steps
{
    /// <summary>
    /// One checked step of a test case: target, method, settings, parameters and postconditions
    /// </summary>
    internal class TestCaseStep
    {
        private readonly int _stepID;
        private readonly string _stepName;
        private readonly string _targetGUID;
        private readonly TestEATypes _targetType;
        private readonly TestMethod _mainMethod;
        private readonly List<AddinSettings> _settings;
        private readonly List<TestEAObject> _postconditions;

        public TestCaseStep(int stepID, string stepName, string targetGUID, TestEATypes targetType, TestMethod mainMethod,
            List<AddinSettings> settings, List<TestParameter> parameters, List<TestEAObject> postconditions)
        {
            _stepID = stepID;
            _stepName = stepName;
            _targetGUID = targetGUID;
            _targetType = targetType;
            _mainMethod = mainMethod;
            _settings = settings;
            Parameters = parameters;
            _postconditions = postconditions;
        }

        /// <summary>The parameters, sorted by their order</summary>
        internal List<TestParameter> Parameters { get; }

        public int GetStepID() { return _stepID; }
        public string GetStepName() { return _stepName; }
        public string GetTargetGUID() { return _targetGUID; }
        public TestEATypes GetTargetType() { return _targetType; }
        public TestMethod GetMainMethod() { return _mainMethod; }
        public IEnumerable<AddinSettings> GetSettings() { return _settings; }
        public IEnumerable<TestEAObject> GetPostconditions() { return _postconditions; }
    }
}
