/*
 * Declares one operation that takes a source port and a target element and returns an int.
 */
using EA;

namespace sytazo.app
{
    interface IPort
    {
        int CopyPorttoEmbeddedElement(Repository repository, Element srcPort, Element trgElt);
    }
}
