using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Mana.Library
{
	/// <summary>
	/// Turns the small objects that a battle sends to the opponent or keeps in its record (target
	/// infos, card id lists, joined users) into XML text and back.
	/// </summary>
	public static class Serializer
	{
		public static string Serialize<T>(T target)
		{
			var serializer = new XmlSerializer(typeof(T));
			var settings = new XmlWriterSettings { OmitXmlDeclaration = true, Encoding = new UTF8Encoding(false) };
			using (var writer = new StringWriter())
			using (var xmlWriter = XmlWriter.Create(writer, settings))
			{
				serializer.Serialize(xmlWriter, target);
				xmlWriter.Flush();
				return writer.ToString();
			}
		}

		public static T Deserialize<T>(string text)
		{
			var serializer = new XmlSerializer(typeof(T));
			using (var reader = new StringReader(text))
			{
				return (T)serializer.Deserialize(reader);
			}
		}
	}
}
