// Replacement for the outside eaTests framework (not available): written from sytaZo's callers only.
using System.Collections.Generic;
using eatests.steps;

namespace eatests.cases
{
    /// <summary>
    /// A test case: its steps in run order
    /// </summary>
    internal class TestCase
    {
        private readonly List<TestCaseStep> _steps;

        public TestCase(List<TestCaseStep> steps)
        {
            _steps = steps;
        }

        public int stepCount()
        {
            return _steps.Count;
        }

        public TestCaseStep getStep(int index)
        {
            return _steps[index];
        }
    }
}
