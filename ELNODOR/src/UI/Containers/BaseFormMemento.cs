using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;

using ELNODOR.VDAS.Serialization;
using ELNODOR.VDAS.VdasPlus;


namespace ELNODOR.UI.Containers
{
    /// <summary>
    /// This class is used to serialize the state of a base form.
    /// </summary>
    [Serializable]
    [DesignTimeVisible(false)]
    [ToolboxItem(false)]
    public class BaseFormMemento : Memento
    {
        #region Private Members
        private Size size;
        private Point location;
        private PanelMementoList list;
        private string typeName;
        private string fileName;
        private int layoutVersion;
        private string fontName = "Arial";
        private float fontSize = 9.75f;
        private bool startNewDataSeriesOnConnection = true;
        private int expComboIndex;

        // We don't want to store all of the members for the VdasPlus graph, just the ones we need to restore...
        public VdasPlusGraphMemento VdasPlusGraphMemento;
        
        #endregion
        #region Public Members
        /// <summary>
        /// This member determines whether the application will create a new 
        /// data series when it connects to a device. By default it is true. If this
        /// is false the application will continue writing current data series into
        /// the same dts file.
        /// </summary>
        [DefaultValue(true)]
        public bool StartNewDataSeriesOnConnection
        {
            get { return this.startNewDataSeriesOnConnection; }
            set { this.startNewDataSeriesOnConnection = value; }
        }

        private List<string> expSelectionOptions;

        public List<string> ExpSelectionOptions
        {
            get { return expSelectionOptions; }
            set { expSelectionOptions = value; }
        }

        /// <summary>
        /// The name of the font to be used in all labels and text boxes on the form.
        /// </summary>
        [DefaultValue("Arial")]
        public string FontName
        {
            get { return fontName; }
            set { fontName = value; }
        }
        /// <summary>
        /// The size of the font to be used on the labels and text boxes on the form.
        /// </summary>
        [DefaultValue(9.75f)]
        public float FontSize
        {
            get { return fontSize; }
            set { fontSize = value; }
        }



        public int ExpComboIndex
        {
            get { return expComboIndex; }
            set { expComboIndex = value; }
        }
        /// <summary>
        /// This is a version number used to ensure that the layout file
        /// will correctly restore to the template file. If the layout 
        /// version is lower than the template version it is outdated and
        /// can not be loaded, if it is higher than the Template version
        /// it was saved for a newer version of the program and should be
        /// discarded when we are saving the file.
        /// </summary>
        public int LayoutVersion
        {
            get { return this.layoutVersion; }
            set { this.layoutVersion = value; }
        }
        public string DLLName
        {
            get { return fileName; }
            set { fileName = value; }
        }
        public string TypeName
        {
            get { return typeName; }
            set { typeName = value; }
        }
        public PanelMementoList Panels
        {
            get { return list; }
            set { list = value; }
        }
        public Size Size
        {
            get { return size; }
            set { size = value; }
        }
        public Point Location
        {
            get { return location; }
            set { location = value; }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Constructing the referenced object means putting the 
        /// serialized state back into the object from which it was coppied for
        /// serialization.
        /// </summary>
        /// <param name="form"></param>
        public override object ConstructReferencedOb(object form)
        {
            // Restores form state; returns null, after showing a message, when the product type or
            // layout version does not match.
            Form f = (Form)form;
            // A differing runtime type is accepted when the form's OriginalTypeName matches; with
            // no such property, "X" stands in so the check fails unless the saved name is "X".
            if (f.GetType().Name != typeName)
            {
                string originalTypeName;
                Type t = f.GetType();
                PropertyInfo prop = t.GetProperty("OriginalTypeName", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
                if (prop != null)
                {
                    originalTypeName = (string)prop.GetValue(f, null);
                }
                else
                {
                    originalTypeName = "X";
                }
                if (originalTypeName != typeName)
                {
                    MessageBox.Show("The layout file was saved for a different VDAS product", "Wrong File", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return null;
                }
            }
            // A form without a LayoutVersion property counts as version 0.
            int loadedVersion = 0;
            PropertyInfo[] properties = f.GetType().GetProperties();
            foreach (PropertyInfo p in properties)
            {
                if (p.Name == "LayoutVersion")
                {
                    loadedVersion = (int)p.GetValue(f, null);
                    break;
                }
            }

            // Any version mismatch stops the load before the form is changed in any way.
            if (loadedVersion > this.LayoutVersion)
            {
                MessageBox.Show("The layout file was saved using an outdated version of this form, it can not be loaded.",
                    "Wrong Version", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return null;
            }
            else if (loadedVersion < this.LayoutVersion)
            {
                MessageBox.Show("The layout file was saved using an newer version of this form, you should install the latest version of VDAS.",
                   "Wrong Version", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return null;
            }
            // Each optional form property is set only when the form exposes it under that exact
            // name; a missing property is skipped.
            foreach (PropertyInfo p in properties)
            {
                if (p.Name == "StartNewDataSeriesOnConnection")
                {
                    p.SetValue(f, this.StartNewDataSeriesOnConnection, null);
                    break;
                }
            }
            foreach (PropertyInfo p in properties)
            {
                            if (p.Name == "ExpComboIndex")
                {
                    p.SetValue(f, expComboIndex, null);
                    break;
                }
            }
            foreach (PropertyInfo p in properties)
            {
                if (p.Name == "LabelFontName")
                {
                    p.SetValue(f, fontName, null);
                    break;
                }
            }
            foreach (PropertyInfo p in properties)
            {
                if (p.Name == "LabelFontSize")
                {
                    p.SetValue(f, this.fontSize, null);
                    break;
                }
            }
            
            // Size and location are set before layout is suspended; panels and the graph are
            // restored inside the suspended section.
            f.Size = this.Size;
            f.Location = this.Location;
            f.SuspendLayout();
            foreach (Memento m in this.Panels.List)
            {
                m.ConstructReferencedOb(form);
            }
            foreach (PropertyInfo p in properties)
            {
                if (p.Name == "VdasPlusGraph")
                {
                    VdasPlusGraph graph = (VdasPlusGraph)p.GetValue(f);
                    if(graph == null)
                        break;
                    // VdasPlusGraphMemento must be set when the form has a non-null graph, or this
                    // throws.
                    this.VdasPlusGraphMemento.ConstructReferencedOb(graph);
                    break;
                }
            }

            foreach (PropertyInfo p in properties)
            {
                if (p.Name == "ExpSelectCombo")
                {
                    ComboBox cb = (ComboBox)p.GetValue(f, null);
                    // Saved options replace combo items only when the counts match exactly and the
                    // combo is not empty; expSelectionOptions must not be null when the property
                    // exists.
                    if (cb == null || cb.Items.Count <= 0 || cb.Items.Count != expSelectionOptions.Count)
                        break;
                    for (int i = 0; i < expSelectionOptions.Count; i++)
                    {
                        cb.Items[i] = expSelectionOptions[i];
                    }
                    break;
                }
            }
            f.ResumeLayout();
            
            return form;
        }
        #endregion
    }
}
