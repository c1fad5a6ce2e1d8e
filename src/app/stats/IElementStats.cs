/*
 * Declares statistics for one element: the attribute and relation methods return an int with two
 * strings, and the method count returns an int with one string.
 */
namespace sytazo.app.stats
{
    using EA;
    using System;

    interface IElementStats
    {
        common.Triple<Int32, String, String> countElementAttributes(Repository repository, Element element);
        Tuple<Int32, String> countElementMethods(Repository repository, Element element);
        common.Triple<Int32, String, String> countElementRelations(Repository repository, Element element);
    }
}
