// Replacement for the outside eaTests framework (not available): written from sytaZo's callers only.
using System;
using System.Collections.Generic;

namespace eatests.facade
{
    /// <summary>
    /// The add-in's entry point for a test step: runs the method on the target and returns what the postconditions check
    /// </summary>
    internal interface IAddinFacadeManager
    {
        string RunTest(String targetGUID, eatests.common.TestEATypes targetType, String testtype, List<object> paramsList);
    }
}
