// Stand-in for the third-party AMS.Profile library, written from this repository's callers (AppEnumerator,
// TQCommsComponent): Xml is a settings file beside the program, <program>.xml, holding
// <profile><section name=".."><entry name="..">value</entry></section></profile>.
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace AMS.Profile
{
	public class Xml
	{
		private readonly string name;

		/// <summary>
		/// Every caller passes true: the program's own settings file.
		/// </summary>
		public Xml(bool programFile)
		{
			name = Path.Combine(Application.StartupPath, Path.GetFileNameWithoutExtension(Application.ExecutablePath) + ".xml");
		}

		/// <summary>
		/// The path of the settings file.
		/// </summary>
		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// The entry's text, or null when the file, the section or the entry is absent.
		/// </summary>
		public object GetValue(string section, string entry)
		{
			if (!File.Exists(name))
				return null;
			XmlDocument doc = new XmlDocument();
			doc.Load(name);
			XmlElement sectionNode = Find(doc, doc.DocumentElement, "section", section, false);
			XmlElement entryNode = sectionNode == null ? null : Find(doc, sectionNode, "entry", entry, false);
			return entryNode == null ? null : entryNode.InnerText;
		}

		/// <summary>
		/// Stores value.ToString() under the section and entry, creating the file when needed.
		/// </summary>
		public void SetValue(string section, string entry, object value)
		{
			XmlDocument doc = new XmlDocument();
			if (File.Exists(name))
				doc.Load(name);
			else
				doc.AppendChild(doc.CreateElement("profile"));
			XmlElement sectionNode = Find(doc, doc.DocumentElement, "section", section, true);
			Find(doc, sectionNode, "entry", entry, true).InnerText = value.ToString();
			doc.Save(name);
		}

		private static XmlElement Find(XmlDocument doc, XmlElement parent, string tag, string key, bool create)
		{
			foreach (XmlNode node in parent.ChildNodes)
			{
				XmlElement element = node as XmlElement;
				if (element != null && element.Name == tag && element.GetAttribute("name") == key)
					return element;
			}
			if (!create)
				return null;
			XmlElement added = doc.CreateElement(tag);
			added.SetAttribute("name", key);
			parent.AppendChild(added);
			return added;
		}
	}
}
