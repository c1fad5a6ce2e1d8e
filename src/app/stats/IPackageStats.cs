/*
 * Declares package statistics that return lists of triples made of an int and two strings. The
 * elementStats flag is passed to both methods.
 */
namespace sytazo.app.stats
{
    using EA;
    using System;
    using System.Collections.Generic;

    interface IPackageStats
    {
        List<common.Triple<Int32, String, String>> countPackageElements(Repository repository, Package package, Boolean elementStats);
        List<common.Triple<Int32, String, String>> countPackageClassAttributes(Repository repository, Package package, Boolean elementStats);
    }
}
