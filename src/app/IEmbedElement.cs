/*
 * Declares operations on embedded elements, each returning an int. The two DisplayEmbeddedElement
 * overloads differ only by an extra mainElement parameter.
 */
using EA;

namespace sytazo.app
{
    interface IEmbedElement
    {
        int CopyPartsFromBlock(Repository repository, Element blockPart, Element targetPart);
        int DisplayEmbeddedElement(Repository repository, Diagram diag, int eltID, sytazo.common.EA_ObjectType type, int processedParts);
        int DisplayEmbeddedElement(Repository repository, Diagram diag, int eltID, sytazo.common.EA_ObjectType type, EA.Element mainElement, int processedParts);
    }
}
