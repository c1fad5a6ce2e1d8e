// Replacement for the outside eaTests framework (not available): written from sytaZo's callers only.
namespace eatests.common
{
    /// <summary>
    /// Target types of a test step (values mirror sytazo.common.TestEATypes; Diagram is an alias of DIAGRAM)
    /// </summary>
    internal enum TestEATypes
    {
        ELEMENT = 0,
        PACKAGE = 1,
        DIAGRAM = 2,
        Diagram = DIAGRAM
    }
}
