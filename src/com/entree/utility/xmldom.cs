/*
 * Loads one XML document and remembers the last node found by XPath. getAttr reads from whatever
 * selectNode found last, and a missing node or attribute yields "".
 */
namespace com.entree.utility
{
	using System.Xml;

	public class xmldom
	{
		private XmlDocument doc = new XmlDocument();
		private XmlNode node;

		public void loadFile(string path)
		{
			doc.Load(path);
		}

		public XmlNode selectNode(string xpath)		//the node becomes the current one
		{
			node = doc.SelectSingleNode(xpath);
			return node;
		}

		public string getAttr(string name)
		{
			XmlAttribute a = node == null || node.Attributes == null ? null : node.Attributes[name];
			return a == null ? "" : a.Value;
		}
	}
}
