using System;
using System.Drawing;
using System.Windows.Forms;
using ELNODOR.Data;
using ELNODOR.VDAS.VdasPlus;


namespace ELNODOR.UI
{
    /// <summary>
    /// This is the base class of various curve fit user controls that are added to
    /// the trace controls. It sets up a men and a modal popup to invokde these custom controls.
    /// </summary>
    public class CurveFitBase : System.Windows.Forms.UserControl
    {
 
        protected System.Windows.Forms.ContextMenuStrip popup;
        private System.ComponentModel.IContainer components = null;
        protected TQHelpProvider helpProvider;

        public event BestFitFoundHandler BestFitFound;

        //----------------------------------
        // Constructors
        //----------------------------------


        public CurveFitBase()
        {
            InitializeComponent();
        }
        protected void OnBestFitFound(TraceParams.FitCurveType fitType, double[] fitParams)
        {
            if (BestFitFound != null)
                BestFitFound(this, fitType, fitParams);
        }
        protected void menuBtn_Click(object sender, EventArgs e)
        {
            // popup stays null until AddCurveFitToButton runs, so clicks before then do nothing.
            if(popup != null)
                popup.Show(Cursor.Position);
        }
        /// <summary>
        /// Works only on derived classes, because the base AdjustSize throws NotSupportedException.
        /// </summary>
        public void AddCurveFitToButton(VdasPlusTraceCtrl traceCtrl, string menuText)
        {
            // The font is set before AdjustSize so derived controls size themselves with the
            // chart's font.
            this.Font = traceCtrl.Font;

            ToolStripDropDownButton parentButton = traceCtrl.CustomButton;
            // Throws InvalidCastException if the button's DropDown is not a ToolStripDropDownMenu.
            ToolStripDropDownMenu parentMenu = (ToolStripDropDownMenu)traceCtrl.CustomButton.DropDown;
            parentMenu.Font = traceCtrl.Font;

            // Get rid of silly margins
            parentMenu.ShowImageMargin = false;
            parentMenu.ShowCheckMargin = false;
            parentMenu.Padding = Padding.Empty;
            parentMenu.Margin = Padding.Empty;

            // This is the displayed menu text
            ToolStripDropDownButton subMenuButton = new ToolStripDropDownButton(menuText);
            // Each call adds another submenu item and replaces popup.
            parentButton.DropDownItems.Add(subMenuButton);

            ToolStripDropDownMenu subMenu = (ToolStripDropDownMenu)subMenuButton.DropDown;
            subMenu.ShowImageMargin = false;
            subMenu.ShowCheckMargin = false;
            subMenu.Padding = Padding.Empty;
            subMenu.Margin = Padding.Empty;

            // Adjust size for number-specific sizing!
            int h = AdjustSize();

            // Create a host to put our curve fit form into
            ToolStripControlHost host = new ToolStripControlHost(this);
            host.AutoSize = false;
            host.Margin = Padding.Empty;
            host.Padding = Padding.Empty;

            subMenu.AutoSize = false;
            // Example: Width 200 and h 150 give a 216 x 160 submenu. The control itself is shown
            // in popup, not in this submenu.
            subMenu.Size = new Size(Width + 16, h + 10);

            // Create a new Popup menu that can be enabled in the Trace Control
            popup = new ContextMenuStrip();
            popup.Items.Clear();
            popup.Items.Add(host);
            popup.AutoSize = false;
            popup.ShowImageMargin = false;
            popup.ShowCheckMargin = false;
            // Padding is added on both sides, so Width 200 with 2-pixel padding gives a popup 204
            // wide.
            popup.Size = new Size(Width + 2 * popup.Padding.Left, h + popup.Padding.Vertical);

            // Attach event handler
            subMenuButton.Click += new EventHandler(menuBtn_Click);
            popup.Opened += new EventHandler(Popup_Opened);
        }
        private void Popup_Opened(Object sender, EventArgs e)
        {
            // Moves focus into the hosted control so keyboard input reaches it.
            this.Focus();
        }


        /// <summary>
        /// Derived curve fit controls size themselves and return the height to use.
        /// </summary>
        protected virtual int AdjustSize()
        {
            // Overrides must size the control and return the height to use, in pixels.
            throw new System.NotSupportedException();
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				if(popup != null)
				{
					popup.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.helpProvider = new ELNODOR.UI.TQHelpProvider();
            this.SuspendLayout();
            // 
            // CurveFitBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CurveFitBase";
            this.ResumeLayout(false);
        }
        #endregion

    }

}
