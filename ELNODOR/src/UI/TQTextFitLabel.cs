using System;
using System.Windows.Forms;

namespace ELNODOR.UI
{
    using System.Drawing;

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
                float newFontSize = (this.Width / (sizeUsed.Width + 5.0f)) * fontSize;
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
