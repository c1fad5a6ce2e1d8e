// Replacement for the outside eaTests framework (not available): written from sytaZo's callers only.
namespace eatests.tools.parameters
{
    /// <summary>
    /// The add-in method a test step runs (PackageSorting, GenerateAlias, FIND_IN_DIAG...)
    /// </summary>
    internal class TestMethod
    {
        public TestMethod(string methodname)
        {
            Methodname = methodname;
        }

        public string Methodname { get; }
    }

    /// <summary>
    /// One parameter of a test step: its kind (menus, repo, strs, bools), its 1-based order and its raw value
    /// </summary>
    internal class TestParameter
    {
        public string Kind;
        public int Order;
        public string Value;
    }
}
