/*
 * Converts objects to and from XML text with XmlSerializer through in-memory streams. Serialize
 * writes UTF-8 into a MemoryStream and reads it back as a string. ConvertNode and
 * DeserializeFromStream rebuild an object of the requested type from a node's markup or from a
 * string.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;





namespace sytazo.tools.serializer
{
	internal class XMLSerializer: ISerializer
	{
		public string Serialize<T>(object objectToSerialize)
		{
			XmlSerializer xmlSer = new XmlSerializer(typeof(T));
			Stream csMemory = new MemoryStream();
			XmlTextWriter xmlWriter = new XmlTextWriter (csMemory, Encoding.UTF8);
			
			xmlSer.Serialize (xmlWriter, objectToSerialize);
			xmlWriter.Flush ();
			
			// Without rewinding, the reader would start at the end and return an empty string.
			csMemory.Seek (0, SeekOrigin.Begin);
			StreamReader sr = new StreamReader (csMemory, Encoding.UTF8);
			
			return sr.ReadToEnd ();
		}
		public T ConvertNode<T>(XmlNode node)where T : class
		{
			MemoryStream stm = new MemoryStream ();
			StreamWriter stw = new StreamWriter (stm);
			stw.Write (node.OuterXml);
			stw.Flush ();
			stm.Position = 0;

			XmlSerializer ser = new XmlSerializer (typeof(T));
			return ser.Deserialize (stm) as T;
		}
		public object DeserializeFromStream(string xml, Type toType)
		{
			XmlSerializer xmlSer = new XmlSerializer(toType);
			using (MemoryStream memoryStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)))
			{
				StreamReader sr = new StreamReader (memoryStream);
				return xmlSer.Deserialize (sr);
			}
		}
	}
}
