using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ELNODOR.UI
{
    using System.Data.OleDb;
    using System.Globalization;
    using ELNODOR.Data;
    using ELNODOR.VDAS.Serialization;
    using System.Drawing;


    /// <summary>
    /// Saved state of one data readout, matched on rebuild by its field's column name.
    /// </summary>
    [Serializable()]
    public class DataControlMemento : Memento
    {
        bool addedByUserAtRuntime = false;
        bool useUpDownControl = false;
        protected FieldMemento field;
        bool horizontalBarGaugeVisible;
        bool gaugeVisible;
        bool liveChartVisible;
        private bool largeView;
        private decimal defaultDataVal;
        /// <summary>
        /// Defaults here match the DefaultValue attributes, so unchanged values are left out of the
        /// serialized output.
        /// </summary>
        private string defaultText = "Your text here";
        private int editControlWidth = 84;

        public DataControlMemento()
            : base()
        {
        }

        [DefaultValue(84)]
        public int EditControlWidth
        {
            get { return editControlWidth; }
            set { editControlWidth = value; }
        }

        [DefaultValue("Your text here")]
        public string DefaultText
        {
            get { return defaultText; }
            set { defaultText = value; }
        }

        [DefaultValue(0)]
        public decimal DefaultDataVal
        {
            get { return defaultDataVal; }
            set { defaultDataVal = value; }
        }

        [DefaultValue(false)]
        public bool LargeView
        {
            get { return largeView; }
            set { largeView = value; }
        }

        [DefaultValue(false)]
        public bool HorizontalBarGaugeVisible
        {
            get { return horizontalBarGaugeVisible; }
            set { horizontalBarGaugeVisible = value; }
        }

        [DefaultValue(false)]
        public bool GaugeVisible
        {
            get { return gaugeVisible; }
            set { gaugeVisible = value; }
        }

        [DefaultValue(false)]
        public bool LiveChartVisible
        {
            get { return liveChartVisible; }
            set { liveChartVisible = value; }
        }

        public FieldMemento Field
        {
            get { return field; }
            set { field = value; }
        }

        [DefaultValue(false)]
        public bool AddedByUserAtRuntime
        {
            get { return addedByUserAtRuntime; }
            set { addedByUserAtRuntime = value; }
        }

        [DefaultValue(false)]
        public bool UseUpDownControl
        {
            get { return useUpDownControl; }
            set { useUpDownControl = value; }
        }

        /// <summary>
        /// Reuses an existing control for the same column, clearing its views first so saved
        /// settings apply from a known state; otherwise creates one.
        /// </summary>
        public override object ConstructReferencedOb(object groupBox)
        {
            // builds the data control
            TQDataControl dc = null;
            Control gb = (Control)groupBox;
            bool alreadyExists = false;
            foreach (Control ctrl in gb.Controls)
            {
                TQDataControl tempCtrl = ctrl as TQDataControl;
                if (tempCtrl != null && tempCtrl.Field.ColumnName == field.ColumnName)
                {
                    dc = tempCtrl;
                    alreadyExists = true;
                    dc.GaugeVisible = false;
                    dc.GraphVisible = false;
                    dc.LargeView = false;
                    dc.HorizontalBarGaugeVisible = false;
                    break;
                }
            }

            // update control
            if (dc == null)
            {
                dc = new TQDataControl();
            }

            ConstructDataControl(dc, alreadyExists, gb);

            // return the control
            return dc;
        }

        protected void ConstructDataControl(TQDataControl dc, bool alreadyExists, Control parent)
        {
            // ensure smooth event
            dc.SuspendLayout();

            // this needs to be set early on
            dc.AddedByUserAtRuntime = this.addedByUserAtRuntime;

            // Width comes from the parent before adding, so the control joins at full parent
            // width.
            dc.Width = parent.Width;

            // An existing control is already in the parent and is not added twice.
            if (alreadyExists == false)
            {
                parent.Controls.Add(dc);
            }

            // The field is restored before the view flags and data binding, which act on it.
            field.ConstructReferencedOb(dc.Field);

            dc.HorizontalBarGaugeVisible = horizontalBarGaugeVisible;
            dc.GaugeVisible = gaugeVisible;
            dc.GraphVisible = liveChartVisible;
            dc.LargeView = largeView;

            // update settings
            dc.PerformDataBinding();

            // resume
            dc.ResumeLayout();

            // These are applied after ResumeLayout, outside the suspended block.
            dc.DefaultDataVal = defaultDataVal;
            dc.DefaultText = defaultText;
            dc.UserControl = UseUpDownControl;
            dc.EditControlWidth = editControlWidth;
        }
    }

    [XmlRoot("ELNODOR.Data.Controls")]
    public class DataControlMementoList
    {
        /// <summary>
        /// The ArrayList is serialized as a DataControls element with one TQDataControl element per
        /// memento.
        /// </summary>
        [XmlArray("DataControls"),
        XmlArrayItem(typeof(ELNODOR.VDAS.Serialization.Memento), ElementName = "TQDataControl")]
        public System.Collections.ArrayList List =
            new System.Collections.ArrayList();

        public DataControlMementoList()
            : base()
        { }
    }

    /// <summary>
    /// Up/down box that disables its arrow buttons when read-only, so a read-only value cannot be
    /// stepped.
    /// </summary>
    public class FixedNumericUpDown : NumericUpDown
    {
        public new bool ReadOnly
        {
            get { return base.ReadOnly; }
            set
            {
                base.ReadOnly = value;
                foreach (Control ctrl in this.Controls)
                {
                    // The text part stays enabled; only non-text children, the buttons, are
                    // switched.
                    if (!(ctrl is TextBoxBase))
                    {
                        ctrl.Enabled = !value;
                    }
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!this.ReadOnly)
            {
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Color.FromArgb(255, 112, 112, 112), ButtonBorderStyle.Solid);
            }
        }
    }

    /// <summary>
    /// Label in an embedded LCD font that shrinks its font until the text fits its width, drawn
    /// right aligned.
    /// </summary>
    public class TQTextFitLabel : Label
    {
        private static System.Drawing.StringFormat genericTypographicTrailingSpaces;
        static private System.Drawing.Text.PrivateFontCollection pfc;
        private FontFamily fontfamily;
        private Font font;

        Font tempFont;
        /// <summary>
        /// Loads every embedded resource ending in "ttf" into one shared private font collection,
        /// once per process.
        /// </summary>
        static TQTextFitLabel()
        {
            pfc = new System.Drawing.Text.PrivateFontCollection();

            // enumerate all font resources
            System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            string[] names = executingAssembly.GetManifestResourceNames();

            foreach (string name in names)
            {
                if (name.ToLower(System.Globalization.CultureInfo.InvariantCulture).EndsWith("ttf") == true)
                {
                    System.IO.Stream fontStream = executingAssembly.GetManifestResourceStream(name);
                    byte[] fontdata = new byte[fontStream.Length];

                    fontStream.Read(fontdata, 0, (int)fontStream.Length);
                    fontStream.Close();

                    // AddMemoryFont takes unmanaged memory, so the bytes are copied to a native
                    // buffer first. The collection reads the font from that buffer for as long as
                    // it lives, which is the whole process, so the buffer is never freed.
                    IntPtr unsafePointer = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(typeof(byte)) * fontdata.Length);
                    System.Runtime.InteropServices.Marshal.Copy(fontdata, 0, unsafePointer, fontdata.Length);

                    pfc.AddMemoryFont(unsafePointer, fontdata.Length);
                }
            }
        }

        /// <summary>
        /// Setting Font only stores the value; the label keeps drawing with its embedded font.
        /// </summary>
        public override Font Font
        {
            get
            {
                return this.font;
            }
            set
            {
                this.tempFont = value;
            }
        }

        /// <summary>
        /// If the LCD family is absent, font stays null and painting fails on font.Size.
        /// </summary>
        public TQTextFitLabel()
        {
            foreach (FontFamily ff in pfc.Families)
            {
                if (String.Compare(ff.Name, "ELNODOR LCD", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                {
#if __MonoCS__
                    // libgdiplus draws a private collection's fonts as boxes; the same family
                    // known to fontconfig (setup.sh installs it) draws, so it is taken by name.
                    this.fontfamily = new FontFamily(ff.Name);
#else
                    this.fontfamily = ff;
#endif
                    this.font = new System.Drawing.Font(this.fontfamily, 48f, FontStyle.Regular);
                    base.Font = this.font;
                    break;
                }
            }
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            if (pe.Graphics.TextRenderingHint != System.Drawing.Text.TextRenderingHint.ClearTypeGridFit)
                pe.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

            // always paint background if the user has set custom color
            if (this.BackColor != System.Drawing.Color.Transparent)
            {
                using (SolidBrush bkgFill = new SolidBrush(this.BackColor))
                {
                    pe.Graphics.FillRectangle(bkgFill, pe.ClipRectangle);
                }
            }

            if (genericTypographicTrailingSpaces == null)
            {
                // This object is used often, so it is cached as a static
                genericTypographicTrailingSpaces = new StringFormat(StringFormat.GenericTypographic);

                // The measurement characters are being cut off, 
                //  so add MeasureTrailingSpaces.
                genericTypographicTrailingSpaces.FormatFlags =
                    StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoClip;
            }

            SizeF proposedSize = new SizeF(0.0f, 0.0f);
            SizeF itemSize =
                pe.Graphics.MeasureString(this.Text,
                    this.font,
                    proposedSize);

            // Scale back the label's fontSize to fit the text.
            SizeF sizeUsed = itemSize;
            Font newFont = font;
            float fontSize = font.Size;
            bool tempFontCreated = false;

            // Each pass scales the size by width over measured width plus 5; e.g. 48pt text
            // measuring 195 wide in a 100 wide label drops to 24pt. The loop stops at 6pt even if
            // text still overflows.
            while (sizeUsed.Width > this.Width && fontSize > 6.0f)
            {
                float newFontSize = (this.Width / (sizeUsed.Width + 5.0f)) * (float)fontSize;
                // Forces at least a 10% cut so the loop cannot stall on an unchanged size.
                if (newFontSize == fontSize)
                {
                    newFontSize *= .9f;
                }
                fontSize = newFontSize;
                if (tempFontCreated)
                    newFont.Dispose();
                tempFontCreated = true;

                // Each pass makes a new Font and disposes the one the pass before made; the last
                // one is disposed after drawing.
                newFont = new System.Drawing.Font(this.fontfamily, fontSize, this.font.Style);
                sizeUsed = pe.Graphics.MeasureString(this.Text, newFont, proposedSize);
            }
            // Text is right aligned and centered vertically with a 5 pixel downward offset.
            RectangleF r = new RectangleF((float)this.Width - sizeUsed.Width, 5f + ((float)this.Height - sizeUsed.Height) / 2, sizeUsed.Width, sizeUsed.Height);
            using (SolidBrush sb = new SolidBrush(this.ForeColor))
            {
                pe.Graphics.DrawString(this.Text, newFont, sb, r);
            }
            // Dispose of the temporary font if needed.
            if (tempFontCreated)
            {
                newFont.Dispose();
            }
        }
    }
}
