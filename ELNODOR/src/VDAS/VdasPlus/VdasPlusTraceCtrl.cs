/*
 * Per-trace toolbar for a scope graph. One of AssignChannel, AssignPostProcessor or
 * AssignReference binds it to a single TraceParams and its graph. That call subscribes to the
 * trace's PropertyChanged and its Units' UnitsChanged, fills the units drop-down and decides which
 * toolbar items apply to that kind of trace. A private traceVisible flag feeds
 * TraceVisibilityChanged, which writes tp.Enabled and recomputes the visibility of each item from
 * that flag and the trace type. User actions either change trace or trigger parameters directly
 * and then call graph.ForceReconfigure, or raise events (AddTraceHandler, RemoveTraceHandler,
 * RefreshTraceHandler, CustomButtonClicked) for the owner to act on. The properties and processing
 * dialogs are built into drop-downs on first use and released in Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ELNODOR.TriggerBox;

namespace ELNODOR.VDAS.VdasPlus
{
    /// <summary>
    /// A user control holding a single toolbar. InitializeComponent builds the layout, and the
    /// Assign methods give it its behaviour. Most handlers read traceParams or graph without a null
    /// check, so an Assign method has to run before the toolbar is used.
    /// </summary>
    public class VdasPlusTraceCtrl : UserControl
    {
        /// <summary>
        /// The trace this toolbar shows and edits. It is null until an Assign method runs, and it
        /// changes only through those methods.
        /// </summary>
        private TraceParams traceParams;
        /// <summary>
        /// The owning graph. It supplies VDASPlusData parameters, HelpNamespace, ForceRender and
        /// ForceReconfigure, and is set by AssignChannel or AssignReference.
        /// </summary>
        private VdasPlusGraph graph;

        /// <summary>
        /// Read-only access to the bound trace. Rebinding goes through the Assign methods.
        /// </summary>
        public TraceParams TraceParams
        {
            get
            {
                return this.traceParams;
            }
        }
        // data being processed (traces being calculated) for display by this control
        private VdasPlusData vdasData;
        /// <summary>
        /// Set only by AssignPostProcessor, so it stays null for channel and reference traces.
        /// DisplayIndex and RepaintIndex read its Renderer and need it to be set.
        /// </summary>
        internal VdasPlusData VdasPlusData
        {
            get
            {
                return vdasData;
            }
        }

        /// <summary>
        /// Rebuilt from the trace on each Assign call and wrapped in a
        /// ToolStripProfessionalRenderer for the toolbar.
        /// </summary>
        private MyColorTable colorTable;
        /// <summary>
        /// Created on the first click of the name button and hosted in that button's drop-down. It
        /// is null before that click.
        /// </summary>
        private ELNODOR.UI.TracePropertiesDialog propertiesDlg;
        /// <summary>
        /// Created on the first opening of the processing popup and reused after that.
        /// </summary>
        private ELNODOR.UI.TraceProcessingDialog processingDlg;

        /// <summary>
        /// Applies the supplied font to both the control and the toolbar after InitializeComponent,
        /// replacing the designer font.
        /// </summary>
        public VdasPlusTraceCtrl(Font f)
        {
            this.InitializeComponent();
            Font = f;
            toolStripEx1.Font = f;

            // The cast works because the default drop-down of a ToolStripDropDownButton is a
            // ToolStripDropDownMenu. Turning off the margins and padding trims the add menu down
            // to its text.
            ToolStripDropDownMenu menu = (ToolStripDropDownMenu)toolStripDropDownAdd.DropDown;
            menu.ShowImageMargin = false;
            menu.ShowCheckMargin = false;
            menu.Padding = Padding.Empty;
            menu.Margin = Padding.Empty;
            // A drop-down does not take its font from the toolbar, so menu_Opening copies the
            // control font onto it each time it opens.
            menu.Opening += menu_Opening;

            this.FontChanged += VdasPlusTraceCtrl_FontChanged;
            toolStripEx1.Click += ToolStripEx1_Click;
        }

        /// <summary>
        /// Parameterless constructor. It keeps the designer font and otherwise sets up the add menu
        /// and the handlers the same way as the font constructor.
        /// </summary>
        public VdasPlusTraceCtrl()
        {
            this.InitializeComponent();
            toolStripEx1.FontChanged += toolStripEx1_FontChanged;

            ToolStripDropDownMenu menu = (ToolStripDropDownMenu)toolStripDropDownAdd.DropDown;
            menu.ShowImageMargin = false;
            menu.ShowCheckMargin = false;
            menu.Padding = Padding.Empty;
            menu.Margin = Padding.Empty;
            menu.Opening += menu_Opening;

            this.FontChanged += VdasPlusTraceCtrl_FontChanged;
            toolStripEx1.Click += ToolStripEx1_Click;
        }

        /// <summary>
        /// Builds a new context menu on each right-click. Its items reuse the same handlers as the
        /// visibility and remove buttons, so both paths behave alike.
        /// </summary>
        private void ToolStripEx1_Click(object sender, EventArgs e)
        {
            // This assumes the Click event args are MouseEventArgs, as ToolStrip supplies for
            // mouse clicks.
            MouseEventArgs mouse = e as MouseEventArgs;
            if (mouse.Button == MouseButtons.Right)
            {
                ContextMenuStrip ctx = new ContextMenuStrip();
                // Disposed once closed, after the clicked item has run (the item may dispose this
                // control).
                ctx.Closed += (s, a) => ctx.BeginInvoke(new MethodInvoker(ctx.Dispose));
                ctx.Font = this.Font;
                ctx.ShowImageMargin = false;
                ctx.ShowCheckMargin = false;
                ctx.AutoSize = true;
                if (this.traceParams.Enabled)
                {
                    // The label follows traceParams.Enabled at the moment the menu is built.
                    ctx.Items.Add("Hide trace", null, new EventHandler(this.toolStripButtonVisible_Click));
                }
                else
                {
                    ctx.Items.Add("Show trace", null, new EventHandler(this.toolStripButtonVisible_Click));
                }
                // Physical channels cannot be deleted, so the menu offers only show or hide for
                // them.
                if (this.traceParams is not Channel)
                {
                    ctx.Items.Add("Delete trace", null, new EventHandler(this.toolStripButtonRemove_Click));
                }


                // mouse.Location is in toolbar client coordinates, so the menu is placed relative
                // to toolStripEx1.
                ctx.Show(this.toolStripEx1, mouse.Location);
            }

        }

        private void VdasPlusTraceCtrl_FontChanged(object sender, EventArgs e)
        {
            // The toolbar font is kept in step with the control font. The inequality check avoids
            // a change event when they already match.
            if (this.toolStripEx1.Font != this.Font)
            {
                this.toolStripEx1.Font = this.Font;
            }
        }

        /// <summary>
        /// Hooked only by the parameterless constructor and does nothing.
        /// </summary>
        private void toolStripEx1_FontChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The sender is the add drop-down menu, which was hooked in the constructor. Its font is
        /// compared first so an unchanged font is not set again.
        /// </summary>
        private void menu_Opening(object sender, CancelEventArgs e)
        {
            var menu = sender as ToolStripDropDownMenu;
            if (menu.Font != this.Font)
            {
                menu.Font = this.Font;
            }
        }

        /// <summary>
        /// Set only by AssignPostProcessor. It stays null for physical channels and reference
        /// traces.
        /// </summary>
        private PostProcessParams postProcessor;
        public PostProcessParams PostProcessor
        {
            get
            {
                return postProcessor;
            }
        }

        /// <summary>
        /// The getter reads the check marks in priority order, so with none checked it reports
        /// ZeroBottomAndScale. The setter also controls visibility, so the mid-point and bottom
        /// items are never visible at the same time.
        /// </summary>
        [DefaultValue(ShiftAndScaleMethod.ShiftAndScale)]
        public ShiftAndScaleMethod ShiftMethod
        {
            get
            {
                if (this.toolStripMenuItemShiftAndScale.Checked)
                {
                    return ShiftAndScaleMethod.ShiftAndScale;
                }
                else if (this.toolStripMenuItemZeroAndScale.Checked)
                {
                    return ShiftAndScaleMethod.ZeroAndScale;
                }
                else 
                {
                    return ShiftAndScaleMethod.ZeroBottomAndScale;
                }
            }
            set
            {
                // The shift method keeps the mid-point item available as the alternative and hides
                // the bottom item.
                if (value == ShiftAndScaleMethod.ShiftAndScale)
                {
                    toolStripMenuItemShiftAndScale.Checked = true;
                    toolStripMenuItemZeroAndScale.Checked = false;
                    toolStripMenuItemZeroAndScale.Visible = true;

                    toolStripMenuItemZeroBottomAndScale.Checked = false;
                    toolStripMenuItemZeroBottomAndScale.Visible = false;
                }
                else if (value == ShiftAndScaleMethod.ZeroAndScale || 
                    (value == ShiftAndScaleMethod.ZeroBottomAndScale && this.traceParams is PostProcessParams && (this.traceParams as PostProcessParams).FilterDerivative > 0))
                {
                    // Reached for ZeroAndScale, and also for a ZeroBottomAndScale request on a
                    // PostProcessParams trace whose FilterDerivative is above zero. That trace
                    // gets the mid-point method instead.
                    toolStripMenuItemShiftAndScale.Checked = false;
                    toolStripMenuItemZeroAndScale.Checked = true;
                    toolStripMenuItemZeroAndScale.Visible = true;

                    toolStripMenuItemZeroBottomAndScale.Checked = false;
                    toolStripMenuItemZeroBottomAndScale.Visible = false;
                }
                else if(value == ShiftAndScaleMethod.ZeroBottomAndScale)
                {
                    // Zero-at-bottom replaces the mid-point item in the menu, so only the shift
                    // and bottom choices remain visible.
                    toolStripMenuItemShiftAndScale.Checked = false;
                    toolStripMenuItemZeroAndScale.Checked = false;
                    toolStripMenuItemZeroAndScale.Visible = false;

                    toolStripMenuItemZeroBottomAndScale.Checked = true;
                    toolStripMenuItemZeroBottomAndScale.Visible = true;
                }
            }
        }

        /// <summary>
        /// Order matters here. AssignChannel binds the graph, the trace, the units and the property
        /// handlers, and it hides the processing button. The button is then shown again, and
        /// SetupControl recomputes visibility now that the trace is a PostProcessParams.
        /// </summary>
        public void AssignPostProcessor(VdasPlusGraph graph, PostProcessParams ppp, VdasPlusData vdasPlusData)
        {
            this.SuspendLayout();
            this.vdasData = vdasPlusData;
            this.postProcessor = ppp;
            this.AssignChannel(graph, ppp);
            // This must come after AssignChannel, which sets this button to hidden.
            this.DropDownButtonProcessing.Visible = true;
            // The handler is added on every call, so assigning a post processor more than once
            // opens the popup more than once per click.
            this.DropDownButtonProcessing.Click += new EventHandler(DropDownButtonProcessing_Click);

            this.SetupControl(this.postProcessor);
            this.ResumeLayout();
        }

       
        /// <summary>
        /// Holds the processing dialog inside a ToolStripControlHost. It is created once by
        /// DropDownButtonProcessing_Click and disposed in Dispose.
        /// </summary>
        private ContextMenuStrip processingPopup;
        /// <summary>
        /// Passes a null sender, so the popup opens under the processing button instead of at the
        /// cursor.
        /// </summary>
        public void DisplayProcessingPopup()
        {
            this.DropDownButtonProcessing_Click(null, null);
        }
        private void DropDownButtonProcessing_Click(object sender, EventArgs e)
        {
            // The popup and its dialog are built on the first use and reused after that, so later
            // changes to Font or HelpNamespace do not reach them.
            if (this.processingDlg == null)
            {
                string path = this.graph.HelpNamespace;
                // The dialog gets the trace through an "as" cast, which gives null if the bound
                // trace is not a PostProcessParams.
                this.processingDlg = new ELNODOR.UI.TraceProcessingDialog(this.traceParams as PostProcessParams, this, path);
                this.processingDlg.Font = Font;

                ToolStripControlHost host = new ToolStripControlHost(this.processingDlg);
                host.Margin = System.Windows.Forms.Padding.Empty;
                host.Padding = System.Windows.Forms.Padding.Empty;
                host.AutoSize = true;

                this.processingPopup = new ContextMenuStrip();
                this.processingPopup.Items.Clear();
                this.processingPopup.Items.Add(host);
                this.processingPopup.AutoSize = false;
                this.processingPopup.ShowImageMargin = false;
                this.processingPopup.ShowCheckMargin = false;
                // The popup has AutoSize turned off and is sized by hand to fit the hosted dialog
                // plus padding.
                this.processingPopup.Size = new System.Drawing.Size(host.Width+2*processingPopup.Padding.Left, host.Height + processingPopup.Padding.Vertical);
                // Opened gives the dialog keyboard focus. Closing passes every close, for any
                // reason, on to the dialog's own Closing method and does not cancel it.
                this.processingPopup.Opened += ProcessingPopup_Opened;
                this.processingPopup.Closing += menuProcessing_Closing;
            }
            if (processingPopup != null)
            {
                // A null sender means the call came from code (DisplayProcessingPopup), so the
                // popup is anchored under the button rather than at the mouse.
                if (sender != null)
                {
                    this.processingPopup.Show(Cursor.Position);
                }
                else
                {
                    Point p = this.DropDownButtonProcessing.Bounds.Location;
                    // Button bounds are in toolbar coordinates. For a button at (100, 0) with
                    // height 23, the offset gives (102, 21), just below its bottom-left edge,
                    // before PointToScreen converts it.
                    p.Offset(2, this.DropDownButtonProcessing.Height - 2);

                    this.processingPopup.Show(this.DropDownButtonProcessing.Owner.PointToScreen(p));
                }
            }
        }

        private void ProcessingPopup_Opened(object sender, EventArgs e)
        {
            // Focus moves into the hosted dialog so typing goes to its fields and not to the
            // graph.
            this.processingDlg.Focus();
        }

        private void menuProcessing_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            // Gives the dialog a chance to act on its current entries each time the popup goes
            // away.
            this.processingDlg.Closing();
        }


        /// <summary>
        /// Nothing happens when the trace already has these units.
        /// </summary>
        public void ReassignUnits(VdasPlusVerticalUnits newUnits)
        {
            TraceParams tp = this.traceParams;
            if (tp.Units == newUnits)
            {
                return;
            }

            // The handler has to move from the old units object to the new one, or changes to the
            // old units would still rewrite this toolbar.
            tp.Units.UnitsChanged -= Units_UnitsChanged;
            tp.Units = newUnits;
            tp.Units.UnitsChanged += Units_UnitsChanged;

            // Called directly so the menu text and the unit list are rebuilt for the new units
            // before the current value is matched against them.
            Units_UnitsChanged(null, null);
            this.UpdateVerticalDivUnits();

            PostProcessParams ppp = tp as PostProcessParams;
            // Derivative traces reset to 1 unit per division after a units change. This comes
            // after UpdateVerticalDivUnits, so the combo box text may not yet show the new value
            // until the ValuePerVerticalDiv change event fires.
            if (ppp != null && ppp.FilterDerivative > 0)
            {
                tp.ValuePerVerticalDiv = 1;
            }
        }

        /// <summary>
        /// Binds a reference trace. It follows AssignChannel's steps, but the remove button is
        /// shown and the processing and add buttons are hidden. vdasData and postProcessor are left
        /// as they are.
        /// </summary>
        public void AssignReference(VdasPlusGraph graph, ReferenceTraceParams tp)
        {
            this.SuspendLayout();
            this.graph = graph; 
            this.toolStripButtonRemove.Visible = true;
            this.traceParams = tp;

            this.DownButtonName.Text = tp.Name;
            tp.Units.UnitsChanged += Units_UnitsChanged;
            // Called directly so the units list exists before UpdateVerticalDivUnits selects from
            // it.
            Units_UnitsChanged(null, null);
            tp.PropertyChanged += ch_PropertyChanged;
            this.UpdateVerticalDivUnits();

            this.colorTable = new MyColorTable(tp);
            this.toolStripEx1.Renderer = new ToolStripProfessionalRenderer(this.colorTable);
            this.DropDownButtonProcessing.Visible = false;
            // TraceVisibilityChanged also keeps this drop-down hidden for a ReferenceTraceParams.
            this.toolStripDropDownAdd.Visible = false;

            this.SetupControl(this.traceParams);
            this.ResumeLayout();
        }



        /// <summary>
        /// The first click creates the properties dialog and opens it as this button's drop-down.
        /// Later clicks open the existing drop-down.
        /// </summary>
        private void DownButtonName_Click(object sender, EventArgs e)
        {
            if (this.propertiesDlg == null)
            {
                // The dialog is built only once. After that the handler is removed and the
                // drop-down opens through the button's own behaviour.
                this.DownButtonName.Click -= DownButtonName_Click;
                // The dialog edits traceParams. A changed name is read back in
                // DownButtonName_DropDownClosed.
                this.propertiesDlg = new ELNODOR.UI.TracePropertiesDialog(this.traceParams, this); 
                this.propertiesDlg.Font = this.Font;
                ToolStripControlHost host = new ToolStripControlHost(this.propertiesDlg);
                host.Margin = System.Windows.Forms.Padding.Empty;
                host.Padding = System.Windows.Forms.Padding.Empty;
                host.AutoSize = true;
                this.DownButtonName.DropDownItems.Add(host);
                var menu = (ToolStripDropDownMenu)this.DownButtonName.DropDown;
                if (menu != null)
                {
                    menu.AutoSize = false;
                    menu.ShowImageMargin = false;
                    menu.ShowCheckMargin = false;
                    menu.Padding = Padding.Empty;
                    menu.Margin = Padding.Empty;
                    // The extra 16 by 3 pixels leave room around the hosted dialog, because
                    // auto-size is turned off.
                    menu.Size = new System.Drawing.Size(this.propertiesDlg.Width + 16, this.propertiesDlg.Height + 3);
                }
                // Opened by hand, because the drop-down had no items when this first click began.
                this.DownButtonName.ShowDropDown();
            }
        }

        /// <summary>
        /// Binds a physical channel or a derived trace, and is also the first step of
        /// AssignPostProcessor. The handlers are added on each call, so binding twice subscribes
        /// twice.
        /// </summary>
        public void AssignChannel(VdasPlusGraph graph, TraceParams ch)
        {
            this.graph = graph;

            // Remove starts hidden here and is shown again below for anything that is not a
            // Channel.
            this.toolStripButtonRemove.Visible = false;
            this.traceParams = ch;

            this.DownButtonName.Text = ch.Name;

            ch.Units.UnitsChanged += Units_UnitsChanged;
            Units_UnitsChanged(null, null);
            ch.PropertyChanged += ch_PropertyChanged;
            this.UpdateVerticalDivUnits();

            if (ch is Channel)
            {
                // The designer starts these three items hidden, so only a physical channel offers
                // derived traces. Other traces offer only "Add reference".
                this.add2ndDerivativeToolStripMenuItem.Visible = true;
                this.addADerivedTraceToolStripMenuItem.Visible = true;
                this.addSmoothedToolStripMenuItem.Visible = true;
            }
            else
            {
                this.toolStripButtonRemove.Visible = true;
            }

            this.colorTable = new MyColorTable(ch);
            this.toolStripEx1.Renderer = new ToolStripProfessionalRenderer(this.colorTable);
            // Hidden here. AssignPostProcessor turns it back on after this method returns.
            this.DropDownButtonProcessing.Visible = false;

            this.SetupControl(this.traceParams);
        }
        /// <summary>
        /// Brings traceVisible and item visibility into line with the newly bound trace.
        /// </summary>
        private void SetupControl(TraceParams tp)
        {
            // This only ever hides. A control whose traceVisible is already false is never turned
            // back on here, even if tp.Enabled is true.
            if (!tp.Enabled)
            {
                this.traceVisible = false;
            }
            this.TraceVisibilityChanged();
        }

        /// <summary>
        /// The scroll position taken from the post-processing data's renderer.
        /// </summary>
        internal int DisplayIndex  // since last screen point
        {
            get
            {
                return this.vdasData.Renderer.ScrollPoint;
            }
        }

        /// <summary>
        /// Mixes two sources: ScrollPoint comes from vdasData, and SamplePerScreen from the graph's
        /// data. With ScrollPoint 500 and 1000 samples per screen it gives 1499.
        /// </summary>
        internal int RepaintIndex  // last screen point
        {
            get
            {
                // Index of the last sample on screen: the scroll position plus samples per screen
                // minus one.
                return this.vdasData.Renderer.ScrollPoint + this.graph.VDASPlusData.Parameters.Display.SamplePerScreen -1;
            }
        }

        /// <summary>
        /// Performs the whole rendering process now.
        /// This will repaint the whole surface synchronously.
        /// </summary>
        internal void ForceRender()
        {
            this.toolStripEx1.Invalidate();
            this.graph.ForceRender();
            // Parent.Update makes the parent repaint its invalid areas now, not when the message
            // loop gets to them.
            this.Parent.Update();
        }        


        /// <summary>
        /// Hooked in the designer and does nothing.
        /// </summary>
        private void DownButtonName_DropDownOpened(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Subscribed by the Assign methods. Property names are compared as literal strings, and
        /// other names are ignored.
        /// </summary>
        private void ch_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                this.DownButtonName.Text = this.traceParams.Name;
                return;
            }
            if (e.PropertyName == "Enabled")
            {
                // Lets an Enabled change made outside this toolbar update the visibility flag and
                // the items.
                this.traceVisible = this.traceParams.Enabled;
                this.TraceVisibilityChanged();
                return;
            }
            if (e.PropertyName == "ValuePerVerticalDiv")
            {
                this.UpdateVerticalDivUnits();
                return;
            }
        }

        /// <summary>
        /// Values and ValuesStrings are read index for index. With Values {1, 2, 5} and
        /// ValuePerVerticalDiv 2, the text becomes ValuesStrings[1] and item 1 is checked. With
        /// null strings, nothing changes.
        /// </summary>
        public void UpdateVerticalDivUnits()
        {
            VdasPlusVerticalUnits vu = this.traceParams.Units;
            var unitStrings = vu.ValuesStrings;
            if (unitStrings != null)
            {
                var unitVal = vu.Values;
                double actualVal = this.traceParams.ValuePerVerticalDiv;
                bool matchFound = false;
                // An exact floating-point match is needed. If the current value is not in the
                // list, the first entry is shown instead, but ValuePerVerticalDiv itself is not
                // changed.
                for (int i = 0; i < unitStrings.Length; i++)
                {
                    if (actualVal == unitVal[i])
                    {
                        this.toolStripComboBoxUnits.Text = unitStrings[i];
                        // Menu items line up index for index with ValuesStrings, because
                        // Units_UnitsChanged builds the item list from that same array.
                        this.SelectMenuItem(this.toolStripComboBoxUnits.DropDownItems[i] as ToolStripMenuItem);
                        matchFound = true;
						break;
                    }
                }
                if (!matchFound)
                {
                    this.toolStripComboBoxUnits.Text = unitStrings[0];
                    this.SelectMenuItem(this.toolStripComboBoxUnits.DropDownItems[0] as ToolStripMenuItem);
                }
            }
        }

        /// <summary>
        /// Checks the specified menu item and unchecks the other ones
        /// </summary>
        /// <param name="item">the item to check</param>
        private void SelectMenuItem(ToolStripMenuItem item)
        {
            item.Checked = true;
            // The other items are cast to ToolStripMenuItem. Units_UnitsChanged adds them as
            // strings, and a drop-down menu turns those into menu items.
            foreach (ToolStripItem i in this.toolStripComboBoxUnits.DropDownItems)
            {
                if (i != item)
                {
                    (i as ToolStripMenuItem).Checked = false;
                }
            }
        }

        /// <summary>
        /// Runs both as the UnitsChanged handler and directly with null arguments right after the
        /// units are assigned.
        /// </summary>
        private void Units_UnitsChanged(object sender, EventArgs e)
        {
            if (this.traceParams.Units.DisplayVolts)
            {
                // The mid-point label follows the units: in volts mode the mid-point is 5V,
                // otherwise zero. The "zero" substring test stops the text being set again when it
                // is already correct.
                if (this.toolStripMenuItemZeroAndScale.Text.Contains("zero"))
                {
                    this.toolStripMenuItemZeroAndScale.Text = "Set 5V at mid-point and scale to fit";
                }
            }
            else
            {
                if (!this.toolStripMenuItemZeroAndScale.Text.Contains("zero"))
                {
                    this.toolStripMenuItemZeroAndScale.Text = "Set zero at mid-point and scale to fit";
                }
            }

            // The drop-down is rebuilt from scratch on every units change, so any check mark is
            // lost until UpdateVerticalDivUnits runs again.
            this.toolStripComboBoxUnits.DropDownItems.Clear();
            string[] unitStrings = this.traceParams.Units.ValuesStrings;
            if (unitStrings != null)
            {
                foreach (string s in unitStrings)
                {
                    this.toolStripComboBoxUnits.DropDownItems.Add(s); // not efficient since each call ends with a layout event, but setting			
                    // the autosize to none prevents this.
                }
            }
        }

        public bool UpdateYValue(bool updateImmediately)
        {
            string str;
            // This type test is false only when traceParams is null, so an unbound control returns
            // false.
            if (this.traceParams is TraceParams)
            {
                // float.MaxValue marks "no cursor value" and is shown as "--".
                if (this.traceParams.CursorY == float.MaxValue)
                {
                    str = "--";
                }
                else
                {
                    // The label is shown once the first real value arrives. This method does not
                    // hide it again when the value goes back to "--".
                    if (!this.toolStripLabelY.Visible)
                    {
                        this.toolStripLabelY.Visible = true;
                    }

                    var cursorY = this.traceParams.CursorY;
                    var val = Math.Abs(cursorY);
                    string fmt;
                    // The digit count follows the vertical scale, and values above 999 always drop
                    // decimals. Example: 2.5 units per division gives "F2", so 1.234 shows as
                    // "1.23".
                    if (this.traceParams.ValuePerVerticalDiv >= 100 || val > 999)
                    {
                        fmt = "F0";
                    }
                    else if (this.traceParams.ValuePerVerticalDiv >= 10)
                    {
                        fmt = "F1";
                    }
                    else if (this.traceParams.ValuePerVerticalDiv >= 1)
                    {
                        fmt = "F2";
                    }
                    else
                    {
                        fmt = "F3";
                    }
                    // ToString uses the current culture, so the decimal separator follows the
                    // user's settings.
                    str = cursorY.ToString(fmt);
                }
                str = "Y = " + str;
                // The result is true only when the text changed. This lets callers collect several
                // updates and repaint once when updateImmediately is false.
                if (this.toolStripLabelY.Txt != str)
                {
                    this.toolStripLabelY.Txt = str;
                    if (updateImmediately)
                    {
                        this.toolStripLabelY.Invalidate();
                    }
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// float.MaxValue means there is no delta to show. It starts that way, so the delta label
        /// stays hidden until a value arrives.
        /// </summary>
        private float lastDeltaVal = float.MaxValue;
        public void UpdateDeltaYvalue(float val, bool updateImmediately)
        {
            lastDeltaVal = val;
            // When the delta is hidden, the value is still kept in lastDeltaVal, so showing the
            // trace or changing units later can redraw it through TraceVisibilityChanged or the
            // units handler.
            if (val == float.MaxValue || !this.traceVisible)
            {
                // A label that is already hidden is left alone.
                if (this.labelDelta.Visible)
                {
                    this.labelDelta.Visible = false;
                    return;
                }
            }
            else
            {
                // Converts the cursor distance to value units; the factor 10 treats val as a
                // fraction of a 10-division screen. Example: val 0.25 at 2 units per division
                // gives 0.25 * 10 * 2 = 5.
                var value = val * 10d * this.traceParams.ValuePerVerticalDiv;
                string fmt;
                // Plain format only for magnitudes strictly between 1 and 10. Anything else,
                // including exactly 1, exactly 10 and zero, goes to scientific form, so 5 shows as
                // "5" and 0.5 as "5E-1".
                if ((value < 10 && value > 1) || (value > -10 && value < -1))
                {
                    fmt = "{0:0.###}";
                }
                else
                {
                    fmt = "{0:0.###E+0}";
                }
                // string.Format uses the current culture. 12.5 is not below 10, so it goes to the
                // scientific form and shows as "1.25E+1".
                string str = string.Format(fmt, value);
                // Zero in scientific form prints as "0E+0", and it is replaced by a plain "0".
                if (str == "0E+0")
                {
                    str = "0";
                }
                this.labelDelta.Txt = "ΔY = " + str;
                if (!this.labelDelta.Visible)
                {
                    this.labelDelta.Visible = true;
                }
                if (updateImmediately)
                {
                    this.labelDelta.Invalidate();
                }
                return;
            }
        }
        private string yValueFormat = "";
        /// <summary>
        /// The visibility chosen in this toolbar. TraceVisibilityChanged copies it into
        /// traceParams.Enabled. It starts true.
        /// </summary>
        private bool traceVisible = true;


        private bool displayCustomButton = false;
        /// <summary>
        /// The custom button shows only when both this flag and traceVisible are true.
        /// TraceVisibilityChanged applies the same rule.
        /// </summary>
        public bool DisplayCustomButton
        {
            get { return displayCustomButton; }
            set 
            {
                displayCustomButton = value;
                if (this.buttonCustom.Visible != (value && this.traceVisible))
                {
                    this.buttonCustom.Visible = (value && this.traceVisible);
                }
            }
        }

        /// <summary>
        /// Gives the owner direct access to the custom drop-down button and its items.
        /// </summary>
        public ToolStripDropDownButton CustomButton
        {
            get { return this.buttonCustom; }
        }

        /// <summary>
        /// Disables the refresh button without hiding it. Its visibility still follows
        /// TraceVisibilityChanged.
        /// </summary>
        public void DisableRefreshBtn()
        {
            this.toolStripButtonRefresh.Enabled = false;
        }

        /// <summary>
        /// Pushes traceVisible into the trace and into every toolbar item. Each item's visibility
        /// combines traceVisible with a rule based on the trace type or a flag.
        /// </summary>
        public void TraceVisibilityChanged()
        {
            // Writing tp.Enabled raises PropertyChanged. ch_PropertyChanged then calls this method
            // again with the same value, and that second call leaves the state unchanged.
            bool isVisible = this.traceVisible;
            TraceParams tp = this.traceParams;
            tp.Enabled = isVisible;
            this.assign_image_toolStripButtonVisible();

            // Runs again so the delta label hides or comes back together with the trace.
            this.UpdateDeltaYvalue(this.lastDeltaVal, false);

            foreach (ToolStripItem i in this.toolStripEx1.Items)
            {
                // The delta label keeps its own visibility from UpdateDeltaYvalue. The
                // visible-toggle and name buttons always stay shown, so a hidden trace can still
                // be turned back on.
                if (i != this.labelDelta)
                {
                    if (i == this.toolStripButtonTrigger)
                    {
                        VdasPlusData vd = null;
                        // graph is null until an Assign method has set it, and then the trigger
                        // button stays hidden.
                        if (this.graph != null)
                        {
                            vd = this.graph.VDASPlusData;
                        }
                        Channel ch = this.traceParams as Channel;
                        // The trigger button shows only on a physical channel, in
                        // non-AmortizerShots mode, with a persistent sample clock, when the trace
                        // is enabled and the source is not the internal digital trigger.
                        i.Visible = (vd != null && vd.Parameters.Mode != VdasPlusParams.ScopeMode.AmortizerShots && vd.Parameters.Sampling.SampleTrigger== SamplingParams.SampleEvent.PersistentSampleClock && ch != null && ch.DisplayTriggerButton && tp.Enabled && vd.Parameters.Trigger.TriggerSrc!= ELNODOR.TriggerBox.Trigger.TriggerSource.InternalDigital);
                        // The icon shows an active edge only when the trigger source is the
                        // channel this trace is linked to. Otherwise, or with no graph yet, it shows
                        // the disabled icon, even while the button is visible.
                        if (vd != null && ((vd.Parameters.Trigger.TriggerSrc == ELNODOR.TriggerBox.Trigger.TriggerSource.Channel1 && this.traceParams.LinkedToCh1) ||
                            (vd.Parameters.Trigger.TriggerSrc == ELNODOR.TriggerBox.Trigger.TriggerSource.Channel2 && !this.traceParams.LinkedToCh1)))
                        {
                            if (vd.Parameters.Trigger.TriggerEdge == Edge.Rising)
                            {
                                this.toolStripButtonTrigger.Image = ELNODOR.UI.Properties.Resources.TriggerRisingWithArraw;
                            }
                            else
                            {
                                this.toolStripButtonTrigger.Image = ELNODOR.UI.Properties.Resources.TriggerFallingWithArraw;
                            }
                        }
                        else
                        {
                            this.toolStripButtonTrigger.Image = ELNODOR.UI.Properties.Resources.TriggerDisabled2;
                        }
                        // Skips the general visibility rules below, which do not apply to the
                        // trigger button.
                        continue;
                    }
                    else if (i != this.toolStripButtonVisible && i != this.DownButtonName)
                    {
                        // Remove shows for non-channels, processing for PostProcessParams, add for
                        // anything but references, refresh only for references, and custom by its
                        // flag. Each of these also needs the trace to be visible.
                        if (i == this.toolStripButtonRemove)
                        {
                            i.Visible = isVisible && !(this.traceParams is Channel);
                        }
                        else if (i == this.DropDownButtonProcessing)
                        {
                            i.Visible = isVisible && this.traceParams is PostProcessParams;
                        }
                        else if (i == this.toolStripDropDownAdd)
                        {
                            i.Visible = isVisible && this.traceParams is not ReferenceTraceParams;
                        }
                        else if (i == this.toolStripButtonRefresh)
                        {
                            i.Visible = isVisible && this.traceParams is ReferenceTraceParams;
                        }
                        else if (i == this.buttonCustom)
                        {
                            i.Visible = isVisible && this.displayCustomButton;
                        }
                        else
                        {
                            i.Visible = isVisible;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// A bright tick means visible and a dimmed tick means hidden.
        /// </summary>
        private void assign_image_toolStripButtonVisible()
        {
            if (this.traceVisible)
            {
                this.toolStripButtonVisible.Image = ELNODOR.UI.Properties.Resources.tick_B_16x19;
            }
            else
            {
                this.toolStripButtonVisible.Image = ELNODOR.UI.Properties.Resources.tick_B_16x19_DIM3;
            }
        }
        /// <summary>
        /// Assigns the tick image during painting if none has been set yet, for example before any
        /// Assign call ran TraceVisibilityChanged.
        /// </summary>
        private void toolStripButtonVisible_Paint(object sender, PaintEventArgs e)
        {
            if (this.toolStripButtonVisible.Image == null)
            {
                this.assign_image_toolStripButtonVisible();
            }
        }

        /// <summary>
        /// Clicking the entry that is already shown does nothing. Otherwise the clicked item's
        /// index picks the value at the same index in Units.Values.
        /// </summary>
        private void toolStripComboBoxUnits_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (this.toolStripComboBoxUnits.Text != e.ClickedItem.Text)
            {
                this.toolStripComboBoxUnits.Text = e.ClickedItem.Text;
                int idx = this.toolStripComboBoxUnits.DropDownItems.IndexOf(e.ClickedItem);
                if (idx >= 0)
                {
                    var vals = this.traceParams.Units.Values;
                    this.traceParams.ValuePerVerticalDiv = vals[idx];
                    this.SelectMenuItem(this.toolStripComboBoxUnits.DropDownItems[idx] as ToolStripMenuItem);
                }
                // The delta label is redrawn because its value is scaled by ValuePerVerticalDiv.
                this.UpdateDeltaYvalue(lastDeltaVal, false);
            }
        }

        /// <summary>
        /// The kind of trace requested through AddTraceHandler.
        /// </summary>
        public enum NewTraceType
        {
            Smooth,
            Derivative_1st,
            Derivative_2nd,
            Reference,
        }
        /// <summary>
        /// Receives this control and the source trace. Creating the new trace is left to the
        /// subscriber.
        /// </summary>
        public delegate void NewTraceEventHandler(VdasPlusTraceCtrl sender, TraceParams channel, NewTraceType traceType);
        public event NewTraceEventHandler AddTraceHandler;
        /// <summary>
        /// The signature of CustomButtonClicked, which passes the bound trace.
        /// </summary>
        public delegate void TraceControlHandler(VdasPlusTraceCtrl sender, TraceParams trace);
        public event TraceControlHandler CustomButtonClicked;
        private void toolStripDropDownButton1_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {

            // Items are matched by position: reference, smoothed, 1st derivative, 2nd derivative.
            // Derived traces are only ever requested from a physical Channel.
            if (e.ClickedItem == this.toolStripDropDownAdd.DropDownItems[0])
            {

                // Reference traces can be requested from any trace that shows this menu, and the
                // menu is hidden for references themselves.
                if (AddTraceHandler != null)
                {
                    this.AddTraceHandler(this, this.traceParams, NewTraceType.Reference);
                }
            }
            else if (e.ClickedItem == this.toolStripDropDownAdd.DropDownItems[1])
            {
                if (AddTraceHandler != null && this.traceParams is Channel)
                {
                    this.AddTraceHandler(this, this.traceParams, NewTraceType.Smooth);
                }
            }
            else if (e.ClickedItem == this.toolStripDropDownAdd.DropDownItems[2])
            {
                if (AddTraceHandler != null && this.traceParams is Channel)
                {
                    this.AddTraceHandler(this, this.traceParams, NewTraceType.Derivative_1st);
                }
            }
            else if (e.ClickedItem == this.toolStripDropDownAdd.DropDownItems[3])
            {
                if (AddTraceHandler != null && this.traceParams is Channel)
                {
                    this.AddTraceHandler(this, this.traceParams, NewTraceType.Derivative_2nd);
                }
            }
        }

        /// <summary>
        /// Shared by the remove and refresh events, which pass only this control.
        /// </summary>
        public delegate void RemoveTraceEventHandler(VdasPlusTraceCtrl sender);
        public event RemoveTraceEventHandler RemoveTraceHandler;
        public event RemoveTraceEventHandler RefreshTraceHandler;
        /// <summary>
        /// Raised by the remove button and by the context menu's "Delete trace" item. Removing the
        /// control is left to the subscriber.
        /// </summary>
        private void toolStripButtonRemove_Click(object sender, EventArgs e)
        {
            if (RemoveTraceHandler != null)
            {
                RemoveTraceHandler(this);
            }
        }

        /// <summary>
        /// The typed name is committed when the drop-down closes. The name button's text is updated
        /// by ch_PropertyChanged when the trace reports the Name change.
        /// </summary>
        private void DownButtonName_DropDownClosed(object sender, EventArgs e)
        {
            // This assumes the name dialog was already created by DownButtonName_Click before the
            // drop-down closes.
            if (this.propertiesDlg.textBoxName.Text != this.traceParams.Name)
            {
                this.traceParams.Name = propertiesDlg.textBoxName.Text;
            }
        }


        /// <summary>
        /// This handler and the toolbar's MouseEnter handler set the default cursor when the
        /// pointer enters the control or its toolbar.
        /// </summary>
        private void VdasPlusTraceCtrl_MouseEnter(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
        }

        private void toolStripEx1_MouseEnter(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Checks this item and unchecks the other two, so the shift button repeats this method
        /// from now on. It also applies the method straight away.
        /// </summary>
        private void toolStripMenuItemShiftAndScale_Click(object sender, EventArgs e)
        {
            var shift = sender as ToolStripMenuItem;
            shift.Checked = true;
            this.toolStripMenuItemZeroAndScale.Checked = false;
            this.toolStripMenuItemZeroBottomAndScale.Checked = false;
            if (this.traceParams != null)
            {
                double thresh = this.traceParams.ShiftIntoView();
                // LevelThreshold is taken from the shift result only for a Channel that holds at
                // least a full screen of samples. In AmortizerShots mode, or when ShiftIntoView
                // returns double.MaxValue, it is not used.
                if (graph.VDASPlusData.Parameters.Mode != VdasPlusParams.ScopeMode.AmortizerShots && thresh != double.MaxValue)
                {
                    if (this.traceParams is Channel c)
                    {
                        if (c.Data.ValueCount >= this.graph.VDASPlusData.Parameters.Display.SamplePerScreen)
                        {
                            c.LevelThreshold = thresh;
                        }
                    }
                }
                // The graph has to be reconfigured after an offset or scale change so the new
                // vertical mapping is drawn. The delta label is then redrawn because its value
                // depends on the scale.
                this.graph.ForceReconfigure();
                this.UpdateDeltaYvalue(this.lastDeltaVal, false);
            }
        }
        /// <summary>
        /// Makes zero-at-mid-point the checked method and applies ZeroOffsetAndScale to the trace
        /// at once.
        /// </summary>
        private void toolStripMenuItemScaleOnly_Click(object sender, EventArgs e)
        {
            this.toolStripMenuItemShiftAndScale.Checked = false;
			this.toolStripMenuItemZeroAndScale.Checked = true;
            this.toolStripMenuItemZeroBottomAndScale.Checked = false;
            if (this.traceParams != null)
            {
                this.traceParams.ZeroOffsetAndScale();
                this.graph.ForceReconfigure();
                this.UpdateDeltaYvalue(this.lastDeltaVal, false);
            }
        }
        /// <summary>
        /// Makes zero-at-bottom the checked method and applies ZeroBottomAndScale to the trace at
        /// once.
        /// </summary>
        private void toolStripMenuItemZeroBottomAndScale_Click(object sender, EventArgs e)
        {
            this.toolStripMenuItemShiftAndScale.Checked = false;
            this.toolStripMenuItemZeroAndScale.Checked = false;
            this.toolStripMenuItemZeroBottomAndScale.Checked = true;
            if (this.traceParams != null)
            {
                this.traceParams.ZeroBottomAndScale();
                this.graph.ForceReconfigure();
                this.UpdateDeltaYvalue(this.lastDeltaVal, false);
            }
        }
        /// <summary>
        /// Applies the method currently checked in the method drop-down without changing which one
        /// is checked.
        /// </summary>
        private void toolStripButtonShift_Click(object sender, EventArgs e)
        {
            if (this.traceParams != null)
            {
                // The shift button repeats whichever method is checked in the drop-down. When
                // neither of the first two is checked, zero-at-bottom is used.
                if (this.toolStripMenuItemShiftAndScale.Checked)
                {
                    double thresh = this.traceParams.ShiftIntoView();
                    if (graph.VDASPlusData.Parameters.Mode != VdasPlusParams.ScopeMode.AmortizerShots && thresh != double.MaxValue)
                    {
                        if (this.traceParams is Channel c)
                        {
                            if (c.Data.ValueCount >= this.graph.VDASPlusData.Parameters.Display.SamplePerScreen)
                            {
                                c.LevelThreshold = thresh;
                            }
                        }
                    }
                }
                else if(this.toolStripMenuItemZeroAndScale.Checked)
                {
                    this.traceParams.ZeroOffsetAndScale();
                }
                else
                {
                    this.traceParams.ZeroBottomAndScale();
                }
                this.graph.ForceReconfigure();
                this.UpdateDeltaYvalue(this.lastDeltaVal, false);
            }
        }
        /// <summary>
        /// Lets the owner choose what the shift button repeats.
        /// </summary>
        public void SetDefaultScaleButtonAction(bool shiftAndScaleToFit)
        {
			// This only switches between the first two methods and leaves the zero-at-bottom item
			// as it is.
			this.toolStripMenuItemZeroAndScale.Checked = !shiftAndScaleToFit;
			this.toolStripMenuItemShiftAndScale.Checked = shiftAndScaleToFit;
		}

        /// <summary>
        /// True only when shift-and-scale is the checked method.
        /// </summary>
        public bool DefaultScaleButtonIsShiftAndScale()
        {
            return this.toolStripMenuItemShiftAndScale.Checked;
        }

        /// <summary>
        /// Toggles visibility. The context menu's Show and Hide items call this handler too.
        /// </summary>
        private void toolStripButtonVisible_Click(object sender, EventArgs e)
        {
            this.traceVisible = !this.traceVisible;
            this.TraceVisibilityChanged();
        }

        /// <summary>
        /// Asks the owner to reset this reference trace. The control changes nothing itself.
        /// </summary>
        private void toolStripButtonRefresh_Click(object sender, EventArgs e)
        {
            if (this.RefreshTraceHandler != null)
            {
                this.RefreshTraceHandler(this);
            }

        }

        /// <summary>
        /// The button shows only for a Channel, so ch is expected to be non-null here. Trigger
        /// settings are written directly and nothing is redrawn by this method.
        /// </summary>
        private void toolStripButtonTrigger_Click(object sender, EventArgs e)
        {
            VdasPlusParams p = this.graph.VDASPlusData.Parameters;
            Channel ch = this.traceParams as Channel;
            // Clicking here selects this channel as the trigger source, starting on the rising
            // edge. Clicking again while it is the source flips the edge between rising and
            // falling.
            if (ch.ChannelInput == Channel.VdasPlusInput.CHANNEL_A)
            {
                if (p.Trigger.TriggerSrc == Trigger.TriggerSource.Channel1)
                {
                    if (p.Trigger.TriggerEdge == Edge.Rising)
                    {
                        p.Trigger.TriggerEdge = Edge.Falling;
                    }
                    else 
                    {
                        p.Trigger.TriggerEdge = Edge.Rising;
                    }
                }
                else
                {
                    p.Trigger.TriggerSrc = Trigger.TriggerSource.Channel1;
                    p.Trigger.TriggerEdge = Edge.Rising;
                }
            }
            else
            {
                // Any input other than CHANNEL_A is treated as the second channel.
                if (p.Trigger.TriggerSrc == Trigger.TriggerSource.Channel2)
                {
                    if (p.Trigger.TriggerEdge == Edge.Rising)
                    {
                        p.Trigger.TriggerEdge = Edge.Falling;
                    }
                    else
                    {
                        p.Trigger.TriggerEdge = Edge.Rising;
                    }
                }
                else
                {
                    p.Trigger.TriggerSrc = Trigger.TriggerSource.Channel2;
                    p.Trigger.TriggerEdge = Edge.Rising;
                }
            }
        }

        /// <summary>
        /// Raises CustomButtonClicked with the bound trace. Without subscribers the click does
        /// nothing.
        /// </summary>
        private void buttonCustom_Click(object sender, EventArgs e)
        {
            if (this.CustomButtonClicked != null)
            {
                this.CustomButtonClicked.Invoke(this, this.traceParams);
            }
        }

        private void buttonCustom_DropDownOpening(object sender, EventArgs e)
        {
            this.toolStripEx1.ShowItemToolTips = false;
        }
        /// <summary>
        /// Hooked by the processing and custom buttons in the designer, and does nothing.
        /// </summary>
        private void DropDownClosed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Shared opening handler for the processing and custom buttons. It turns off toolbar
        /// tooltips while their drop-downs are open.
        /// </summary>
        private void DropDownOpening(object sender, EventArgs e)
        {
            this.toolStripEx1.ShowItemToolTips = false;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The popups are not owned by the components container, so they have to be disposed of
            // here with their hosted dialogs (Mono disposes neither an item's drop-down with the item
            // nor, without failing, a hosted dialog from a finalizer).
            if (disposing)
            {
                this.DownButtonName.DropDown.Dispose();
            }
            if (disposing && processingPopup != null)
            {
                this.processingPopup.Dispose();
                this.processingPopup = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The designer layout. The AddRange order sets the toolbar order, and the add menu's item
        /// order is the order toolStripDropDownButton1_DropDownItemClicked relies on by index.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VdasPlusTraceCtrl));
            toolStripEx1 = new ELNODOR.UI.ToolStripEx();
            DownButtonName = new ToolStripDropDownButton();
            toolStripButtonVisible = new ToolStripButton();
            toolStripButtonTrigger = new ToolStripButton();
            toolStripButtonShift = new ToolStripButton();
            toolStripDropDownButton2 = new ToolStripDropDownButton();
            toolStripMenuItemShiftAndScale = new ToolStripMenuItem();
            toolStripMenuItemZeroAndScale = new ToolStripMenuItem();
            toolStripMenuItemZeroBottomAndScale = new ToolStripMenuItem();
            toolStripComboBoxUnits = new ToolStripDropDownButton();
            DropDownButtonProcessing = new ToolStripDropDownButton();
            toolStripButtonRefresh = new ToolStripButton();
            toolStripButtonRemove = new ToolStripButton();
            toolStripDropDownAdd = new ToolStripDropDownButton();
            addAReferenceTraceToolStripMenuItem = new ToolStripMenuItem();
            addSmoothedToolStripMenuItem = new ToolStripMenuItem();
            addADerivedTraceToolStripMenuItem = new ToolStripMenuItem();
            add2ndDerivativeToolStripMenuItem = new ToolStripMenuItem();
            buttonCustom = new ToolStripDropDownButton();
            toolStripLabelY = new VdasPlusGraph.ToolStripLabelNew();
            labelDelta = new VdasPlusGraph.ToolStripLabelNew();
            toolStripEx1.SuspendLayout();
            SuspendLayout();
            // 
            // toolStripEx1
            // 
            toolStripEx1.ClickThrough = true;
            toolStripEx1.Dock = DockStyle.None;
            toolStripEx1.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            toolStripEx1.GripMargin = new Padding(0);
            toolStripEx1.GripStyle = ToolStripGripStyle.Hidden;
            toolStripEx1.ImageScalingSize = new Size(18, 18);
            toolStripEx1.Items.AddRange(new ToolStripItem[] { DownButtonName, toolStripButtonVisible, toolStripButtonTrigger, toolStripButtonShift, toolStripDropDownButton2, toolStripComboBoxUnits, DropDownButtonProcessing, toolStripButtonRefresh, toolStripButtonRemove, toolStripDropDownAdd, buttonCustom, toolStripLabelY, labelDelta });
            toolStripEx1.Location = new Point(0, 0);
            toolStripEx1.Name = "toolStripEx1";
            toolStripEx1.RenderMode = ToolStripRenderMode.System;
            toolStripEx1.ShowItemToolTips = false;
            toolStripEx1.Size = new Size(575, 26);
            toolStripEx1.TabIndex = 14;
            toolStripEx1.Text = "toolStripEx1";
            toolStripEx1.MouseEnter += toolStripEx1_MouseEnter;
            // 
            // DownButtonName
            // 
            DownButtonName.DisplayStyle = ToolStripItemDisplayStyle.Text;
            DownButtonName.Image = (Image)resources.GetObject("DownButtonName.Image");
            DownButtonName.ImageAlign = ContentAlignment.TopLeft;
            DownButtonName.ImageScaling = ToolStripItemImageScaling.None;
            DownButtonName.Name = "DownButtonName";
            DownButtonName.Size = new Size(78, 23);
            DownButtonName.Text = "Channel 1";
            DownButtonName.TextImageRelation = TextImageRelation.Overlay;
            DownButtonName.ToolTipText = "Trace name";
            DownButtonName.DropDownClosed += this.DownButtonName_DropDownClosed;
            DownButtonName.DropDownOpened += this.DownButtonName_DropDownOpened;
            DownButtonName.Click += this.DownButtonName_Click;
            // 
            // toolStripButtonVisible
            // 
            toolStripButtonVisible.AutoSize = false;
            toolStripButtonVisible.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButtonVisible.ImageScaling = ToolStripItemImageScaling.None;
            toolStripButtonVisible.Name = "toolStripButtonVisible";
            toolStripButtonVisible.Size = new Size(23, 23);
            toolStripButtonVisible.Text = "toolStripButton4";
            toolStripButtonVisible.ToolTipText = "Indicates whether the trace is visible\r\n";
            toolStripButtonVisible.Click += this.toolStripButtonVisible_Click;
            toolStripButtonVisible.Paint += this.toolStripButtonVisible_Paint;
            // 
            // toolStripButtonTrigger
            // 
            toolStripButtonTrigger.AutoSize = false;
            toolStripButtonTrigger.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButtonTrigger.ImageScaling = ToolStripItemImageScaling.None;
            toolStripButtonTrigger.Name = "toolStripButtonTrigger";
            toolStripButtonTrigger.Size = new Size(27, 23);
            toolStripButtonTrigger.Text = "toolStripButton1";
            toolStripButtonTrigger.ToolTipText = "Scope trigger mode";
            toolStripButtonTrigger.Visible = false;
            toolStripButtonTrigger.Click += this.toolStripButtonTrigger_Click;
            // 
            // toolStripButtonShift
            // 
            toolStripButtonShift.AutoSize = false;
            toolStripButtonShift.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButtonShift.Image = (Image)resources.GetObject("toolStripButtonShift.Image");
            toolStripButtonShift.ImageScaling = ToolStripItemImageScaling.None;
            toolStripButtonShift.Margin = new Padding(3, 1, 0, 2);
            toolStripButtonShift.Name = "toolStripButtonShift";
            toolStripButtonShift.Padding = new Padding(1, 0, 1, 0);
            toolStripButtonShift.Size = new Size(29, 23);
            toolStripButtonShift.ToolTipText = "Shift the trace into view by adjusting the vertical scale and offset.";
            toolStripButtonShift.Click += this.toolStripButtonShift_Click;
            // 
            // toolStripDropDownButton2
            // 
            toolStripDropDownButton2.AutoSize = false;
            toolStripDropDownButton2.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripDropDownButton2.DropDownItems.AddRange(new ToolStripItem[] { toolStripMenuItemShiftAndScale, toolStripMenuItemZeroAndScale, toolStripMenuItemZeroBottomAndScale });
            toolStripDropDownButton2.ImageScaling = ToolStripItemImageScaling.None;
            toolStripDropDownButton2.Name = "toolStripDropDownButton2";
            toolStripDropDownButton2.Size = new Size(13, 23);
            toolStripDropDownButton2.Text = "toolStripDropDownButton2";
            toolStripDropDownButton2.ToolTipText = "Select the method used by the vertical shift and scale button";
            // 
            // toolStripMenuItemShiftAndScale
            // 
            toolStripMenuItemShiftAndScale.Checked = true;
            toolStripMenuItemShiftAndScale.CheckState = CheckState.Checked;
            toolStripMenuItemShiftAndScale.Name = "toolStripMenuItemShiftAndScale";
            toolStripMenuItemShiftAndScale.Size = new Size(290, 22);
            toolStripMenuItemShiftAndScale.Text = "Shift and scale to fit";
            toolStripMenuItemShiftAndScale.Click += this.toolStripMenuItemShiftAndScale_Click;
            // 
            // toolStripMenuItemZeroAndScale
            // 
            toolStripMenuItemZeroAndScale.Name = "toolStripMenuItemZeroAndScale";
            toolStripMenuItemZeroAndScale.Size = new Size(290, 22);
            toolStripMenuItemZeroAndScale.Text = "Set zero at mid-point and scale to fit";
            toolStripMenuItemZeroAndScale.Click += this.toolStripMenuItemScaleOnly_Click;
            // 
            // toolStripMenuItemZeroBottomAndScale
            // 
            toolStripMenuItemZeroBottomAndScale.Name = "toolStripMenuItemZeroBottomAndScale";
            toolStripMenuItemZeroBottomAndScale.Size = new Size(290, 22);
            toolStripMenuItemZeroBottomAndScale.Text = "Set zero at bottom and scale to fit";
            toolStripMenuItemZeroBottomAndScale.Visible = false;
            toolStripMenuItemZeroBottomAndScale.Click += this.toolStripMenuItemZeroBottomAndScale_Click;
            // 
            // toolStripComboBoxUnits
            // 
            toolStripComboBoxUnits.DisplayStyle = ToolStripItemDisplayStyle.Text;
            toolStripComboBoxUnits.Image = (Image)resources.GetObject("toolStripComboBoxUnits.Image");
            toolStripComboBoxUnits.ImageScaling = ToolStripItemImageScaling.None;
            toolStripComboBoxUnits.Margin = new Padding(3, 1, 0, 2);
            toolStripComboBoxUnits.Name = "toolStripComboBoxUnits";
            toolStripComboBoxUnits.Size = new Size(45, 23);
            toolStripComboBoxUnits.Text = "Vert";
            toolStripComboBoxUnits.ToolTipText = "Units per vertical division";
            toolStripComboBoxUnits.DropDownItemClicked += this.toolStripComboBoxUnits_DropDownItemClicked;
            // 
            // DropDownButtonProcessing
            // 
            DropDownButtonProcessing.AutoSize = false;
            DropDownButtonProcessing.DisplayStyle = ToolStripItemDisplayStyle.Image;
            DropDownButtonProcessing.Image = (Image)resources.GetObject("DropDownButtonProcessing.Image");
            DropDownButtonProcessing.ImageScaling = ToolStripItemImageScaling.None;
            DropDownButtonProcessing.Name = "DropDownButtonProcessing";
            DropDownButtonProcessing.Size = new Size(36, 23);
            DropDownButtonProcessing.Text = "toolStripDropDownButton2";
            DropDownButtonProcessing.ToolTipText = "Adjust post-processing parameters";
            DropDownButtonProcessing.DropDownClosed += this.DropDownClosed;
            DropDownButtonProcessing.DropDownOpening += this.DropDownOpening;
            // 
            // toolStripButtonRefresh
            // 
            toolStripButtonRefresh.AutoSize = false;
            toolStripButtonRefresh.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButtonRefresh.Image = (Image)resources.GetObject("toolStripButtonRefresh.Image");
            toolStripButtonRefresh.ImageScaling = ToolStripItemImageScaling.None;
            toolStripButtonRefresh.Name = "toolStripButtonRefresh";
            toolStripButtonRefresh.Size = new Size(23, 23);
            toolStripButtonRefresh.ToolTipText = "Reset reference trace";
            toolStripButtonRefresh.Visible = false;
            toolStripButtonRefresh.Click += this.toolStripButtonRefresh_Click;
            // 
            // toolStripButtonRemove
            // 
            toolStripButtonRemove.AutoSize = false;
            toolStripButtonRemove.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButtonRemove.Image = (Image)resources.GetObject("toolStripButtonRemove.Image");
            toolStripButtonRemove.ImageScaling = ToolStripItemImageScaling.None;
            toolStripButtonRemove.Name = "toolStripButtonRemove";
            toolStripButtonRemove.Size = new Size(23, 23);
            toolStripButtonRemove.ToolTipText = "Remove the trace";
            toolStripButtonRemove.Visible = false;
            toolStripButtonRemove.Click += this.toolStripButtonRemove_Click;
            // 
            // toolStripDropDownAdd
            // 
            toolStripDropDownAdd.AutoSize = false;
            toolStripDropDownAdd.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripDropDownAdd.DropDownItems.AddRange(new ToolStripItem[] { addAReferenceTraceToolStripMenuItem, addSmoothedToolStripMenuItem, addADerivedTraceToolStripMenuItem, add2ndDerivativeToolStripMenuItem });
            toolStripDropDownAdd.Image = (Image)resources.GetObject("toolStripDropDownAdd.Image");
            toolStripDropDownAdd.Name = "toolStripDropDownAdd";
            toolStripDropDownAdd.Size = new Size(31, 23);
            toolStripDropDownAdd.Text = "Add processed trace";
            toolStripDropDownAdd.ToolTipText = "Add an new trace based on this one";
            toolStripDropDownAdd.DropDownItemClicked += this.toolStripDropDownButton1_DropDownItemClicked;
            // 
            // addAReferenceTraceToolStripMenuItem
            // 
            addAReferenceTraceToolStripMenuItem.Name = "addAReferenceTraceToolStripMenuItem";
            addAReferenceTraceToolStripMenuItem.Size = new Size(186, 22);
            addAReferenceTraceToolStripMenuItem.Text = "Add reference";
            // 
            // addSmoothedToolStripMenuItem
            // 
            addSmoothedToolStripMenuItem.Name = "addSmoothedToolStripMenuItem";
            addSmoothedToolStripMenuItem.Size = new Size(186, 22);
            addSmoothedToolStripMenuItem.Text = "Add smoothed";
            addSmoothedToolStripMenuItem.Visible = false;
            // 
            // addADerivedTraceToolStripMenuItem
            // 
            addADerivedTraceToolStripMenuItem.Name = "addADerivedTraceToolStripMenuItem";
            addADerivedTraceToolStripMenuItem.Size = new Size(186, 22);
            addADerivedTraceToolStripMenuItem.Text = "Add 1st derivative";
            addADerivedTraceToolStripMenuItem.Visible = false;
            // 
            // add2ndDerivativeToolStripMenuItem
            // 
            add2ndDerivativeToolStripMenuItem.Name = "add2ndDerivativeToolStripMenuItem";
            add2ndDerivativeToolStripMenuItem.Size = new Size(186, 22);
            add2ndDerivativeToolStripMenuItem.Text = "Add 2nd derivative";
            add2ndDerivativeToolStripMenuItem.Visible = false;
            // 
            // buttonCustom
            // 
            buttonCustom.DisplayStyle = ToolStripItemDisplayStyle.Image;
            buttonCustom.Image = (Image)resources.GetObject("buttonCustom.Image");
            buttonCustom.ImageScaling = ToolStripItemImageScaling.None;
            buttonCustom.Name = "buttonCustom";
            buttonCustom.Size = new Size(29, 23);
            buttonCustom.Text = "toolStripDropDownButton1";
            buttonCustom.Visible = false;
            buttonCustom.Click += this.buttonCustom_Click;
            buttonCustom.DropDownClosed += this.DropDownClosed;
            buttonCustom.DropDownOpening += this.DropDownOpening;
            // 
            // toolStripLabelY
            // 
            toolStripLabelY.AutoSize = false;
            toolStripLabelY.Name = "toolStripLabelY";
            toolStripLabelY.Size = new Size(76, 23);
            toolStripLabelY.Text = null;
            toolStripLabelY.ToolTipText = "Trace value at mouse position";
            toolStripLabelY.Txt = "Y = -XXX.Xi";
            toolStripLabelY.Visible = false;
            // 
            // labelDelta
            // 
            labelDelta.AutoSize = false;
            labelDelta.Name = "labelDelta";
            labelDelta.Size = new Size(102, 23);
            labelDelta.Text = null;
            labelDelta.ToolTipText = "Difference between horizontal cursors";
            labelDelta.Txt = "ΔY = X.XXXE-X-";
            labelDelta.Visible = false;
            // 
            // VdasPlusTraceCtrl
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BackColor = SystemColors.Control;
            BorderStyle = BorderStyle.FixedSingle;
            Controls.Add(toolStripEx1);
            Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            Margin = new Padding(3, 0, 0, 0);
            Name = "VdasPlusTraceCtrl";
            Size = new Size(575, 26);
            MouseEnter += VdasPlusTraceCtrl_MouseEnter;
            toolStripEx1.ResumeLayout(false);
            toolStripEx1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }

        /// <summary>
        /// The designer component container. Dispose frees it only when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ELNODOR.UI.ToolStripEx toolStripEx1;
        private ToolStripButton toolStripButtonRemove;
        private ToolStripButton toolStripButtonVisible;
        private ToolStripButton toolStripButtonShift;
        /// <summary>
        /// A label type from the graph whose Txt is written by UpdateYValue.
        /// </summary>
        private VdasPlusGraph.ToolStripLabelNew toolStripLabelY;
        /// <summary>
        /// A drop-down button whose items Units_UnitsChanged rebuilds from the units' value
        /// strings.
        /// </summary>
        private ToolStripDropDownButton toolStripComboBoxUnits;
        private ToolStripDropDownButton toolStripDropDownAdd;
        private ToolStripMenuItem addAReferenceTraceToolStripMenuItem;
        private ToolStripMenuItem addADerivedTraceToolStripMenuItem;
        private ToolStripMenuItem addSmoothedToolStripMenuItem;
        private ToolStripDropDownButton DownButtonName;
        private ToolStripDropDownButton DropDownButtonProcessing;
        private ToolStripMenuItem add2ndDerivativeToolStripMenuItem;
        /// <summary>
        /// A label showing the cursor delta. Its text and visibility are managed only by
        /// UpdateDeltaYvalue.
        /// </summary>
        private VdasPlusGraph.ToolStripLabelNew labelDelta;
        /// <summary>
        /// The small arrow beside the shift button, holding the three scaling method items.
        /// </summary>
        private ToolStripDropDownButton toolStripDropDownButton2;
        private ToolStripMenuItem toolStripMenuItemZeroAndScale;
        private ToolStripMenuItem toolStripMenuItemShiftAndScale;
        private ToolStripButton toolStripButtonRefresh;
        private ToolStripButton toolStripButtonTrigger;
        private ToolStripDropDownButton buttonCustom;
        private ToolStripMenuItem toolStripMenuItemZeroBottomAndScale;
    }
}
