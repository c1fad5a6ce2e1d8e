// Replacement for the outside eaTests framework (not available): written from sytaZo's callers only.
using System;
using System.Linq;
using System.Xml;
using eatests.postcons;
using eatests.settings;
using eatests.tools.parameters;

namespace eatests.testfile
{
    /// <summary>
    /// Singleton: reads the XML of a test file (elements matched by local name, in any namespace)
    /// </summary>
    internal sealed class TestfileHelper
    {
        private static readonly TestfileHelper instance = new TestfileHelper();

        private TestfileHelper()
        {
        }

        public static TestfileHelper Instance
        {
            get { return instance; }
        }

        public TestCase processTestStepContent(string content)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(content);

            TestCase testCase = new TestCase();
            foreach (XmlElement stepNode in Children(doc.DocumentElement, "steps"))
            {
                TestCaseSteps step = new TestCaseSteps
                {
                    stepid = Text(stepNode, "stepid"),
                    stepname = Text(stepNode, "stepname"),
                    targetguid = Text(stepNode, "targetguid"),
                    targettype = Text(stepNode, "targettype"),
                    methodtype = Text(stepNode, "methodtype")
                };
                foreach (XmlElement group in Children(stepNode, "settings_groups"))
                {
                    foreach (XmlElement setting in Children(group, "settings"))
                    {
                        string type = Text(setting, "type").Trim().ToLowerInvariant();
                        string valueName = type == "bool" ? "bValue" : type == "int" ? "iValue" : "sValue";
                        step.settings.Add(new AddinSettings(Text(group, "name").Trim(), Text(setting, "name").Trim(), Text(setting, valueName)));
                    }
                }
                foreach (XmlElement parameters in Children(stepNode, "parameters"))
                {
                    foreach (XmlElement parameter in parameters.ChildNodes.OfType<XmlElement>())
                    {
                        int order;
                        int.TryParse(Text(parameter, "order").Trim(), out order);
                        step.parameters.Add(new TestParameter { Kind = parameter.LocalName, Order = order, Value = Text(parameter, "value") });
                    }
                }
                foreach (XmlElement container in Children(stepNode, "postconditions"))
                {
                    foreach (XmlElement p in Children(container, "postconditions"))
                    {
                        step.postconditions.Add(new TestEAObject(Text(p, "field").Trim(), Text(p, "type").Trim(), Text(p, "guid").Trim(),
                            Text(p, "value"), Text(p, "comments")));
                    }
                }
                testCase.steps.Add(step);
            }
            if (testCase.steps.Count == 0)
            {
                throw new Exception("no <steps> in test file");
            }
            return testCase;
        }

        private static XmlElement[] Children(XmlElement parent, string localName)
        {
            return parent.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == localName).ToArray();
        }

        private static string Text(XmlElement parent, string localName)
        {
            XmlElement child = Children(parent, localName).FirstOrDefault();
            return child == null ? "" : child.InnerText;
        }
    }
}
