// Replacement for the outside eaTests framework (not available): written from sytaZo's callers only.
using System;
using System.Collections.Generic;
using System.Linq;
using eatests.common;
using eatests.steps;
using eatests.testfile;
using eatests.tools.parameters;

namespace eatests.cases
{
    /// <summary>
    /// Turns the raw steps of a test file into checked test steps
    /// </summary>
    internal class TestCaseManager
    {
        private static readonly string[] ParameterKinds = { "menus", "repo", "strs", "bools" };
        private readonly bool _verbose;

        public TestCaseManager(bool flag)
        {
            _verbose = flag;
        }

        public eatests.cases.TestCase convertToTestCase(eatests.testfile.TestCase source, EA.Repository repository)
        {
            List<TestCaseStep> steps = new List<TestCaseStep>();
            foreach (TestCaseSteps raw in source.steps)
            {
                int stepID;
                if (!int.TryParse(raw.stepid.Trim(), out stepID))
                {
                    throw new FormatException("stepid '" + raw.stepid.Trim() + "' of step '" + raw.stepname + "' is not an integer");
                }
                TestEATypes targetType;
                switch (raw.targettype.Trim().ToLowerInvariant())
                {
                    case "element": targetType = TestEATypes.ELEMENT; break;
                    case "package": targetType = TestEATypes.PACKAGE; break;
                    case "diagram": targetType = TestEATypes.DIAGRAM; break;
                    default: throw new Exception("targettype '" + raw.targettype + "' of step " + stepID + " is not package, element or diagram");
                }
                if (string.IsNullOrWhiteSpace(raw.methodtype))
                {
                    throw new Exception("methodtype missing in step " + stepID);
                }
                List<TestParameter> parameters = raw.parameters.OrderBy(p => p.Order).ToList();
                for (int i = 0; i < parameters.Count; i++)
                {
                    if (parameters[i].Order != i + 1)
                    {
                        throw new Exception("parameter orders of step " + stepID + " are not 1.." + parameters.Count);
                    }
                    if (!ParameterKinds.Contains(parameters[i].Kind))
                    {
                        throw new Exception("parameter kind '" + parameters[i].Kind + "' of step " + stepID + " is unknown");
                    }
                }
                string targetGUID = raw.targetguid.Trim();
                if (!TargetExists(repository, targetType, targetGUID))
                {
                    throw new Exception("target " + targetGUID + " of step " + stepID + " not found");
                }
                if (_verbose)
                {
                    repository.WriteOutput("eaTests", "step " + stepID + " '" + raw.stepname + "' checked: " + targetType + " " + targetGUID + ", " + raw.methodtype.Trim(), 0);
                }
                steps.Add(new TestCaseStep(stepID, raw.stepname, targetGUID, targetType, new TestMethod(raw.methodtype.Trim()),
                    raw.settings, parameters, raw.postconditions));
            }
            return new eatests.cases.TestCase(steps);
        }

        private static bool TargetExists(EA.Repository repository, TestEATypes targetType, string guid)
        {
            try
            {
                switch (targetType)
                {
                    case TestEATypes.PACKAGE: return repository.GetPackageByGuid(guid) != null;
                    case TestEATypes.ELEMENT: return repository.GetElementByGuid(guid) != null;
                    default: return repository.GetDiagramByGuid(guid) != null;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
