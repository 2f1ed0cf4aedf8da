// Stand-in for WPF and its Windows Forms host (WindowsFormsIntegration), which do not run under Mono: only the
// types XamlHost uses. Nothing is laid out or drawn; XamlReader.Load reads the XAML as XML and keeps the root's
// kind (Viewbox or not) and its named parts for FindName.
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Windows.Controls;

namespace System.Windows.Forms.Integration
{
	public class ElementHost : Control
	{
		public object Child { get; set; }
	}
}

namespace System.Windows
{
	public enum Visibility { Visible, Hidden, Collapsed }

	public enum HorizontalAlignment { Left, Center, Right, Stretch }

	public enum VerticalAlignment { Top, Center, Bottom, Stretch }

	public struct Thickness
	{
		public Thickness(double uniformLength)
		{
			Left = Top = Right = Bottom = uniformLength;
		}

		public double Left { get; set; }
		public double Top { get; set; }
		public double Right { get; set; }
		public double Bottom { get; set; }
	}

	public class UIElement
	{
		public Visibility Visibility { get; set; }
	}

	public class FrameworkElement : UIElement
	{
		internal readonly Dictionary<string, object> NamedParts = new Dictionary<string, object>();

		public string Name { get; set; }
		public Thickness Margin { get; set; }
		public HorizontalAlignment HorizontalAlignment { get; set; }
		public VerticalAlignment VerticalAlignment { get; set; }

		public object FindName(string name)
		{
			object part;
			NamedParts.TryGetValue(name, out part);
			return part;
		}
	}

	public static class Application
	{
		/// <summary>
		/// No compiled WPF resources exist here.
		/// </summary>
		public static object LoadComponent(Uri resourceLocator)
		{
			throw new NotSupportedException("WPF resources are not available: " + resourceLocator);
		}
	}
}

namespace System.Windows.Controls
{
	public class Grid : FrameworkElement
	{
		private readonly List<UIElement> children = new List<UIElement>();

		public List<UIElement> Children
		{
			get { return children; }
		}
	}

	public class Viewbox : FrameworkElement
	{
	}
}

namespace System.Windows.Markup
{
	public static class XamlReader
	{
		private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";

		/// <summary>
		/// Reads the XAML (throwing XmlException when it is not well-formed XML) into its root element;
		/// every part named by x:Name or Name is found through the root's FindName.
		/// </summary>
		public static object Load(Stream stream)
		{
			FrameworkElement root = null;
			using (XmlReader reader = XmlReader.Create(stream))
			{
				while (reader.Read())
				{
					if (reader.NodeType != XmlNodeType.Element)
						continue;
					FrameworkElement element = root == null && reader.LocalName == "Viewbox" ? new Viewbox() : new FrameworkElement();
					element.Name = reader.GetAttribute("Name", XamlNamespace) ?? reader.GetAttribute("Name");
					if (root == null)
						root = element;
					if (element.Name != null)
						root.NamedParts[element.Name] = element;
				}
			}
			return root;
		}
	}
}
