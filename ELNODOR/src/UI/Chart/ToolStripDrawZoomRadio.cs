using System.Windows.Forms.Design; 
using System.ComponentModel;
using System.Windows.Forms;

namespace ELNODOR.UI.Chart
{
    /// <summary>
    /// This class enables using the DrawZoomRadio control on a host windows form,
    /// since this user control can not be used directly on a toolstrip or a form, 
    /// it must be enclosed in a ToolstripControlHost object.
    /// </summary>
    [DesignerCategory("code")]
    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip | ToolStripItemDesignerAvailability.StatusStrip)]
    public class ToolStripDrawZoomRadio : ToolStripControlHost
    {
        /// <summary>
        /// The hosted control must exist before the base constructor runs, so it comes from a
        /// static factory.
        /// </summary>
        public ToolStripDrawZoomRadio()
            : base(CreateControlInstance())
        {
           
        }
        /// <summary>
        /// The DrawZoomRadio object.
        /// </summary>
        public DrawZoomRadio RadioBox
        {
            get
            {
                return Control as DrawZoomRadio;
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        /// <summary>
        /// Height 24 sets the host's starting strip height.
        /// </summary>
        private static Control CreateControlInstance()
        {
            DrawZoomRadio c = new DrawZoomRadio();
            c.Height = 24;
            return c;
        }
        /// <summary>
        /// Draw mode is defined as the chooser not being in zoom mode.
        /// </summary>
        public bool Draw
        {
            get { return !this.RadioBox.Zoom; }
        }
    }
}
