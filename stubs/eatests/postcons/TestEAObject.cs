// Replacement for the outside eaTests framework (not available): written from sytaZo's callers only.
namespace eatests.postcons
{
    /// <summary>
    /// One postcondition of a test step: the value expected in a field of a model object
    /// </summary>
    internal class TestEAObject
    {
        public TestEAObject(string field, string type, string guid, string targetvalue, string comments)
        {
            Field = field;
            Type = type;
            Guid = guid;
            Targetvalue = targetvalue;
            Comments = comments;
        }

        public string Field { get; }
        public string Type { get; }
        public string Guid { get; }
        public string Targetvalue { get; }
        public string Comments { get; }
    }
}
