/*
 * Hosts WPF content inside a Windows Forms control that fills its parent. Content comes from a
 * XAML entry in a zip under the executable's Resources folder or from an assembly resource.
 * AssignXaml wraps it in a stretching Grid that becomes the host's child, and FindByName relies on
 * that Grid-with-one-child layout. Loading failures return null instead of throwing, and
 * GetXAMLFromZip only replaces content when loading succeeded.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;

namespace XamlHost
{
	/// <summary>
	/// This control provides the ability to host WPF/XAML content inside
	///  a Windows Forms control.
	/// </summary>
	public class XamlHost : ElementHost
	{
		private System.Drawing.Color backColour = System.Drawing.Color.White;
		public XamlHost()
		{
			this.Dock = System.Windows.Forms.DockStyle.Fill;
		}

		///<summary>
		/// XAMLコントロールの指定された名前の部品を返す
		///</summary>
		public UIElement FindByName(string name)
		{
			if( this.Child == null) { return null; }
			
			// The root of the content placed by AssignXaml, usually a Viewbox; null once cleared.
			var children = (Child as Grid).Children;
			// The first child is the element added by AssignXaml, and FindName searches its name
			// scope.
			var childCtrl = children.Count == 0 ? null : children[0] as FrameworkElement;
			if(childCtrl == null) { return null; }
			return (UIElement)childCtrl.FindName(name);
		}

		private UIElement getXAMLResource(string filename, string assemblyName)
		{
			UIElement element = null;
			try {
				// Builds a relative "assembly;component/file" URI, and any failure during loading
				// leaves the result null.
				Uri uri = new Uri(assemblyName + ";component/" + filename, UriKind.RelativeOrAbsolute);
				element = (UIElement)System.Windows.Application.LoadComponent(uri);
			}
			catch { }
			return element;
		}

		[DefaultValue(typeof(Color), "White")]
		public override Color BackColor {
			get { return backColour; }
			set {
				// Color.Empty is mapped to White so that it agrees with the DefaultValue
				// attribute.
				if(value.IsEmpty) { value = Color.White; }
				backColour = value;
			}
		}

		public void AssignXaml(UIElement childCtrl)
		{
			// Hides and empties the previous Grid before the new one replaces it as Child.
			if(this.Child != null) {
				(this.Child as System.Windows.Controls.Grid).Visibility = Visibility.Hidden;
				(this.Child as System.Windows.Controls.Grid).Children.Clear();
				this.Controls.Clear();
			}
			if(childCtrl != null) {
				System.Windows.Controls.Grid outer = new Grid();
				outer.HorizontalAlignment = HorizontalAlignment.Stretch;
				outer.VerticalAlignment = VerticalAlignment.Stretch;
				this.Child = outer;  //Host the outer grid in the ElementHost
				if(childCtrl is System.Windows.FrameworkElement) {
					(childCtrl as System.Windows.FrameworkElement).Margin = new System.Windows.Thickness( 5);
				}
				outer.Children.Add(childCtrl);
			}
		}

		/// <summary>
		/// If base painting throws, the control is hidden instead of the exception propagating, and
		/// a garbage collection is forced after every paint.
		/// </summary>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			try {
				base.OnPaint(e);
			} catch {
				this.Visible = false;
			} finally {
				GC.Collect();
			}
		}

		/// <summary>
		/// XAMLファイルはシリアライズされてzipに詰められているので、指定の方法で取り出してXAMLコントロールを再構築する。
		/// </summary>
		public UIElement LoadXAMLFromZip(string zipFileName, string xamlName)
		{
			UIElement childCtrl = null;

			string appPath = "";

			// For example, "Main" becomes "Main_XAML.zip", while a name already containing "XAML"
			// is kept unchanged.
			if(zipFileName.IndexOf("XAML") == -1) { zipFileName += "_XAML.zip"; }
			appPath = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
			zipFileName = appPath + @"\Resources\" + zipFileName;
			try {
			using( var zip = System.IO.Compression.ZipFile.Open( zipFileName, System.IO.Compression.ZipArchiveMode.Read)) {
				// GetEntry returns null for a missing entry, so Open throws and the catch below
				// yields null.
				var entry = zip.GetEntry(xamlName);
				using( var stream = entry.Open()) {
					using( var ms = new System.IO.MemoryStream()) {

						stream.CopyTo(ms);
						// CopyTo leaves the position at the end, so it is rewound for XamlReader.
						ms.Position = 0;
						childCtrl = (UIElement)System.Windows.Markup.XamlReader.Load( ms);
					}
				}
			}
			} catch {
			}
			return childCtrl;
		}
		public void GetXAMLFromZip(string zipFileName, string xamlName)
		{
			UIElement childCtrl = LoadXAMLFromZip( zipFileName, xamlName);
			if(childCtrl != null) {
				this.AssignXaml( childCtrl);
			}
		}
	}
}
