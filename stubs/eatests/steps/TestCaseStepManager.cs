// Replacement for the outside eaTests framework (not available): written from sytaZo's callers only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using eatests.postcons;
using eatests.tools.parameters;

namespace eatests.steps
{
    /// <summary>
    /// Runs the steps of a test case: the add-in's subclass runs each step; this base builds its parameters,
    /// checks its postconditions against the model and records one result element per step
    /// </summary>
    internal abstract class TestCaseStepManager
    {
        private readonly EA.Repository _repo;
        private readonly EA.Package _resultsPackage;
        private List<Object> _parameters = new List<Object>();

        protected TestCaseStepManager(EA.Repository repo, EA.Package seqDiagramCasepkg, string addinName, bool flag)
        {
            _repo = repo;
            _resultsPackage = seqDiagramCasepkg;
        }

        protected TestCaseStepManager(EA.Repository repo, string addinName, bool flag) : this(repo, null, addinName, flag)
        {
        }

        protected EA.Repository Repo
        {
            get { return _repo; }
        }

        public bool runTests(TestCaseStep step)
        {
            return runTests(step, false);
        }

        public abstract bool runTests(TestCaseStep step, bool IsLastStep);

        protected void initializeParameters(TestCaseStep step)
        {
            List<Object> parameters = new List<Object>();
            foreach (TestParameter p in step.Parameters)
            {
                switch (p.Kind)
                {
                    case "repo": parameters.Add(bool.Parse(p.Value.Trim()) ? _repo : null); break;
                    case "bools": parameters.Add(bool.Parse(p.Value.Trim())); break;
                    default: parameters.Add(p.Value); break;
                }
            }
            _parameters = parameters;
        }

        protected List<Object> getParameterList()
        {
            return _parameters;
        }

        protected bool checkPostConditions(TestCaseStep step, string runTestResult)
        {
            return record(step, runTestResult, step.GetPostconditions().Select(p => checkModel(step, p)).ToList());
        }

        protected bool checkPostConditions(TestCaseStep step, string realTargetName, string runTestResult)
        {
            const string matching = "MatchingGuidValueComment";
            List<string[]> checks = step.GetPostconditions().Where(p => !(p.Field == matching && p.Type == "other"))
                .Select(p => checkModel(step, p)).ToList();
            List<string> expected = step.GetPostconditions().Where(p => p.Field == matching && p.Type == "other")
                .Select(p => triple(p.Guid, p.Targetvalue, p.Comments)).OrderBy(t => t).ToList();
            List<string> actual = new List<string>();
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(runTestResult);
                foreach (XmlNode n in doc.SelectNodes("//postcondition"))
                {
                    actual.Add(triple(n.SelectSingleNode("guid")?.InnerText, n.SelectSingleNode("value")?.InnerText, n.SelectSingleNode("comments")?.InnerText));
                }
            }
            catch (Exception)
            {
                actual.Add("(no postcondition XML)");
            }
            actual.Sort();
            if (expected.Count > 0 || actual.Count > 0)
            {
                checks.Add(new[] { matching, "other", "*", string.Join(", ", expected), string.Join(", ", actual),
                    expected.SequenceEqual(actual) ? "OK" : "KO" });
            }
            return record(step, realTargetName, checks);
        }

        private static string triple(string guid, string value, string comments)
        {
            return "(" + (guid ?? "").Trim() + ";" + (value ?? "").Trim() + ";" + (comments ?? "").Trim() + ")";
        }

        /// <summary>field | type | guid | expected | actual | OK or KO</summary>
        private string[] checkModel(TestCaseStep step, TestEAObject p)
        {
            string actual = null;
            try
            {
                if (p.Type == "element")
                {
                    EA.Element e = _repo.GetElementByGuid(p.Guid);
                    if (e != null)
                    {
                        switch (p.Field)
                        {
                            case "TPos": actual = e.TreePos.ToString(); break;
                            case "Alias": actual = e.Alias; break;
                            case "Stereotype": actual = e.Stereotype; break;
                        }
                    }
                }
                else if (p.Type == "diagram" && p.Field == "PDATA1")
                {
                    EA.Diagram d = _repo.GetDiagramByGuid(step.GetTargetGUID());
                    foreach (EA.DiagramObject o in d.DiagramObjects)
                    {
                        if (_repo.GetElementByID(o.ElementID)[0].Trim() == (p.Targetvalue ?? "").Trim())
                        {
                            actual = p.Targetvalue;
                        }
                    }
                }
            }
            catch (Exception)
            {
                actual = null;
            }
            bool ok = actual != null && actual.Trim() == (p.Targetvalue ?? "").Trim();
            return new[] { p.Field, p.Type, p.Guid, p.Targetvalue, actual ?? "(not found)", ok ? "OK" : "KO" };
        }

        private bool record(TestCaseStep step, string targetName, List<string[]> checks)
        {
            bool passed = checks.All(c => c[5] == "OK");
            if (_resultsPackage != null)
            {
                List<string> lines = new List<string>
                {
                    "target: " + targetName,
                    "method: " + step.GetMainMethod().Methodname,
                    "parameters: " + string.Join("; ", _parameters.Select(o => o is EA.Repository ? "Repository" : Convert.ToString(o)))
                };
                lines.AddRange(checks.Select(c => string.Join(" | ", c)));
                if (checks.Count == 0)
                {
                    lines.Add("no postcondition to check");
                }
                EA.Element result = _resultsPackage.Elements.AddNew(step.GetStepID() + " - " + step.GetStepName() + " : " + (passed ? "PASSED" : "FAILED"), "Object");
                result.Notes = string.Join(Environment.NewLine, lines);
                result.Update();
            }
            return passed;
        }
    }
}
