/*
 * Declares diagram helpers that take a diagram and a repository; isConnect defaults to false when
 * omitted.
 */
using EA;

namespace sytazo.tools.diagram
{
    internal interface IDiagramUtils
    {
        void selectObjectinDiagram(int selectedObjID, Diagram activeDiagram, Repository _repo, bool isConnect = false);

        Element findImageAssetfromSelectedBoundaryObject(Repository repo, Diagram diag);
    }
}
