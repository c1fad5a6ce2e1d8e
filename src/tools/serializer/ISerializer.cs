/*
 * Declares conversion between objects and XML strings, and from an XmlNode to a class type.
 */
using System;
using System.Xml;

namespace sytazo.tools.serializer
{
    internal interface ISerializer
    {
        String Serialize<T>(Object objectToSerialize);
        Object DeserializeFromStream(String xml, Type toType);
        T ConvertNode<T>(XmlNode node) where T : class;
    }
}
