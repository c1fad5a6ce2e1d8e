/*
 * Reports an element's attribute, method or connector count from its collections, paired with its
 * stereotype and, except for methods, its type; the repository argument is not read.
 */
using EA;
using System;
using sytazo.common;

namespace sytazo.app.stats
{
    class ElementStats : IElementStats
    {
        public common.Triple<Int32, String, String> countElementAttributes(Repository repository, Element element)
        {
            // Triple fields: t is the count, x the stereotype, y the type.
            return new Triple<Int32, String, String> { t = element.Attributes.Count, x = element.Stereotype, y = element.Type };
        }

        public Tuple<Int32, String> countElementMethods(Repository repository, Element element)
        {
            return new Tuple<Int32, String>(element.Methods.Count, element.Stereotype);
        }

        public common.Triple<Int32, String, String> countElementRelations(Repository repository, Element element)
        {
            return new Triple<Int32, String, String> { t = element.Connectors.Count, x = element.Stereotype, y = element.Type };
        }
    }
}
