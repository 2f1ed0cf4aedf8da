/*
 * Drives the display for a single-shaft turbojet rig with reheat, laid out as grouped data
 * controls beside a XAML rig diagram. Measured fields are read as 16-bit values at fixed byte
 * offsets and scaled. Derived fields have no offset and take their value from a TQEquation whose
 * letters A–F are bound to other fields through RefFieldItems. Each measured field, and the T3
 * average, goes through Field_ProcessNewData, which rescales the Na channel, smooths with one
 * shared GTFilter and clamps to the field's range. The constructor must run InitializeComponent
 * before wiring GT_Logic as the logic component, and that filter is cleared each time comms start.
 */
using System;
using System.Windows.Forms;
using ELNODOR.Communications;
using ELNODOR.Data;
using ELNODOR.UI;
using ELNODOR.UI.Containers;
using ELNODOR.VDAS.VdasPlus;

namespace ELNODOR.VDAS.Forms
{
    /// <summary>
    /// The attribute holds plain descriptive strings, and the window Text set in
    /// InitializeComponent repeats FormName with a trailing space.
    /// </summary>
    [VDASForm(
        FormName = "GT100RS Turbojet Trainer with Reheat",
        Range = "Thermodynamics",
        Description = "Experiments which show the working of a single-shaft gas turbojet with reheat (afterburner)"
        )
    ]
	public class GT100RSForm : VDASBaseForm
	{
        /// <summary>
        /// Created in InitializeComponent and released by Dispose when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private BaseFormPanel baseFormPanel1;
        private TQPanelGroup tqPanelGroup4;
        private TQSplitter tqSplitter3;
        private TQPanelGroup tqPanelGroup3;
        private TQGroupBox tqGroupBox1;
        private TQDataControl tqDataControl3;
        private TQSplitter tqSplitter2;
        private TQPanelGroup tqPanelGroup2;
        private TQDataControl tqDataControl17;
        private TQDataControl tqDataControl15;
        private TQDataControl tqDataControl16;
        /// <summary>
        /// Na open channel, the only field the handler rescales before filtering; its Minimum of 65
        /// clamps the rescaled value, and it feeds the % Area equation.
        /// </summary>
        private TQDataControl tqDataControl18;
        private TQGroupBox tqGroupBox2;
        private TQDataControl tqDataControl9;
        private TQDataControl tqDataControl5;
        private TQDataControl tqDataControl6;
        private TQDataControl tqDataControl10;
        private TQDataControl tqDataControl11;
        private TQDataControl tqDataControl12;
        private TQDataControl tqDataControl2;
        /// <summary>
        /// Average of T3a and T3b. Unlike the other derived fields it also has the handler
        /// attached, so the computed average is filtered and clamped too, and the turbine and
        /// burner equations read that filtered value.
        /// </summary>
        private TQDataControl tqDataControl19;
        /// <summary>
        /// Created by InitializeComponent with DataSource and CommsComponent set to null, then
        /// wired in the constructor.
        /// </summary>
        private GTdataLogic GT_Logic;
        private TQEquation tqEquation1;
        private RefFieldItem refFieldItem1;
        private RefFieldItem refFieldItem2;
        private VbPowerPack.BlendPanel blendPanel1;
        private TQDoubleBufferedPanel panel4;
        private TQSplitter tqSplitter5;
        private TQSplitter tqSplitter4;
        private TQPanelGroup tqPanelGroup5;
        private TQGroupBox tqGroupBox9;
        private TQDataControl tqDataControl33;
        private TQDataControl tqDataControl34;
        private TQDataControl tqDataControl35;
        private TQDataControl tqDataControl36;
        private TQDataControl tqDataControl37;
        private TQDataControl tqDataControl38;
        private TQGroupBox tqGroupBox8;
        private TQDataControl tqDataControl29;
        private TQDataControl tqDataControl31;
        /// <summary>
        /// Compression ratio ((1000*A)+B)/(B-C) puts P2 in bar into mbar and adds ambient. For
        /// example, P2 1.41 bar, Pa 1021 mbar and ΔP1 33.6 mbar give (1410+1021)/(1021−33.6) ≈
        /// 2.462.
        /// </summary>
        private TQDataControl tqDataControl32;
        private TQGroupBox tqGroupBox10;
        private TQDataControl tqDataControl39;
        private TQDataControl tqDataControl40;
        private TQDataControl tqDataControl41;
        private TQGroupBox tqGroupBox7;
        private TQDataControl tqDataControl30;
        private TQGroupBox tqGroupBox6;
        private TQDataControl tqDataControl26;
        private TQDataControl tqDataControl27;
        private RefFieldItem refFieldItem3;
        private RefFieldItem refFieldItem4;
        /// <summary>
        /// Air mass flow from airbox ΔP, ambient pressure and ambient temperature. Compressor work,
        /// turbine work, the fuel/air ratio and both combustion efficiencies read it, so a change
        /// here moves all of them.
        /// </summary>
        private TQDataControl tqDataControl7;
        private RefFieldItem refFieldItem5;
        private TQDataControl tqDataControl4;
        private RefFieldItem refFieldItem8;
        private TQEquation tqEquation5;
        private RefFieldItem refFieldItem9;
        private RefFieldItem refFieldItem10;
        private RefFieldItem refFieldItem11;
        private RefFieldItem refFieldItem12;
        private RefFieldItem refFieldItem13;
        private RefFieldItem refFieldItem14;
        private RefFieldItem refFieldItem15;
        private RefFieldItem refFieldItem18;
        private RefFieldItem refFieldItem16;
        private RefFieldItem refFieldItem17;
        private TQEquation tqEquation8;
        private RefFieldItem refFieldItem19;
        private RefFieldItem refFieldItem20;
        private RefFieldItem refFieldItem21;
        private RefFieldItem refFieldItem22;
        private RefFieldItem refFieldItem23;
        private RefFieldItem refFieldItem24;
        private RefFieldItem refFieldItem25;
        private RefFieldItem refFieldItem26;
        private TQEquation tqEquation10;
        private RefFieldItem refFieldItem27;
        private RefFieldItem refFieldItem28;
        private RefFieldItem refFieldItem29;
        private RefFieldItem refFieldItem30;
        private RefFieldItem refFieldItem31;
        private RefFieldItem refFieldItem32;
        private TQEquation tqEquation12;
        private RefFieldItem refFieldItem33;
        private RefFieldItem refFieldItem34;
        private RefFieldItem refFieldItem35;
        private RefFieldItem refFieldItem36;
        private RefFieldItem refFieldItem37;
        private RefFieldItem refFieldItem38;
        private RefFieldItem refFieldItem39;
        private RefFieldItem refFieldItem40;
        private RefFieldItem refFieldItem41;
        private RefFieldItem refFieldItem42;
        private RefFieldItem refFieldItem43;
        private RefFieldItem refFieldItem44;
        private TQGroupBox tqGroupBoxInlet;
        private RefFieldItem refFieldItem45;
        private RefFieldItem refFieldItem46;
        private RefFieldItem refFieldItem47;
        private RefFieldItem refFieldItem48;
        private RefFieldItem refFieldItem49;
        private RefFieldItem refFieldItem50;
        private RefFieldItem refFieldItem51;
        private RefFieldItem refFieldItem52;
        private RefFieldItem refFieldItem53;
        private TQEquation tqEquation3;
        private RefFieldItem refFieldItem54;
        private RefFieldItem refFieldItem55;
        private RefFieldItem refFieldItem56;
        /// <summary>
        /// Calorific value is entered by the user, not read from the data, and is limited to
        /// 10000–60000 kJ/kg. Both combustion efficiency equations divide by it.
        /// </summary>
        private TQDataControl tqDataControl8;
        private RefFieldItem refFieldItem57;
        private RefFieldItem refFieldItem58;
        /// <summary>
        /// Specific fuel consumption (A+B)*3600/C adds main and reheat fuel in g/s and divides by
        /// thrust in N. For example, (3.08+1.5)×3600/40.8 ≈ 404 kg/kN.h. Zero thrust leaves the
        /// divisor at zero.
        /// </summary>
        private TQDataControl tqDataControl13;
        private RefFieldItem refFieldItem59;
        private RefFieldItem refFieldItem60;
        private RefFieldItem refFieldItem61;
        /// <summary>
        /// Linear map 100*((0.012857*A)-0.2857) from % open to % area. A of 100 gives 100, and A of
        /// 65, the Na floor, gives about 55.
        /// </summary>
        private TQDataControl tqDataControlArea;
        private TQEquation tqEquation16;
        private RefFieldItem refFieldItem62;
        private TQEquation tqEquation7;
        private TQEquation tqEquation4;
        private RefFieldItem refFieldItem63;
        private RefFieldItem refFieldItem64;
        private RefFieldItem refFieldItem65;
        private TQEquation tqEquation6;
        private RefFieldItem refFieldItem66;
        private TQEquation tqEquation9;
        private TQEquation tqEquation11;
        private RefFieldItem refFieldItem67;
        private RefFieldItem refFieldItem68;
        private RefFieldItem refFieldItem69;
        private RefFieldItem refFieldItem70;
        private RefFieldItem refFieldItem71;
        private TQEquation tqEquation13;
        private RefFieldItem refFieldItem72;
        private RefFieldItem refFieldItem73;
        private RefFieldItem refFieldItem74;
        private RefFieldItem refFieldItem75;
        private RefFieldItem refFieldItem76;
        private TQEquation tqEquation15;
        private RefFieldItem refFieldItem77;
        private RefFieldItem refFieldItem78;
        private XamlHost.XamlHost xamlHost1;
        /// <summary>
        /// A single filter serves every field on the form. Fields are kept apart only by control
        /// name.
        /// </summary>
        private GTFilter filter = new GTFilter();

        public GT100RSForm(AppSelect.AppEnumerator appSelectInstance)
            : base(appSelectInstance)
        {
            // Repaints the whole form on each resize, not just the newly exposed strip.
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, false);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, false);
         
			// The TQ controls, equations and GT_Logic exist only after this call, so every line
			// below depends on it having run.
			InitializeComponent();
            // InitializeComponent leaves GT_Logic's DataSource and CommsComponent null, so this
            // wiring must run after it. The base logic component is detached from comms first, so
            // only GT_Logic holds the comms link.
            this.LogicComponent.CommsComponent = null;

                 GT_Logic.DataSource = tqDataSource1;
            GT_Logic.CommsComponent = this.CommsComponent;
            // GT_Logic gets its data source and comms before it becomes the form's logic
            // component.
            this.LogicComponent = GT_Logic;
            // Called only after GT_Logic has its data source and comms and has become the form's
            // LogicComponent.
            GT_Logic.AssignParentForm(this);
            // The handler resets the filter each time comms start.
            GT_Logic.OnStartingComms += new EventHandler(GT_Logic_OnStartingComms);

            string exeFolder = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
            // The help file is expected in the executable's folder, and the data source uses the
            // same path.
            helpProvider.HelpNamespace = exeFolder + "\\GT_Help.chm";
            tqDataSource1.HelpFile = helpProvider.HelpNamespace;

            // The rig diagram is loaded from a zip looked up by this assembly's name. It must
            // contain GT100RS.xaml.
            xamlHost1.GetXAMLFromZip(this.GetType().Assembly.GetName().Name, "GT100RS.xaml");
        }

        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not when the finalizer
			// calls with disposing false.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// Runs on both paths so the base form always releases its own resources.
			base.Dispose( disposing );
		}

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            GT_Logic = new GTdataLogic();
            this.baseFormPanel1 = new ELNODOR.VDAS.Forms.BaseFormPanel();
            this.tqPanelGroup4 = new ELNODOR.UI.Containers.TQPanelGroup();
            this.tqSplitter2 = new ELNODOR.UI.TQSplitter();
            this.tqPanelGroup2 = new ELNODOR.UI.Containers.TQPanelGroup();
            this.tqGroupBox2 = new ELNODOR.UI.Containers.TQGroupBox();
            this.tqDataControl9 = new ELNODOR.UI.TQDataControl();
            this.tqDataControl5 = new ELNODOR.UI.TQDataControl();
            this.tqDataControl6 = new ELNODOR.UI.TQDataControl();
            this.tqDataControl10 = new ELNODOR.UI.TQDataControl();
            this.tqDataControl11 = new ELNODOR.UI.TQDataControl();
            this.tqDataControl19 = new ELNODOR.UI.TQDataControl();
            this.tqEquation1 = new ELNODOR.Data.TQEquation();
            this.refFieldItem1 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem2 = new ELNODOR.Data.RefFieldItem();
            this.tqDataControl12 = new ELNODOR.UI.TQDataControl();
            this.tqDataControl2 = new ELNODOR.UI.TQDataControl();
            this.tqGroupBoxInlet = new ELNODOR.UI.Containers.TQGroupBox();
            this.tqDataControl7 = new ELNODOR.UI.TQDataControl();
            this.tqEquation3 = new ELNODOR.Data.TQEquation();
            this.refFieldItem54 = new ELNODOR.Data.RefFieldItem();
            this.tqDataControl33 = new ELNODOR.UI.TQDataControl();
            this.refFieldItem55 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem56 = new ELNODOR.Data.RefFieldItem();
            this.tqDataControl34 = new ELNODOR.UI.TQDataControl();
            this.tqDataControl4 = new ELNODOR.UI.TQDataControl();
            this.tqEquation4 = new ELNODOR.Data.TQEquation();
            this.refFieldItem63 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem64 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem65 = new ELNODOR.Data.RefFieldItem();
            this.tqSplitter3 = new ELNODOR.UI.TQSplitter();
            this.tqPanelGroup3 = new ELNODOR.UI.Containers.TQPanelGroup();
            this.tqGroupBox9 = new ELNODOR.UI.Containers.TQGroupBox();
            this.tqDataControl35 = new ELNODOR.UI.TQDataControl();
            this.tqDataControl36 = new ELNODOR.UI.TQDataControl();
            this.tqDataControl37 = new ELNODOR.UI.TQDataControl();
            this.tqDataControl38 = new ELNODOR.UI.TQDataControl();
            this.tqGroupBox7 = new ELNODOR.UI.Containers.TQGroupBox();
            this.tqDataControl30 = new ELNODOR.UI.TQDataControl();
            this.tqEquation13 = new ELNODOR.Data.TQEquation();
            this.refFieldItem72 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem73 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem74 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem75 = new ELNODOR.Data.RefFieldItem();
            this.tqDataControl3 = new ELNODOR.UI.TQDataControl();
            this.refFieldItem76 = new ELNODOR.Data.RefFieldItem();
            this.tqDataControl8 = new ELNODOR.UI.TQDataControl();
            this.refFieldItem3 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem4 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem8 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem35 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem36 = new ELNODOR.Data.RefFieldItem();
            this.tqDataControl15 = new ELNODOR.UI.TQDataControl();
            this.refFieldItem37 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem38 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem39 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem58 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem40 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem41 = new ELNODOR.Data.RefFieldItem();
            this.tqDataControl16 = new ELNODOR.UI.TQDataControl();
            this.refFieldItem5 = new ELNODOR.Data.RefFieldItem();
            this.tqGroupBox1 = new ELNODOR.UI.Containers.TQGroupBox();
            this.tqDataControl17 = new ELNODOR.UI.TQDataControl();
            this.tqDataControl18 = new ELNODOR.UI.TQDataControl();
            this.tqDataControlArea = new ELNODOR.UI.TQDataControl();
            this.tqEquation16 = new ELNODOR.Data.TQEquation();
            this.refFieldItem62 = new ELNODOR.Data.RefFieldItem();
            this.tqDataControl13 = new ELNODOR.UI.TQDataControl();
            this.tqEquation15 = new ELNODOR.Data.TQEquation();
            this.refFieldItem59 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem77 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem78 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem60 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem42 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem43 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem44 = new ELNODOR.Data.RefFieldItem();
            this.tqPanelGroup5 = new ELNODOR.UI.Containers.TQPanelGroup();
            this.tqGroupBox10 = new ELNODOR.UI.Containers.TQGroupBox();
            this.tqDataControl39 = new ELNODOR.UI.TQDataControl();
            this.tqEquation5 = new ELNODOR.Data.TQEquation();
            this.refFieldItem9 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem10 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem11 = new ELNODOR.Data.RefFieldItem();
            this.tqDataControl40 = new ELNODOR.UI.TQDataControl();
            this.tqEquation6 = new ELNODOR.Data.TQEquation();
            this.refFieldItem12 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem49 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem50 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem51 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem66 = new ELNODOR.Data.RefFieldItem();
            this.tqDataControl41 = new ELNODOR.UI.TQDataControl();
            this.tqEquation7 = new ELNODOR.Data.TQEquation();
            this.refFieldItem52 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem53 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem61 = new ELNODOR.Data.RefFieldItem();
            this.tqGroupBox8 = new ELNODOR.UI.Containers.TQGroupBox();
            this.tqDataControl29 = new ELNODOR.UI.TQDataControl();
            this.tqEquation8 = new ELNODOR.Data.TQEquation();
            this.refFieldItem19 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem20 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem21 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem22 = new ELNODOR.Data.RefFieldItem();
            this.tqDataControl31 = new ELNODOR.UI.TQDataControl();
            this.tqEquation9 = new ELNODOR.Data.TQEquation();
            this.refFieldItem23 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem24 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem25 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem26 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem48 = new ELNODOR.Data.RefFieldItem();
            this.tqDataControl32 = new ELNODOR.UI.TQDataControl();
            this.tqEquation10 = new ELNODOR.Data.TQEquation();
            this.refFieldItem27 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem28 = new ELNODOR.Data.RefFieldItem();
            this.tqGroupBox6 = new ELNODOR.UI.Containers.TQGroupBox();
            this.tqDataControl26 = new ELNODOR.UI.TQDataControl();
            this.tqEquation11 = new ELNODOR.Data.TQEquation();
            this.refFieldItem67 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem68 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem69 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem70 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem71 = new ELNODOR.Data.RefFieldItem();
            this.tqDataControl27 = new ELNODOR.UI.TQDataControl();
            this.tqEquation12 = new ELNODOR.Data.TQEquation();
            this.refFieldItem33 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem34 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem29 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem30 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem31 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem32 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem57 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem45 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem46 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem47 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem15 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem18 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem16 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem17 = new ELNODOR.Data.RefFieldItem();
            this.tqSplitter4 = new ELNODOR.UI.TQSplitter();
            this.tqSplitter5 = new ELNODOR.UI.TQSplitter();
            this.blendPanel1 = new VbPowerPack.BlendPanel();
            this.panel4 = new ELNODOR.UI.TQDoubleBufferedPanel();
            this.xamlHost1 = new XamlHost.XamlHost();
            this.refFieldItem13 = new ELNODOR.Data.RefFieldItem();
            this.refFieldItem14 = new ELNODOR.Data.RefFieldItem();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.basePanel)).BeginInit();
            this.basePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.actionList1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.baseFormPanel1)).BeginInit();
            this.baseFormPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tqPanelGroup4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqPanelGroup2)).BeginInit();
            this.tqPanelGroup2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tqGroupBox2)).BeginInit();
            this.tqGroupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl19)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqGroupBoxInlet)).BeginInit();
            this.tqGroupBoxInlet.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl33)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl34)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqPanelGroup3)).BeginInit();
            this.tqPanelGroup3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tqGroupBox9)).BeginInit();
            this.tqGroupBox9.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl35)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl36)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl37)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl38)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqGroupBox7)).BeginInit();
            this.tqGroupBox7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl30)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl15)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl16)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqGroupBox1)).BeginInit();
            this.tqGroupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl17)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl18)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControlArea)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqPanelGroup5)).BeginInit();
            this.tqPanelGroup5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tqGroupBox10)).BeginInit();
            this.tqGroupBox10.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl39)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl40)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl41)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqGroupBox8)).BeginInit();
            this.tqGroupBox8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl29)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl31)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl32)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqGroupBox6)).BeginInit();
            this.tqGroupBox6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl26)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl27)).BeginInit();
            this.blendPanel1.SuspendLayout();
            this.panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // tqDataSource1
            // 
            this.tqDataSource1.FieldPropertyChanged = true;
            // 
            // statusBar1
            // 
            this.statusBar1.Location = new System.Drawing.Point(0, 708);
            this.statusBar1.Size = new System.Drawing.Size(1008, 22);
            // 
            // statusBarPanel1
            // 
            this.statusBarPanel1.Width = 767;
            // 
            // basePanel
            // 
            this.basePanel.Controls.Add(this.blendPanel1);
            this.basePanel.Controls.Add(this.tqSplitter5);
            this.basePanel.Controls.Add(this.baseFormPanel1);
            this.basePanel.Controls.Add(this.tqSplitter4);
            this.basePanel.Controls.Add(this.tqPanelGroup5);
            this.basePanel.Size = new System.Drawing.Size(1008, 645);
            // 
            // GT_Logic
            // 
            this.GT_Logic.CommsComponent = null;
            this.GT_Logic.DataSource = null;
            // 
            // baseFormPanel1
            // 
            this.baseFormPanel1.Controls.Add(this.tqPanelGroup4);
            this.baseFormPanel1.Controls.Add(this.tqSplitter2);
            this.baseFormPanel1.Controls.Add(this.tqPanelGroup2);
            this.baseFormPanel1.Controls.Add(this.tqSplitter3);
            this.baseFormPanel1.Controls.Add(this.tqPanelGroup3);
            this.baseFormPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.baseFormPanel1.Location = new System.Drawing.Point(364, 0);
            this.baseFormPanel1.Name = "baseFormPanel1";
            this.baseFormPanel1.Size = new System.Drawing.Size(644, 325);
            this.baseFormPanel1.TabIndex = 0;
            // 
            // tqPanelGroup4
            // 
            this.tqPanelGroup4.DataSource = this.tqDataSource1;
            this.tqPanelGroup4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tqPanelGroup4.Location = new System.Drawing.Point(647, 0);
            this.tqPanelGroup4.Name = "tqPanelGroup4";
            this.tqPanelGroup4.Size = new System.Drawing.Size(0, 325);
            this.tqPanelGroup4.TabIndex = 6;
            // 
            // tqSplitter2
            // 
            this.tqSplitter2.Cursor = System.Windows.Forms.Cursors.VSplit;
            this.tqSplitter2.Location = new System.Drawing.Point(644, 0);
            this.tqSplitter2.Name = "tqSplitter2";
            this.tqSplitter2.Size = new System.Drawing.Size(3, 325);
            this.tqSplitter2.TabIndex = 3;
            this.tqSplitter2.TabStop = false;
            // 
            // tqPanelGroup2
            // 
            this.tqPanelGroup2.Controls.Add(this.tqGroupBox2);
            this.tqPanelGroup2.Controls.Add(this.tqGroupBoxInlet);
            this.tqPanelGroup2.DataSource = this.tqDataSource1;
            this.tqPanelGroup2.Location = new System.Drawing.Point(323, 0);
            this.tqPanelGroup2.Name = "tqPanelGroup2";
            this.tqPanelGroup2.Size = new System.Drawing.Size(321, 325);
            this.tqPanelGroup2.TabIndex = 2;
            // 
            // tqGroupBox2
            // 
            this.tqGroupBox2.Caption = "Temperatures";
            this.tqGroupBox2.Controls.Add(this.tqDataControl9);
            this.tqGroupBox2.Controls.Add(this.tqDataControl5);
            this.tqGroupBox2.Controls.Add(this.tqDataControl6);
            this.tqGroupBox2.Controls.Add(this.tqDataControl10);
            this.tqGroupBox2.Controls.Add(this.tqDataControl11);
            this.tqGroupBox2.Controls.Add(this.tqDataControl19);
            this.tqGroupBox2.Controls.Add(this.tqDataControl12);
            this.tqGroupBox2.Controls.Add(this.tqDataControl2);
            this.tqGroupBox2.DeviceID = 1;
            this.tqGroupBox2.Expanded = true;
            this.tqGroupBox2.Location = new System.Drawing.Point(12, 33);
            this.tqGroupBox2.Name = "tqGroupBox2";
            this.tqGroupBox2.Size = new System.Drawing.Size(296, 256);
            this.tqGroupBox2.TabIndex = 1;
            this.tqGroupBox2.TQDataSource = this.tqDataSource1;
            // 
            // tqDataControl9
            // 
            this.tqDataControl9.DefaultDataVal = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.tqDataControl9.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl9.Field.Caption = "Ta - Ambient air";
            this.tqDataControl9.Field.DataBitCount = 16;
            this.tqDataControl9.Field.DataByteOffset = 34;
            this.tqDataControl9.Field.DataMultiplier = 200D;
            this.tqDataControl9.Field.DecimalPlaces = 0;
            this.tqDataControl9.Field.Maximum = 1000D;
            this.tqDataControl9.Field.Minimum = -1000D;
            this.tqDataControl9.Field.ParentControl = this.tqDataControl9;
            this.tqDataControl9.Field.Units = "(°C)";
            this.tqDataControl9.Field.ValueProcessing = ELNODOR.Data.DataValueType.LegacyGT;
            this.tqDataControl9.Field.ProcessNewData += new ELNODOR.Data.TQField.ProcessDataHandler(this.Field_ProcessNewData);
            this.tqDataControl9.Location = new System.Drawing.Point(0, 0);
            this.tqDataControl9.Name = "tqDataControl9";
            this.tqDataControl9.Size = new System.Drawing.Size(296, 32);
            this.tqDataControl9.TabIndex = 5;
            // 
            // tqDataControl5
            // 
            this.tqDataControl5.DefaultDataVal = new decimal(new int[] {
            26,
            0,
            0,
            0});
            this.tqDataControl5.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl5.Field.Caption = "T<sub>1</sub> - Compressor inlet";
            this.tqDataControl5.Field.DataBitCount = 16;
            this.tqDataControl5.Field.DataByteOffset = 36;
            this.tqDataControl5.Field.DataMultiplier = 200D;
            this.tqDataControl5.Field.DecimalPlaces = 0;
            this.tqDataControl5.Field.Maximum = 1000D;
            this.tqDataControl5.Field.Minimum = -1000D;
            this.tqDataControl5.Field.ParentControl = this.tqDataControl5;
            this.tqDataControl5.Field.Units = "(°C)";
            this.tqDataControl5.Field.ValueProcessing = ELNODOR.Data.DataValueType.LegacyGT;
            this.tqDataControl5.Field.ProcessNewData += new ELNODOR.Data.TQField.ProcessDataHandler(this.Field_ProcessNewData);
            this.tqDataControl5.Location = new System.Drawing.Point(0, 32);
            this.tqDataControl5.Name = "tqDataControl5";
            this.tqDataControl5.Size = new System.Drawing.Size(296, 32);
            this.tqDataControl5.TabIndex = 1;
            // 
            // tqDataControl6
            // 
            this.tqDataControl6.DefaultDataVal = new decimal(new int[] {
            140,
            0,
            0,
            0});
            this.tqDataControl6.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl6.Field.Caption = "T<sub>2</sub> - Compressor outlet";
            this.tqDataControl6.Field.DataBitCount = 16;
            this.tqDataControl6.Field.DataByteOffset = 38;
            this.tqDataControl6.Field.DataMultiplier = 200D;
            this.tqDataControl6.Field.DecimalPlaces = 0;
            this.tqDataControl6.Field.Maximum = 1000D;
            this.tqDataControl6.Field.Minimum = -1000D;
            this.tqDataControl6.Field.ParentControl = this.tqDataControl6;
            this.tqDataControl6.Field.Units = "(°C)";
            this.tqDataControl6.Field.ValueProcessing = ELNODOR.Data.DataValueType.LegacyGT;
            this.tqDataControl6.Field.ProcessNewData += new ELNODOR.Data.TQField.ProcessDataHandler(this.Field_ProcessNewData);
            this.tqDataControl6.Location = new System.Drawing.Point(0, 64);
            this.tqDataControl6.Name = "tqDataControl6";
            this.tqDataControl6.Size = new System.Drawing.Size(296, 32);
            this.tqDataControl6.TabIndex = 2;
            // 
            // tqDataControl10
            // 
            this.tqDataControl10.DefaultDataVal = new decimal(new int[] {
            609,
            0,
            0,
            0});
            this.tqDataControl10.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl10.Field.Caption = "T<sub>3a</sub>";
            this.tqDataControl10.Field.DataBitCount = 16;
            this.tqDataControl10.Field.DataByteOffset = 40;
            this.tqDataControl10.Field.DataMultiplier = 200D;
            this.tqDataControl10.Field.DecimalPlaces = 0;
            this.tqDataControl10.Field.Maximum = 1000D;
            this.tqDataControl10.Field.Minimum = -1000D;
            this.tqDataControl10.Field.ParentControl = this.tqDataControl10;
            this.tqDataControl10.Field.Units = "(°C)";
            this.tqDataControl10.Field.ValueProcessing = ELNODOR.Data.DataValueType.LegacyGT;
            this.tqDataControl10.Field.ProcessNewData += new ELNODOR.Data.TQField.ProcessDataHandler(this.Field_ProcessNewData);
            this.tqDataControl10.Location = new System.Drawing.Point(0, 96);
            this.tqDataControl10.Name = "tqDataControl10";
            this.tqDataControl10.Size = new System.Drawing.Size(296, 32);
            this.tqDataControl10.TabIndex = 6;
            // 
            // tqDataControl11
            // 
            this.tqDataControl11.DefaultDataVal = new decimal(new int[] {
            561,
            0,
            0,
            0});
            this.tqDataControl11.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl11.Field.Caption = "T<sub>3b</sub>";
            this.tqDataControl11.Field.DataBitCount = 16;
            this.tqDataControl11.Field.DataByteOffset = 42;
            this.tqDataControl11.Field.DataMultiplier = 200D;
            this.tqDataControl11.Field.DecimalPlaces = 0;
            this.tqDataControl11.Field.Maximum = 1000D;
            this.tqDataControl11.Field.Minimum = -1000D;
            this.tqDataControl11.Field.ParentControl = this.tqDataControl11;
            this.tqDataControl11.Field.Units = "(°C)";
            this.tqDataControl11.Field.ValueProcessing = ELNODOR.Data.DataValueType.LegacyGT;
            this.tqDataControl11.Field.ProcessNewData += new ELNODOR.Data.TQField.ProcessDataHandler(this.Field_ProcessNewData);
            this.tqDataControl11.Location = new System.Drawing.Point(0, 128);
            this.tqDataControl11.Name = "tqDataControl11";
            this.tqDataControl11.Size = new System.Drawing.Size(296, 32);
            this.tqDataControl11.TabIndex = 7;
            // 
            // tqDataControl19
            // 
            this.tqDataControl19.DefaultDataVal = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.tqDataControl19.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl19.EditControlWidth = 70;
            this.tqDataControl19.Field.Calculation = this.tqEquation1;
            this.tqDataControl19.Field.Caption = "T<sub>3</sub> - Turbine inlet average";
            this.tqDataControl19.Field.DataBitCount = 0;
            this.tqDataControl19.Field.DataByteOffset = -1;
            this.tqDataControl19.Field.DecimalPlaces = 0;
            this.tqDataControl19.Field.Maximum = 1000D;
            this.tqDataControl19.Field.Minimum = -1000D;
            this.tqDataControl19.Field.ParentControl = this.tqDataControl19;
            this.tqDataControl19.Field.Units = "(°C)";
            this.tqDataControl19.Field.ProcessNewData += new ELNODOR.Data.TQField.ProcessDataHandler(this.Field_ProcessNewData);
            this.tqDataControl19.Location = new System.Drawing.Point(0, 160);
            this.tqDataControl19.Name = "tqDataControl19";
            this.tqDataControl19.Size = new System.Drawing.Size(296, 32);
            this.tqDataControl19.TabIndex = 10;
            // 
            // tqEquation1
            // 
            this.tqEquation1.EquationText = "(A+B)/2";
            this.tqEquation1.RefFieldsCollection.Add(this.refFieldItem1);
            this.tqEquation1.RefFieldsCollection.Add(this.refFieldItem2);
            // 
            // refFieldItem1
            // 
            this.refFieldItem1.Field = this.tqDataControl10.Field;
            this.refFieldItem1.VariableName = 'A';
            // 
            // refFieldItem2
            // 
            this.refFieldItem2.Field = this.tqDataControl11.Field;
            this.refFieldItem2.VariableName = 'B';
            // 
            // tqDataControl12
            // 
            this.tqDataControl12.DefaultDataVal = new decimal(new int[] {
            478,
            0,
            0,
            0});
            this.tqDataControl12.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl12.Field.Caption = "T<sub>4</sub> - Jet pipe";
            this.tqDataControl12.Field.DataBitCount = 16;
            this.tqDataControl12.Field.DataByteOffset = 44;
            this.tqDataControl12.Field.DataMultiplier = 200D;
            this.tqDataControl12.Field.DecimalPlaces = 0;
            this.tqDataControl12.Field.Maximum = 1000D;
            this.tqDataControl12.Field.Minimum = -1000D;
            this.tqDataControl12.Field.ParentControl = this.tqDataControl12;
            this.tqDataControl12.Field.Units = "(°C)";
            this.tqDataControl12.Field.ValueProcessing = ELNODOR.Data.DataValueType.LegacyGT;
            this.tqDataControl12.Field.ProcessNewData += new ELNODOR.Data.TQField.ProcessDataHandler(this.Field_ProcessNewData);
            this.tqDataControl12.Location = new System.Drawing.Point(0, 192);
            this.tqDataControl12.Name = "tqDataControl12";
            this.tqDataControl12.Size = new System.Drawing.Size(296, 32);
            this.tqDataControl12.TabIndex = 8;
            // 
            // tqDataControl2
            // 
            this.tqDataControl2.DefaultDataVal = new decimal(new int[] {
            643,
            0,
            0,
            0});
            this.tqDataControl2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl2.Field.Caption = "T<sub>5</sub>";
            this.tqDataControl2.Field.DataBitCount = 16;
            this.tqDataControl2.Field.DataByteOffset = 10;
            this.tqDataControl2.Field.DataMultiplier = 200D;
            this.tqDataControl2.Field.DecimalPlaces = 0;
            this.tqDataControl2.Field.Maximum = 1000D;
            this.tqDataControl2.Field.Minimum = -1000D;
            this.tqDataControl2.Field.ParentControl = this.tqDataControl2;
            this.tqDataControl2.Field.Units = "(°C)";
            this.tqDataControl2.Field.ValueProcessing = ELNODOR.Data.DataValueType.LegacyGT;
            this.tqDataControl2.Field.ProcessNewData += new ELNODOR.Data.TQField.ProcessDataHandler(this.Field_ProcessNewData);
            this.tqDataControl2.Location = new System.Drawing.Point(0, 224);
            this.tqDataControl2.Name = "tqDataControl2";
            this.tqDataControl2.Size = new System.Drawing.Size(296, 32);
            this.tqDataControl2.TabIndex = 9;
            // 
            // tqGroupBoxInlet
            // 
            this.tqGroupBoxInlet.Caption = "Inlet";
            this.tqGroupBoxInlet.Controls.Add(this.tqDataControl7);
            this.tqGroupBoxInlet.Controls.Add(this.tqDataControl4);
            this.tqGroupBoxInlet.Expanded = false;
            this.tqGroupBoxInlet.IsExpanded = false;
            this.tqGroupBoxInlet.Location = new System.Drawing.Point(12, 322);
            this.tqGroupBoxInlet.Name = "tqGroupBoxInlet";
            this.tqGroupBoxInlet.Size = new System.Drawing.Size(296, 0);
            this.tqGroupBoxInlet.TabIndex = 13;
            this.tqGroupBoxInlet.TQDataSource = this.tqDataSource1;
            // 
            // tqDataControl7
            // 
            this.tqDataControl7.DefaultDataVal = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.tqDataControl7.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl7.EditControlWidth = 70;
            this.tqDataControl7.Field.Calculation = this.tqEquation3;
            this.tqDataControl7.Field.Caption = "Inlet Air Velocity";
            this.tqDataControl7.Field.DataBitCount = 0;
            this.tqDataControl7.Field.DataByteOffset = -1;
            this.tqDataControl7.Field.DecimalPlaces = 1;
            this.tqDataControl7.Field.ExportValue = false;
            this.tqDataControl7.Field.ParentControl = this.tqDataControl7;
            this.tqDataControl7.Field.Units = "(m.s<sup>-1</sup>)";
            this.tqDataControl7.Location = new System.Drawing.Point(0, 0);
            this.tqDataControl7.Name = "tqDataControl7";
            this.tqDataControl7.Size = new System.Drawing.Size(279, 32);
            this.tqDataControl7.TabIndex = 5;
            // 
            // tqEquation3
            // 
            this.tqEquation3.EquationText = "sqrt((2*abs(C))/(A/(287*(B+273.15))))";
            this.tqEquation3.RefFieldsCollection.Add(this.refFieldItem54);
            this.tqEquation3.RefFieldsCollection.Add(this.refFieldItem55);
            this.tqEquation3.RefFieldsCollection.Add(this.refFieldItem56);
            // 
            // refFieldItem54
            // 
            this.refFieldItem54.Field = this.tqDataControl33.Field;
            this.refFieldItem54.VariableName = 'A';
            // 
            // tqDataControl33
            // 
            this.tqDataControl33.DefaultDataVal = new decimal(new int[] {
            1021,
            0,
            0,
            0});
            this.tqDataControl33.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl33.Field.Caption = "Pa - Ambient air";
            this.tqDataControl33.Field.DataBitCount = 16;
            this.tqDataControl33.Field.DataByteOffset = 54;
            this.tqDataControl33.Field.DataMultiplier = 200D;
            this.tqDataControl33.Field.DecimalPlaces = 0;
            this.tqDataControl33.Field.Maximum = 2000D;
            this.tqDataControl33.Field.Minimum = -2000D;
            this.tqDataControl33.Field.ParentControl = this.tqDataControl33;
            this.tqDataControl33.Field.Units = "(mbar)";
            this.tqDataControl33.Field.ValueProcessing = ELNODOR.Data.DataValueType.LegacyGT;
            this.tqDataControl33.Field.ProcessNewData += new ELNODOR.Data.TQField.ProcessDataHandler(this.Field_ProcessNewData);
            this.tqDataControl33.Location = new System.Drawing.Point(0, 0);
            this.tqDataControl33.Name = "tqDataControl33";
            this.tqDataControl33.Size = new System.Drawing.Size(295, 32);
            this.tqDataControl33.TabIndex = 6;
            // 
            // refFieldItem55
            // 
            this.refFieldItem55.Field = this.tqDataControl9.Field;
            this.refFieldItem55.VariableName = 'B';
            // 
            // refFieldItem56
            // 
            this.refFieldItem56.Field = this.tqDataControl34.Field;
            this.refFieldItem56.VariableName = 'C';
            // 
            // tqDataControl34
            // 
            this.tqDataControl34.DefaultDataVal = new decimal(new int[] {
            336,
            0,
            0,
            65536});
            this.tqDataControl34.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl34.Field.Caption = "ΔP<sub>1</sub> - Airbox";
            this.tqDataControl34.Field.DataBitCount = 16;
            this.tqDataControl34.Field.DataByteOffset = 46;
            this.tqDataControl34.Field.DataMultiplier = 20D;
            this.tqDataControl34.Field.DecimalPlaces = 1;
            this.tqDataControl34.Field.Maximum = 1000D;
            this.tqDataControl34.Field.Minimum = -1000D;
            this.tqDataControl34.Field.ParentControl = this.tqDataControl34;
            this.tqDataControl34.Field.Units = "(mbar)";
            this.tqDataControl34.Field.ValueProcessing = ELNODOR.Data.DataValueType.LegacyGT;
            this.tqDataControl34.Field.ProcessNewData += new ELNODOR.Data.TQField.ProcessDataHandler(this.Field_ProcessNewData);
            this.tqDataControl34.Location = new System.Drawing.Point(0, 32);
            this.tqDataControl34.Name = "tqDataControl34";
            this.tqDataControl34.Size = new System.Drawing.Size(295, 32);
            this.tqDataControl34.TabIndex = 5;
            // 
            // tqDataControl4
            // 
            this.tqDataControl4.DefaultDataVal = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.tqDataControl4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl4.EditControlWidth = 70;
            this.tqDataControl4.Field.Calculation = this.tqEquation4;
            this.tqDataControl4.Field.Caption = "ṁ<sub>a</sub> - Air Mass Flow";
            this.tqDataControl4.Field.DataBitCount = 0;
            this.tqDataControl4.Field.DataByteOffset = -1;
            this.tqDataControl4.Field.DecimalPlaces = 5;
            this.tqDataControl4.Field.ExportValue = false;
            this.tqDataControl4.Field.ParentControl = this.tqDataControl4;
            this.tqDataControl4.Field.PreShiftValue = 0.1494479959916077D;
            this.tqDataControl4.Field.Units = "(kg.s<sup>-1</sup>)";
            this.tqDataControl4.Location = new System.Drawing.Point(0, 32);
            this.tqDataControl4.Name = "tqDataControl4";
            this.tqDataControl4.Size = new System.Drawing.Size(279, 32);
            this.tqDataControl4.TabIndex = 4;
            // 
            // tqEquation4
            // 
            this.tqEquation4.EquationText = "0.0002729*sqrt((A*B*10000)/(C+273))";
            this.tqEquation4.RefFieldsCollection.Add(this.refFieldItem63);
            this.tqEquation4.RefFieldsCollection.Add(this.refFieldItem64);
            this.tqEquation4.RefFieldsCollection.Add(this.refFieldItem65);
            // 
            // refFieldItem63
            // 
            this.refFieldItem63.Field = this.tqDataControl34.Field;
            this.refFieldItem63.VariableName = 'A';
            // 
            // refFieldItem64
            // 
            this.refFieldItem64.Field = this.tqDataControl33.Field;
            this.refFieldItem64.VariableName = 'B';
            // 
            // refFieldItem65
            // 
            this.refFieldItem65.Field = this.tqDataControl9.Field;
            this.refFieldItem65.VariableName = 'C';
            // 
            // tqSplitter3
            // 
            this.tqSplitter3.Cursor = System.Windows.Forms.Cursors.VSplit;
            this.tqSplitter3.Location = new System.Drawing.Point(320, 0);
            this.tqSplitter3.Name = "tqSplitter3";
            this.tqSplitter3.Size = new System.Drawing.Size(3, 325);
            this.tqSplitter3.TabIndex = 5;
            this.tqSplitter3.TabStop = false;
            // 
            // tqPanelGroup3
            // 
            this.tqPanelGroup3.Controls.Add(this.tqGroupBox9);
            this.tqPanelGroup3.Controls.Add(this.tqGroupBox7);
            this.tqPanelGroup3.DataSource = this.tqDataSource1;
            this.tqPanelGroup3.Location = new System.Drawing.Point(0, 0);
            this.tqPanelGroup3.Name = "tqPanelGroup3";
            this.tqPanelGroup3.Size = new System.Drawing.Size(320, 325);
            this.tqPanelGroup3.TabIndex = 4;
            // 
            // tqGroupBox9
            // 
            this.tqGroupBox9.Caption = "Pressures";
            this.tqGroupBox9.Controls.Add(this.tqDataControl33);
            this.tqGroupBox9.Controls.Add(this.tqDataControl34);
            this.tqGroupBox9.Controls.Add(this.tqDataControl35);
            this.tqGroupBox9.Controls.Add(this.tqDataControl36);
            this.tqGroupBox9.Controls.Add(this.tqDataControl37);
            this.tqGroupBox9.Controls.Add(this.tqDataControl38);
            this.tqGroupBox9.DeviceID = 1;
            this.tqGroupBox9.Expanded = true;
            this.tqGroupBox9.Location = new System.Drawing.Point(12, 33);
            this.tqGroupBox9.Name = "tqGroupBox9";
            this.tqGroupBox9.Size = new System.Drawing.Size(295, 192);
            this.tqGroupBox9.TabIndex = 1;
            this.tqGroupBox9.TQDataSource = this.tqDataSource1;
            // 
            // tqDataControl35
            // 
            this.tqDataControl35.DefaultDataVal = new decimal(new int[] {
            141,
            0,
            0,
            131072});
            this.tqDataControl35.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl35.Field.Caption = "P<sub>2</sub> - Compressor outlet";
            this.tqDataControl35.Field.DataBitCount = 16;
            this.tqDataControl35.Field.DataByteOffset = 48;
            this.tqDataControl35.Field.DataMultiplier = 2D;
            this.tqDataControl35.Field.Maximum = 2000D;
            this.tqDataControl35.Field.Minimum = -1000D;
            this.tqDataControl35.Field.ParentControl = this.tqDataControl35;
            this.tqDataControl35.Field.Units = "(bar)";
            this.tqDataControl35.Field.ValueProcessing = ELNODOR.Data.DataValueType.LegacyGT;
            this.tqDataControl35.Field.ProcessNewData += new ELNODOR.Data.TQField.ProcessDataHandler(this.Field_ProcessNewData);
            this.tqDataControl35.Location = new System.Drawing.Point(0, 64);
            this.tqDataControl35.Name = "tqDataControl35";
            this.tqDataControl35.Size = new System.Drawing.Size(295, 32);
            this.tqDataControl35.TabIndex = 7;
            // 
            // tqDataControl36
            // 
            this.tqDataControl36.DefaultDataVal = new decimal(new int[] {
            113,
            0,
            0,
            131072});
            this.tqDataControl36.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl36.Field.Caption = "P<sub>3</sub> - Turbine inlet";
            this.tqDataControl36.Field.DataBitCount = 16;
            this.tqDataControl36.Field.DataByteOffset = 50;
            this.tqDataControl36.Field.DataMultiplier = 2D;
            this.tqDataControl36.Field.Maximum = 2000D;
            this.tqDataControl36.Field.Minimum = -2000D;
            this.tqDataControl36.Field.ParentControl = this.tqDataControl36;
            this.tqDataControl36.Field.Units = "(bar)";
            this.tqDataControl36.Field.ValueProcessing = ELNODOR.Data.DataValueType.LegacyGT;
            this.tqDataControl36.Field.ProcessNewData += new ELNODOR.Data.TQField.ProcessDataHandler(this.Field_ProcessNewData);
            this.tqDataControl36.Location = new System.Drawing.Point(0, 96);
            this.tqDataControl36.Name = "tqDataControl36";
            this.tqDataControl36.Size = new System.Drawing.Size(295, 32);
            this.tqDataControl36.TabIndex = 3;
            // 
            // tqDataControl37
            // 
            this.tqDataControl37.DefaultDataVal = new decimal(new int[] {
            77,
            0,
            0,
            0});
            this.tqDataControl37.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl37.Field.Caption = "P<sub>4</sub> - Jet pipe";
            this.tqDataControl37.Field.DataBitCount = 16;
            this.tqDataControl37.Field.DataByteOffset = 52;
            this.tqDataControl37.Field.DataMultiplier = 200D;
            this.tqDataControl37.Field.DecimalPlaces = 0;
            this.tqDataControl37.Field.Maximum = 2000D;
            this.tqDataControl37.Field.Minimum = -1000D;
            this.tqDataControl37.Field.ParentControl = this.tqDataControl37;
            this.tqDataControl37.Field.Units = "(mbar)";
            this.tqDataControl37.Field.ValueProcessing = ELNODOR.Data.DataValueType.LegacyGT;
            this.tqDataControl37.Field.ProcessNewData += new ELNODOR.Data.TQField.ProcessDataHandler(this.Field_ProcessNewData);
            this.tqDataControl37.Location = new System.Drawing.Point(0, 128);
            this.tqDataControl37.Name = "tqDataControl37";
            this.tqDataControl37.Size = new System.Drawing.Size(295, 32);
            this.tqDataControl37.TabIndex = 4;
            // 
            // tqDataControl38
            // 
            this.tqDataControl38.DefaultDataVal = new decimal(new int[] {
            9,
            0,
            0,
            0});
            this.tqDataControl38.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl38.Field.Caption = "P<sub>5</sub>";
            this.tqDataControl38.Field.DataBitCount = 16;
            this.tqDataControl38.Field.DataByteOffset = 12;
            this.tqDataControl38.Field.DataMultiplier = 200D;
            this.tqDataControl38.Field.DecimalPlaces = 0;
            this.tqDataControl38.Field.Maximum = 2000D;
            this.tqDataControl38.Field.Minimum = -2000D;
            this.tqDataControl38.Field.ParentControl = this.tqDataControl38;
            this.tqDataControl38.Field.Units = "(mbar)";
            this.tqDataControl38.Field.ValueProcessing = ELNODOR.Data.DataValueType.LegacyGT;
            this.tqDataControl38.Field.ProcessNewData += new ELNODOR.Data.TQField.ProcessDataHandler(this.Field_ProcessNewData);
            this.tqDataControl38.Location = new System.Drawing.Point(0, 160);
            this.tqDataControl38.Name = "tqDataControl38";
            this.tqDataControl38.Size = new System.Drawing.Size(295, 32);
            this.tqDataControl38.TabIndex = 8;
            // 
            // tqGroupBox7
            // 
            this.tqGroupBox7.Caption = "Reheat";
            this.tqGroupBox7.Controls.Add(this.tqDataControl30);
            this.tqGroupBox7.Expanded = true;
            this.tqGroupBox7.Location = new System.Drawing.Point(12, 258);
            this.tqGroupBox7.Name = "tqGroupBox7";
            this.tqGroupBox7.Size = new System.Drawing.Size(295, 32);
            this.tqGroupBox7.TabIndex = 13;
            this.tqGroupBox7.TQDataSource = this.tqDataSource1;
            // 
            // tqDataControl30
            // 
            this.tqDataControl30.DefaultDataVal = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.tqDataControl30.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl30.EditControlWidth = 60;
            this.tqDataControl30.Field.Calculation = this.tqEquation13;
            this.tqDataControl30.Field.Caption = "ƞ<sub>ca</sub> - Combustion Efficiency";
            this.tqDataControl30.Field.DataBitCount = 0;
            this.tqDataControl30.Field.DataByteOffset = -1;
            this.tqDataControl30.Field.DecimalPlaces = 0;
            this.tqDataControl30.Field.ParentControl = this.tqDataControl30;
            this.tqDataControl30.Field.Units = "(%)";
            this.tqDataControl30.Location = new System.Drawing.Point(0, 0);
            this.tqDataControl30.Name = "tqDataControl30";
            this.tqDataControl30.Size = new System.Drawing.Size(295, 32);
            this.tqDataControl30.TabIndex = 5;
            // 
            // tqEquation13
            // 
            this.tqEquation13.EquationText = "115000*A*(B-C)/(D/1000)/(E*1000)";
            this.tqEquation13.RefFieldsCollection.Add(this.refFieldItem72);
            this.tqEquation13.RefFieldsCollection.Add(this.refFieldItem73);
            this.tqEquation13.RefFieldsCollection.Add(this.refFieldItem74);
            this.tqEquation13.RefFieldsCollection.Add(this.refFieldItem75);
            this.tqEquation13.RefFieldsCollection.Add(this.refFieldItem76);
            // 
            // refFieldItem72
            // 
            this.refFieldItem72.Field = this.tqDataControl4.Field;
            this.refFieldItem72.VariableName = 'A';
            // 
            // refFieldItem73
            // 
            this.refFieldItem73.Field = this.tqDataControl2.Field;
            this.refFieldItem73.VariableName = 'B';
            // 
            // refFieldItem74
            // 
            this.refFieldItem74.Field = this.tqDataControl12.Field;
            this.refFieldItem74.VariableName = 'C';
            // 
            // refFieldItem75
            // 
            this.refFieldItem75.Field = this.tqDataControl3.Field;
            this.refFieldItem75.VariableName = 'D';
            // 
            // tqDataControl3
            // 
            this.tqDataControl3.DefaultDataVal = new decimal(new int[] {
            15,
            0,
            0,
            65536});
            this.tqDataControl3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl3.Field.Caption = "ṁ<sub>fa</sub> - Reheat Fuel Mass Flow";
            this.tqDataControl3.Field.DataBitCount = 16;
            this.tqDataControl3.Field.DataByteOffset = 14;
            this.tqDataControl3.Field.DataMultiplier = 2D;
            this.tqDataControl3.Field.Maximum = 1000D;
            this.tqDataControl3.Field.Minimum = -1000D;
            this.tqDataControl3.Field.ParentControl = this.tqDataControl3;
            this.tqDataControl3.Field.Units = "(g/s)";
            this.tqDataControl3.Field.ValueProcessing = ELNODOR.Data.DataValueType.LegacyGT;
            this.tqDataControl3.Field.ProcessNewData += new ELNODOR.Data.TQField.ProcessDataHandler(this.Field_ProcessNewData);
            this.tqDataControl3.Location = new System.Drawing.Point(0, 160);
            this.tqDataControl3.Name = "tqDataControl3";
            this.tqDataControl3.Size = new System.Drawing.Size(319, 32);
            this.tqDataControl3.TabIndex = 2;
            // 
            // refFieldItem76
            // 
            this.refFieldItem76.Field = this.tqDataControl8.Field;
            this.refFieldItem76.VariableName = 'E';
            // 
            // tqDataControl8
            // 
            this.tqDataControl8.DefaultDataVal = new decimal(new int[] {
            43600,
            0,
            0,
            0});
            this.tqDataControl8.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl8.Field.Caption = "Fuel Calorific Value";
            this.tqDataControl8.Field.DataBitCount = 0;
            this.tqDataControl8.Field.DataByteOffset = -1;
            this.tqDataControl8.Field.DecimalPlaces = 0;
            this.tqDataControl8.Field.Maximum = 60000D;
            this.tqDataControl8.Field.Minimum = 10000D;
            this.tqDataControl8.Field.ParentControl = this.tqDataControl8;
            this.tqDataControl8.Field.Units = "(kJ.kg<sup>-1</sup>)";
            this.tqDataControl8.Field.UserEditable = true;
            this.tqDataControl8.Location = new System.Drawing.Point(0, 0);
            this.tqDataControl8.Name = "tqDataControl8";
            this.tqDataControl8.Size = new System.Drawing.Size(319, 32);
            this.tqDataControl8.TabIndex = 6;
            this.tqDataControl8.UserControl = true;
            // 
            // refFieldItem3
            // 
            this.refFieldItem3.Field = this.tqDataControl33.Field;
            this.refFieldItem3.VariableName = 'A';
            // 
            // refFieldItem4
            // 
            this.refFieldItem4.Field = this.tqDataControl9.Field;
            this.refFieldItem4.VariableName = 'B';
            // 
            // refFieldItem8
            // 
            this.refFieldItem8.Field = this.tqDataControl7.Field;
            this.refFieldItem8.VariableName = 'B';
            // 
            // refFieldItem35
            // 
            this.refFieldItem35.Field = this.tqDataControl4.Field;
            this.refFieldItem35.VariableName = 'A';
            // 
            // refFieldItem36
            // 
            this.refFieldItem36.Field = this.tqDataControl15.Field;
            this.refFieldItem36.VariableName = 'B';
            // 
            // tqDataControl15
            // 
            this.tqDataControl15.DefaultDataVal = new decimal(new int[] {
            308,
            0,
            0,
            131072});
            this.tqDataControl15.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl15.Field.Caption = "ṁ<sub>f</sub> - Fuel Mass Flow";
            this.tqDataControl15.Field.DataBitCount = 16;
            this.tqDataControl15.Field.DataByteOffset = 58;
            this.tqDataControl15.Field.DataMultiplier = 2D;
            this.tqDataControl15.Field.Maximum = 1000D;
            this.tqDataControl15.Field.Minimum = -1000D;
            this.tqDataControl15.Field.ParentControl = this.tqDataControl15;
            this.tqDataControl15.Field.Units = "(g/s)";
            this.tqDataControl15.Field.ValueProcessing = ELNODOR.Data.DataValueType.LegacyGT;
            this.tqDataControl15.Field.ProcessNewData += new ELNODOR.Data.TQField.ProcessDataHandler(this.Field_ProcessNewData);
            this.tqDataControl15.Location = new System.Drawing.Point(0, 32);
            this.tqDataControl15.Name = "tqDataControl15";
            this.tqDataControl15.Size = new System.Drawing.Size(319, 32);
            this.tqDataControl15.TabIndex = 3;
            // 
            // refFieldItem37
            // 
            this.refFieldItem37.Field = this.tqDataControl3.Field;
            this.refFieldItem37.VariableName = 'C';
            // 
            // refFieldItem38
            // 
            this.refFieldItem38.Field = this.tqDataControl2.Field;
            this.refFieldItem38.VariableName = 'D';
            // 
            // refFieldItem39
            // 
            this.refFieldItem39.Field = this.tqDataControl12.Field;
            this.refFieldItem39.VariableName = 'E';
            // 
            // refFieldItem58
            // 
            this.refFieldItem58.Field = this.tqDataControl8.Field;
            this.refFieldItem58.VariableName = 'F';
            // 
            // refFieldItem40
            // 
            this.refFieldItem40.Field = this.tqDataControl15.Field;
            this.refFieldItem40.VariableName = 'A';
            // 
            // refFieldItem41
            // 
            this.refFieldItem41.Field = this.tqDataControl16.Field;
            this.refFieldItem41.VariableName = 'B';
            // 
            // tqDataControl16
            // 
            this.tqDataControl16.DefaultDataVal = new decimal(new int[] {
            408,
            0,
            0,
            65536});
            this.tqDataControl16.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl16.Field.Caption = "F - Thrust";
            this.tqDataControl16.Field.DataBitCount = 16;
            this.tqDataControl16.Field.DataByteOffset = 60;
            this.tqDataControl16.Field.DataMultiplier = 20D;
            this.tqDataControl16.Field.DecimalPlaces = 1;
            this.tqDataControl16.Field.Maximum = 1000D;
            this.tqDataControl16.Field.Minimum = -1000D;
            this.tqDataControl16.Field.ParentControl = this.tqDataControl16;
            this.tqDataControl16.Field.Units = "(N)";
            this.tqDataControl16.Field.ValueProcessing = ELNODOR.Data.DataValueType.LegacyGT;
            this.tqDataControl16.Field.ProcessNewData += new ELNODOR.Data.TQField.ProcessDataHandler(this.Field_ProcessNewData);
            this.tqDataControl16.Location = new System.Drawing.Point(0, 64);
            this.tqDataControl16.Name = "tqDataControl16";
            this.tqDataControl16.Size = new System.Drawing.Size(319, 32);
            this.tqDataControl16.TabIndex = 4;
            // 
            // refFieldItem5
            // 
            this.refFieldItem5.Field = this.tqDataControl34.Field;
            this.refFieldItem5.VariableName = 'A';
            // 
            // tqGroupBox1
            // 
            this.tqGroupBox1.Caption = "Miscellaneous Parameters";
            this.tqGroupBox1.Controls.Add(this.tqDataControl17);
            this.tqGroupBox1.Controls.Add(this.tqDataControl15);
            this.tqGroupBox1.Controls.Add(this.tqDataControl16);
            this.tqGroupBox1.Controls.Add(this.tqDataControl18);
            this.tqGroupBox1.Controls.Add(this.tqDataControlArea);
            this.tqGroupBox1.Controls.Add(this.tqDataControl3);
            this.tqGroupBox1.Controls.Add(this.tqDataControl13);
            this.tqGroupBox1.DeviceID = 1;
            this.tqGroupBox1.Expanded = true;
            this.tqGroupBox1.Location = new System.Drawing.Point(12, 33);
            this.tqGroupBox1.Name = "tqGroupBox1";
            this.tqGroupBox1.Size = new System.Drawing.Size(319, 224);
            this.tqGroupBox1.TabIndex = 1;
            this.tqGroupBox1.TQDataSource = this.tqDataSource1;
            // 
            // tqDataControl17
            // 
            this.tqDataControl17.DefaultDataVal = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.tqDataControl17.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl17.Field.Caption = "N<sub>1</sub> x 1000";
            this.tqDataControl17.Field.DataBitCount = 16;
            this.tqDataControl17.Field.DataByteOffset = 56;
            this.tqDataControl17.Field.DataMultiplier = 20D;
            this.tqDataControl17.Field.DecimalPlaces = 1;
            this.tqDataControl17.Field.Maximum = 2000D;
            this.tqDataControl17.Field.Minimum = 0D;
            this.tqDataControl17.Field.ParentControl = this.tqDataControl17;
            this.tqDataControl17.Field.Units = "(rpm)";
            this.tqDataControl17.Field.ValueProcessing = ELNODOR.Data.DataValueType.LegacyGT;
            this.tqDataControl17.Field.ProcessNewData += new ELNODOR.Data.TQField.ProcessDataHandler(this.Field_ProcessNewData);
            this.tqDataControl17.Location = new System.Drawing.Point(0, 0);
            this.tqDataControl17.Name = "tqDataControl17";
            this.tqDataControl17.Size = new System.Drawing.Size(319, 32);
            this.tqDataControl17.TabIndex = 5;
            // 
            // tqDataControl18
            // 
            this.tqDataControl18.DefaultDataVal = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.tqDataControl18.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl18.Field.Caption = "Na - % Open";
            this.tqDataControl18.Field.DataBitCount = 16;
            this.tqDataControl18.Field.DataByteOffset = 62;
            this.tqDataControl18.Field.DecimalPlaces = 0;
            this.tqDataControl18.Field.Minimum = 65D;
            this.tqDataControl18.Field.ParentControl = this.tqDataControl18;
            this.tqDataControl18.Field.Units = "(%)";
            this.tqDataControl18.Field.ValueProcessing = ELNODOR.Data.DataValueType.LegacyGT;
            this.tqDataControl18.Field.ProcessNewData += new ELNODOR.Data.TQField.ProcessDataHandler(this.Field_ProcessNewData);
            this.tqDataControl18.Location = new System.Drawing.Point(0, 96);
            this.tqDataControl18.Name = "tqDataControl18";
            this.tqDataControl18.Size = new System.Drawing.Size(319, 32);
            this.tqDataControl18.TabIndex = 6;
            // 
            // tqDataControlArea
            // 
            this.tqDataControlArea.DefaultDataVal = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.tqDataControlArea.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControlArea.Field.Calculation = this.tqEquation16;
            this.tqDataControlArea.Field.Caption = "Na - % Area";
            this.tqDataControlArea.Field.DataBitCount = 0;
            this.tqDataControlArea.Field.DataByteOffset = -1;
            this.tqDataControlArea.Field.DecimalPlaces = 0;
            this.tqDataControlArea.Field.ParentControl = this.tqDataControlArea;
            this.tqDataControlArea.Field.Units = "(%)";
            this.tqDataControlArea.Location = new System.Drawing.Point(0, 128);
            this.tqDataControlArea.Name = "tqDataControlArea";
            this.tqDataControlArea.Size = new System.Drawing.Size(319, 32);
            this.tqDataControlArea.TabIndex = 8;
            // 
            // tqEquation16
            // 
            this.tqEquation16.EquationText = "100*((0.012857*A) - 0.2857)";
            this.tqEquation16.RefFieldsCollection.Add(this.refFieldItem62);
            // 
            // refFieldItem62
            // 
            this.refFieldItem62.Field = this.tqDataControl18.Field;
            this.refFieldItem62.VariableName = 'A';
            // 
            // tqDataControl13
            // 
            this.tqDataControl13.DefaultDataVal = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.tqDataControl13.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl13.EditControlWidth = 70;
            this.tqDataControl13.Field.Calculation = this.tqEquation15;
            this.tqDataControl13.Field.Caption = "Specific Fuel Consumption";
            this.tqDataControl13.Field.DataBitCount = 0;
            this.tqDataControl13.Field.DataByteOffset = -1;
            this.tqDataControl13.Field.DecimalPlaces = 0;
            this.tqDataControl13.Field.ParentControl = this.tqDataControl13;
            this.tqDataControl13.Field.Units = "(kg/kN.h)";
            this.tqDataControl13.Field.UserEditable = true;
            this.tqDataControl13.Location = new System.Drawing.Point(0, 192);
            this.tqDataControl13.Name = "tqDataControl13";
            this.tqDataControl13.Size = new System.Drawing.Size(319, 32);
            this.tqDataControl13.TabIndex = 7;
            // 
            // tqEquation15
            // 
            this.tqEquation15.EquationText = "(A+B)*3600/C";
            this.tqEquation15.RefFieldsCollection.Add(this.refFieldItem59);
            this.tqEquation15.RefFieldsCollection.Add(this.refFieldItem77);
            this.tqEquation15.RefFieldsCollection.Add(this.refFieldItem78);
            // 
            // refFieldItem59
            // 
            this.refFieldItem59.Field = this.tqDataControl15.Field;
            this.refFieldItem59.VariableName = 'A';
            // 
            // refFieldItem77
            // 
            this.refFieldItem77.Field = this.tqDataControl3.Field;
            this.refFieldItem77.VariableName = 'B';
            // 
            // refFieldItem78
            // 
            this.refFieldItem78.Field = this.tqDataControl16.Field;
            this.refFieldItem78.VariableName = 'C';
            // 
            // refFieldItem60
            // 
            this.refFieldItem60.Field = this.tqDataControl16.Field;
            this.refFieldItem60.VariableName = 'B';
            // 
            // refFieldItem42
            // 
            this.refFieldItem42.Field = null;
            this.refFieldItem42.VariableName = 'A';
            // 
            // refFieldItem43
            // 
            this.refFieldItem43.Field = null;
            this.refFieldItem43.VariableName = 'A';
            // 
            // refFieldItem44
            // 
            this.refFieldItem44.Field = null;
            this.refFieldItem44.VariableName = 'A';
            // 
            // tqPanelGroup5
            // 
            this.tqPanelGroup5.Controls.Add(this.tqGroupBox1);
            this.tqPanelGroup5.Controls.Add(this.tqGroupBox10);
            this.tqPanelGroup5.Controls.Add(this.tqGroupBox8);
            this.tqPanelGroup5.Controls.Add(this.tqGroupBox6);
            this.tqPanelGroup5.DataSource = this.tqDataSource1;
            this.tqPanelGroup5.Location = new System.Drawing.Point(0, 0);
            this.tqPanelGroup5.Name = "tqPanelGroup5";
            this.tqPanelGroup5.Size = new System.Drawing.Size(361, 645);
            this.tqPanelGroup5.TabIndex = 1;
            // 
            // tqGroupBox10
            // 
            this.tqGroupBox10.Caption = "Compressor";
            this.tqGroupBox10.Controls.Add(this.tqDataControl39);
            this.tqGroupBox10.Controls.Add(this.tqDataControl40);
            this.tqGroupBox10.Controls.Add(this.tqDataControl41);
            this.tqGroupBox10.Expanded = true;
            this.tqGroupBox10.Location = new System.Drawing.Point(12, 290);
            this.tqGroupBox10.Name = "tqGroupBox10";
            this.tqGroupBox10.Size = new System.Drawing.Size(319, 96);
            this.tqGroupBox10.TabIndex = 6;
            this.tqGroupBox10.TQDataSource = this.tqDataSource1;
            // 
            // tqDataControl39
            // 
            this.tqDataControl39.DefaultDataVal = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.tqDataControl39.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl39.EditControlWidth = 70;
            this.tqDataControl39.Field.Calculation = this.tqEquation5;
            this.tqDataControl39.Field.Caption = "W<sub>co</sub> - Work done";
            this.tqDataControl39.Field.DataBitCount = 0;
            this.tqDataControl39.Field.DataByteOffset = -1;
            this.tqDataControl39.Field.DecimalPlaces = 0;
            this.tqDataControl39.Field.ParentControl = this.tqDataControl39;
            this.tqDataControl39.Field.Units = "(W)";
            this.tqDataControl39.Location = new System.Drawing.Point(0, 0);
            this.tqDataControl39.Name = "tqDataControl39";
            this.tqDataControl39.Size = new System.Drawing.Size(319, 32);
            this.tqDataControl39.TabIndex = 0;
            // 
            // tqEquation5
            // 
            this.tqEquation5.EquationText = "A*1005*(B-C)";
            this.tqEquation5.RefFieldsCollection.Add(this.refFieldItem9);
            this.tqEquation5.RefFieldsCollection.Add(this.refFieldItem10);
            this.tqEquation5.RefFieldsCollection.Add(this.refFieldItem11);
            // 
            // refFieldItem9
            // 
            this.refFieldItem9.Field = this.tqDataControl4.Field;
            this.refFieldItem9.VariableName = 'A';
            // 
            // refFieldItem10
            // 
            this.refFieldItem10.Field = this.tqDataControl6.Field;
            this.refFieldItem10.VariableName = 'B';
            // 
            // refFieldItem11
            // 
            this.refFieldItem11.Field = this.tqDataControl5.Field;
            this.refFieldItem11.VariableName = 'C';
            // 
            // tqDataControl40
            // 
            this.tqDataControl40.DefaultDataVal = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.tqDataControl40.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl40.EditControlWidth = 70;
            this.tqDataControl40.Field.Calculation = this.tqEquation6;
            this.tqDataControl40.Field.Caption = "ƞ<sub>coi</sub> - Isentropic Efficiency";
            this.tqDataControl40.Field.DataBitCount = 0;
            this.tqDataControl40.Field.DataByteOffset = -1;
            this.tqDataControl40.Field.DecimalPlaces = 0;
            this.tqDataControl40.Field.ParentControl = this.tqDataControl40;
            this.tqDataControl40.Field.Units = "(%)";
            this.tqDataControl40.Location = new System.Drawing.Point(0, 32);
            this.tqDataControl40.Name = "tqDataControl40";
            this.tqDataControl40.Size = new System.Drawing.Size(319, 32);
            this.tqDataControl40.TabIndex = 1;
            // 
            // tqEquation6
            // 
            this.tqEquation6.EquationText = "100*(A+273.15)*((E^(0.4/1.4))-1)/(B-A)";
            this.tqEquation6.RefFieldsCollection.Add(this.refFieldItem12);
            this.tqEquation6.RefFieldsCollection.Add(this.refFieldItem49);
            this.tqEquation6.RefFieldsCollection.Add(this.refFieldItem50);
            this.tqEquation6.RefFieldsCollection.Add(this.refFieldItem51);
            this.tqEquation6.RefFieldsCollection.Add(this.refFieldItem66);
            // 
            // refFieldItem12
            // 
            this.refFieldItem12.Field = this.tqDataControl5.Field;
            this.refFieldItem12.VariableName = 'A';
            // 
            // refFieldItem49
            // 
            this.refFieldItem49.Field = this.tqDataControl6.Field;
            this.refFieldItem49.VariableName = 'B';
            // 
            // refFieldItem50
            // 
            this.refFieldItem50.Field = this.tqDataControl33.Field;
            this.refFieldItem50.VariableName = 'C';
            // 
            // refFieldItem51
            // 
            this.refFieldItem51.Field = this.tqDataControl35.Field;
            this.refFieldItem51.VariableName = 'D';
            // 
            // refFieldItem66
            // 
            this.refFieldItem66.Field = this.tqDataControl41.Field;
            this.refFieldItem66.VariableName = 'E';
            // 
            // tqDataControl41
            // 
            this.tqDataControl41.DefaultDataVal = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.tqDataControl41.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl41.EditControlWidth = 70;
            this.tqDataControl41.Field.Calculation = this.tqEquation7;
            this.tqDataControl41.Field.Caption = "r<sub>co</sub> - Compression Ratio";
            this.tqDataControl41.Field.DataBitCount = 0;
            this.tqDataControl41.Field.DataByteOffset = -1;
            this.tqDataControl41.Field.DecimalPlaces = 3;
            this.tqDataControl41.Field.ParentControl = this.tqDataControl41;
            this.tqDataControl41.Field.Units = "";
            this.tqDataControl41.Location = new System.Drawing.Point(0, 64);
            this.tqDataControl41.Name = "tqDataControl41";
            this.tqDataControl41.Size = new System.Drawing.Size(319, 32);
            this.tqDataControl41.TabIndex = 2;
            // 
            // tqEquation7
            // 
            this.tqEquation7.EquationText = "((1000*A)+B)/(B-C)";
            this.tqEquation7.RefFieldsCollection.Add(this.refFieldItem52);
            this.tqEquation7.RefFieldsCollection.Add(this.refFieldItem53);
            this.tqEquation7.RefFieldsCollection.Add(this.refFieldItem61);
            // 
            // refFieldItem52
            // 
            this.refFieldItem52.Field = this.tqDataControl35.Field;
            this.refFieldItem52.VariableName = 'A';
            // 
            // refFieldItem53
            // 
            this.refFieldItem53.Field = this.tqDataControl33.Field;
            this.refFieldItem53.VariableName = 'B';
            // 
            // refFieldItem61
            // 
            this.refFieldItem61.Field = this.tqDataControl34.Field;
            this.refFieldItem61.VariableName = 'C';
            // 
            // tqGroupBox8
            // 
            this.tqGroupBox8.Caption = "Turbine";
            this.tqGroupBox8.Controls.Add(this.tqDataControl29);
            this.tqGroupBox8.Controls.Add(this.tqDataControl31);
            this.tqGroupBox8.Controls.Add(this.tqDataControl32);
            this.tqGroupBox8.Expanded = true;
            this.tqGroupBox8.Location = new System.Drawing.Point(12, 419);
            this.tqGroupBox8.Name = "tqGroupBox8";
            this.tqGroupBox8.Size = new System.Drawing.Size(319, 96);
            this.tqGroupBox8.TabIndex = 8;
            this.tqGroupBox8.TQDataSource = this.tqDataSource1;
            // 
            // tqDataControl29
            // 
            this.tqDataControl29.DefaultDataVal = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.tqDataControl29.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl29.EditControlWidth = 70;
            this.tqDataControl29.Field.Calculation = this.tqEquation8;
            this.tqDataControl29.Field.Caption = "W<sub>tu1</sub> - Work done";
            this.tqDataControl29.Field.DataBitCount = 0;
            this.tqDataControl29.Field.DataByteOffset = -1;
            this.tqDataControl29.Field.DecimalPlaces = 0;
            this.tqDataControl29.Field.ParentControl = this.tqDataControl29;
            this.tqDataControl29.Field.Units = "(W)";
            this.tqDataControl29.Location = new System.Drawing.Point(0, 0);
            this.tqDataControl29.Name = "tqDataControl29";
            this.tqDataControl29.Size = new System.Drawing.Size(319, 32);
            this.tqDataControl29.TabIndex = 3;
            // 
            // tqEquation8
            // 
            this.tqEquation8.EquationText = "(A+B/1000)*1150*(C-D)";
            this.tqEquation8.RefFieldsCollection.Add(this.refFieldItem19);
            this.tqEquation8.RefFieldsCollection.Add(this.refFieldItem20);
            this.tqEquation8.RefFieldsCollection.Add(this.refFieldItem21);
            this.tqEquation8.RefFieldsCollection.Add(this.refFieldItem22);
            // 
            // refFieldItem19
            // 
            this.refFieldItem19.Field = this.tqDataControl4.Field;
            this.refFieldItem19.VariableName = 'A';
            // 
            // refFieldItem20
            // 
            this.refFieldItem20.Field = this.tqDataControl15.Field;
            this.refFieldItem20.VariableName = 'B';
            // 
            // refFieldItem21
            // 
            this.refFieldItem21.Field = this.tqDataControl19.Field;
            this.refFieldItem21.VariableName = 'C';
            // 
            // refFieldItem22
            // 
            this.refFieldItem22.Field = this.tqDataControl12.Field;
            this.refFieldItem22.VariableName = 'D';
            // 
            // tqDataControl31
            // 
            this.tqDataControl31.DefaultDataVal = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.tqDataControl31.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl31.EditControlWidth = 70;
            this.tqDataControl31.Field.Calculation = this.tqEquation9;
            this.tqDataControl31.Field.Caption = "ƞ<sub>tu1i</sub> - Isentropic Efficiency";
            this.tqDataControl31.Field.DataBitCount = 0;
            this.tqDataControl31.Field.DataByteOffset = -1;
            this.tqDataControl31.Field.DecimalPlaces = 0;
            this.tqDataControl31.Field.ParentControl = this.tqDataControl31;
            this.tqDataControl31.Field.Units = "(%)";
            this.tqDataControl31.Location = new System.Drawing.Point(0, 32);
            this.tqDataControl31.Name = "tqDataControl31";
            this.tqDataControl31.Size = new System.Drawing.Size(319, 32);
            this.tqDataControl31.TabIndex = 4;
            // 
            // tqEquation9
            // 
            this.tqEquation9.EquationText = "100*(A-B)/(A+273.15)/(1-(1/(((1000*C+E)/(D+E))^0.2481)))";
            this.tqEquation9.RefFieldsCollection.Add(this.refFieldItem23);
            this.tqEquation9.RefFieldsCollection.Add(this.refFieldItem24);
            this.tqEquation9.RefFieldsCollection.Add(this.refFieldItem25);
            this.tqEquation9.RefFieldsCollection.Add(this.refFieldItem26);
            this.tqEquation9.RefFieldsCollection.Add(this.refFieldItem48);
            // 
            // refFieldItem23
            // 
            this.refFieldItem23.Field = this.tqDataControl19.Field;
            this.refFieldItem23.VariableName = 'A';
            // 
            // refFieldItem24
            // 
            this.refFieldItem24.Field = this.tqDataControl12.Field;
            this.refFieldItem24.VariableName = 'B';
            // 
            // refFieldItem25
            // 
            this.refFieldItem25.Field = this.tqDataControl36.Field;
            this.refFieldItem25.VariableName = 'C';
            // 
            // refFieldItem26
            // 
            this.refFieldItem26.Field = this.tqDataControl37.Field;
            this.refFieldItem26.VariableName = 'D';
            // 
            // refFieldItem48
            // 
            this.refFieldItem48.Field = this.tqDataControl33.Field;
            this.refFieldItem48.VariableName = 'E';
            // 
            // tqDataControl32
            // 
            this.tqDataControl32.DefaultDataVal = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.tqDataControl32.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl32.EditControlWidth = 70;
            this.tqDataControl32.Field.Calculation = this.tqEquation10;
            this.tqDataControl32.Field.Caption = "ƞ<sub>tu1m</sub> - Mechanical Efficiency";
            this.tqDataControl32.Field.DataBitCount = 0;
            this.tqDataControl32.Field.DataByteOffset = -1;
            this.tqDataControl32.Field.DecimalPlaces = 0;
            this.tqDataControl32.Field.ParentControl = this.tqDataControl32;
            this.tqDataControl32.Field.Units = "(%)";
            this.tqDataControl32.Location = new System.Drawing.Point(0, 64);
            this.tqDataControl32.Name = "tqDataControl32";
            this.tqDataControl32.Size = new System.Drawing.Size(319, 32);
            this.tqDataControl32.TabIndex = 2;
            // 
            // tqEquation10
            // 
            this.tqEquation10.EquationText = "100*A/B";
            this.tqEquation10.RefFieldsCollection.Add(this.refFieldItem27);
            this.tqEquation10.RefFieldsCollection.Add(this.refFieldItem28);
            // 
            // refFieldItem27
            // 
            this.refFieldItem27.Field = this.tqDataControl39.Field;
            this.refFieldItem27.VariableName = 'A';
            // 
            // refFieldItem28
            // 
            this.refFieldItem28.Field = this.tqDataControl29.Field;
            this.refFieldItem28.VariableName = 'B';
            // 
            // tqGroupBox6
            // 
            this.tqGroupBox6.Caption = "Burner";
            this.tqGroupBox6.Controls.Add(this.tqDataControl8);
            this.tqGroupBox6.Controls.Add(this.tqDataControl26);
            this.tqGroupBox6.Controls.Add(this.tqDataControl27);
            this.tqGroupBox6.Expanded = true;
            this.tqGroupBox6.Location = new System.Drawing.Point(12, 548);
            this.tqGroupBox6.Name = "tqGroupBox6";
            this.tqGroupBox6.Size = new System.Drawing.Size(319, 96);
            this.tqGroupBox6.TabIndex = 11;
            this.tqGroupBox6.TQDataSource = this.tqDataSource1;
            // 
            // tqDataControl26
            // 
            this.tqDataControl26.DefaultDataVal = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.tqDataControl26.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl26.EditControlWidth = 70;
            this.tqDataControl26.Field.Calculation = this.tqEquation11;
            this.tqDataControl26.Field.Caption = "ƞ<sub>ch</sub> - Combustion Efficiency";
            this.tqDataControl26.Field.DataBitCount = 0;
            this.tqDataControl26.Field.DataByteOffset = -1;
            this.tqDataControl26.Field.DecimalPlaces = 0;
            this.tqDataControl26.Field.ParentControl = this.tqDataControl26;
            this.tqDataControl26.Field.Units = "(%)";
            this.tqDataControl26.Location = new System.Drawing.Point(0, 32);
            this.tqDataControl26.Name = "tqDataControl26";
            this.tqDataControl26.Size = new System.Drawing.Size(319, 32);
            this.tqDataControl26.TabIndex = 5;
            // 
            // tqEquation11
            // 
            this.tqEquation11.EquationText = "100500*(A-B)/(C*1000)/(D/(1000*E))";
            this.tqEquation11.RefFieldsCollection.Add(this.refFieldItem67);
            this.tqEquation11.RefFieldsCollection.Add(this.refFieldItem68);
            this.tqEquation11.RefFieldsCollection.Add(this.refFieldItem69);
            this.tqEquation11.RefFieldsCollection.Add(this.refFieldItem70);
            this.tqEquation11.RefFieldsCollection.Add(this.refFieldItem71);
            // 
            // refFieldItem67
            // 
            this.refFieldItem67.Field = this.tqDataControl19.Field;
            this.refFieldItem67.VariableName = 'A';
            // 
            // refFieldItem68
            // 
            this.refFieldItem68.Field = this.tqDataControl6.Field;
            this.refFieldItem68.VariableName = 'B';
            // 
            // refFieldItem69
            // 
            this.refFieldItem69.Field = this.tqDataControl8.Field;
            this.refFieldItem69.VariableName = 'C';
            // 
            // refFieldItem70
            // 
            this.refFieldItem70.Field = this.tqDataControl15.Field;
            this.refFieldItem70.VariableName = 'D';
            // 
            // refFieldItem71
            // 
            this.refFieldItem71.Field = this.tqDataControl4.Field;
            this.refFieldItem71.VariableName = 'E';
            // 
            // tqDataControl27
            // 
            this.tqDataControl27.DefaultDataVal = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.tqDataControl27.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tqDataControl27.EditControlWidth = 70;
            this.tqDataControl27.Field.Calculation = this.tqEquation12;
            this.tqDataControl27.Field.Caption = "Fuel / Air Ratio";
            this.tqDataControl27.Field.DataBitCount = 0;
            this.tqDataControl27.Field.DataByteOffset = -1;
            this.tqDataControl27.Field.DecimalPlaces = 3;
            this.tqDataControl27.Field.ParentControl = this.tqDataControl27;
            this.tqDataControl27.Field.Units = "";
            this.tqDataControl27.Location = new System.Drawing.Point(0, 64);
            this.tqDataControl27.Name = "tqDataControl27";
            this.tqDataControl27.Size = new System.Drawing.Size(319, 32);
            this.tqDataControl27.TabIndex = 1;
            // 
            // tqEquation12
            // 
            this.tqEquation12.EquationText = "(A/1000)/B";
            this.tqEquation12.RefFieldsCollection.Add(this.refFieldItem33);
            this.tqEquation12.RefFieldsCollection.Add(this.refFieldItem34);
            // 
            // refFieldItem33
            // 
            this.refFieldItem33.Field = this.tqDataControl15.Field;
            this.refFieldItem33.VariableName = 'A';
            // 
            // refFieldItem34
            // 
            this.refFieldItem34.Field = this.tqDataControl4.Field;
            this.refFieldItem34.VariableName = 'B';
            // 
            // refFieldItem29
            // 
            this.refFieldItem29.Field = this.tqDataControl4.Field;
            this.refFieldItem29.VariableName = 'A';
            // 
            // refFieldItem30
            // 
            this.refFieldItem30.Field = this.tqDataControl15.Field;
            this.refFieldItem30.VariableName = 'B';
            // 
            // refFieldItem31
            // 
            this.refFieldItem31.Field = this.tqDataControl19.Field;
            this.refFieldItem31.VariableName = 'C';
            // 
            // refFieldItem32
            // 
            this.refFieldItem32.Field = this.tqDataControl6.Field;
            this.refFieldItem32.VariableName = 'D';
            // 
            // refFieldItem57
            // 
            this.refFieldItem57.Field = this.tqDataControl8.Field;
            this.refFieldItem57.VariableName = 'E';
            // 
            // refFieldItem45
            // 
            this.refFieldItem45.Field = this.tqDataControl34.Field;
            this.refFieldItem45.VariableName = 'A';
            // 
            // refFieldItem46
            // 
            this.refFieldItem46.Field = this.tqDataControl35.Field;
            this.refFieldItem46.VariableName = 'B';
            // 
            // refFieldItem47
            // 
            this.refFieldItem47.Field = this.tqDataControl33.Field;
            this.refFieldItem47.VariableName = 'C';
            // 
            // refFieldItem15
            // 
            this.refFieldItem15.Field = this.tqDataControl6.Field;
            this.refFieldItem15.VariableName = 'D';
            // 
            // refFieldItem18
            // 
            this.refFieldItem18.Field = this.tqDataControl41.Field;
            this.refFieldItem18.VariableName = 'E';
            // 
            // refFieldItem16
            // 
            this.refFieldItem16.Field = this.tqDataControl35.Field;
            this.refFieldItem16.VariableName = 'A';
            // 
            // refFieldItem17
            // 
            this.refFieldItem17.Field = this.tqDataControl33.Field;
            this.refFieldItem17.VariableName = 'B';
            // 
            // tqSplitter4
            // 
            this.tqSplitter4.Cursor = System.Windows.Forms.Cursors.VSplit;
            this.tqSplitter4.Location = new System.Drawing.Point(361, 0);
            this.tqSplitter4.Name = "tqSplitter4";
            this.tqSplitter4.Size = new System.Drawing.Size(3, 645);
            this.tqSplitter4.TabIndex = 2;
            this.tqSplitter4.TabStop = false;
            // 
            // tqSplitter5
            // 
            this.tqSplitter5.Cursor = System.Windows.Forms.Cursors.HSplit;
            this.tqSplitter5.Dock = System.Windows.Forms.DockStyle.Top;
            this.tqSplitter5.Location = new System.Drawing.Point(364, 325);
            this.tqSplitter5.Name = "tqSplitter5";
            this.tqSplitter5.Size = new System.Drawing.Size(644, 3);
            this.tqSplitter5.TabIndex = 3;
            this.tqSplitter5.TabStop = false;
            // 
            // blendPanel1
            // 
            this.blendPanel1.Controls.Add(this.panel4);
            this.blendPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.blendPanel1.Location = new System.Drawing.Point(364, 328);
            this.blendPanel1.Name = "blendPanel1";
            this.blendPanel1.Size = new System.Drawing.Size(644, 317);
            this.blendPanel1.TabIndex = 50;
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.Transparent;
            this.panel4.Controls.Add(this.xamlHost1);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Padding = new System.Windows.Forms.Padding(15);
            this.panel4.Size = new System.Drawing.Size(644, 317);
            this.panel4.TabIndex = 47;
            // 
            // xamlHost1
            // 
            this.xamlHost1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xamlHost1.Location = new System.Drawing.Point(15, 15);
            this.xamlHost1.Name = "xamlHost1";
            this.xamlHost1.Size = new System.Drawing.Size(614, 287);
            this.xamlHost1.TabIndex = 0;
            this.xamlHost1.Text = "xamlHost1";
            this.xamlHost1.Child = null;
            // 
            // refFieldItem13
            // 
            this.refFieldItem13.Field = this.tqDataControl35.Field;
            this.refFieldItem13.VariableName = 'B';
            // 
            // refFieldItem14
            // 
            this.refFieldItem14.Field = this.tqDataControl33.Field;
            this.refFieldItem14.VariableName = 'C';
            // 
            // GT100RSForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1008, 730);
            this.Name = "GT100RSForm";
            this.Text = "GT100RS Turbojet Trainer with Reheat ";
            this.Load += new System.EventHandler(this.GT100RSForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.basePanel)).EndInit();
            this.basePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.actionList1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.baseFormPanel1)).EndInit();
            this.baseFormPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tqPanelGroup4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqPanelGroup2)).EndInit();
            this.tqPanelGroup2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tqGroupBox2)).EndInit();
            this.tqGroupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl19)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqGroupBoxInlet)).EndInit();
            this.tqGroupBoxInlet.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl33)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl34)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqPanelGroup3)).EndInit();
            this.tqPanelGroup3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tqGroupBox9)).EndInit();
            this.tqGroupBox9.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl35)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl36)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl37)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl38)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqGroupBox7)).EndInit();
            this.tqGroupBox7.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl30)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl15)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl16)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqGroupBox1)).EndInit();
            this.tqGroupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl17)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl18)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControlArea)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqPanelGroup5)).EndInit();
            this.tqPanelGroup5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tqGroupBox10)).EndInit();
            this.tqGroupBox10.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl39)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl40)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl41)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqGroupBox8)).EndInit();
            this.tqGroupBox8.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl29)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl31)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl32)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqGroupBox6)).EndInit();
            this.tqGroupBox6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl26)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tqDataControl27)).EndInit();
            this.blendPanel1.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion

        /// <summary>
        /// The empty override does nothing when called and does not invoke the base implementation.
        /// </summary>
        protected override void InitUSBComms()
        {
        }

        /// <summary>
        /// Subscribed in the constructor to GT_Logic.OnStartingComms, so it runs once per comms
        /// start.
        /// </summary>
        void GT_Logic_OnStartingComms(object sender, EventArgs e)
        {
            // Clearing at comms start stops smoothed values from the previous session from
            // blending into new readings.
            filter.Clear();
        }
        /// <summary>
        /// Attached to ProcessNewData on each byte-offset field and on the T3 average. It returns
        /// either DBNull unchanged or a boxed double that is rescaled, filtered and clamped in that
        /// order.
        /// </summary>
        object Field_ProcessNewData(object sender, object val)
        {
            // DBNull passes through without casting, so it neither throws nor updates the filter
            // history.
            if (val == DBNull.Value) return val;

            // The unboxing cast needs a boxed double. Any other boxed type throws
            // InvalidCastException.
            double value = (double)val;

            // This handler is attached only to TQField.ProcessNewData, so the sender is expected
            // to be a TQField with a ParentControl.
            TQField field = sender as TQField;
            // Only the Na opening channel gets this rescaling. Every other field goes straight to
            // filtering.
            if (field.ParentControl == tqDataControl18)
            {
                // The same constant sets both the offset added to the raw reading and the scale
                // terms below, so changing it moves both together.
                double leading_edge_distance = 7;
                value += leading_edge_distance;
                // Maps the reading onto 0–100 % with a fixed 7 offset. 7 × 2 / 35 × 65 = 26, so
                // the result is (raw + 7 + 26) / (26 + 14) × 100. For example, raw 7 gives 100 and
                // raw 0 gives 82.5. The field minimum of 65 then sets a floor on the result.
                value = (value +
                    leading_edge_distance * 2.0 / 35.0 * 65.0 
                    ) / (
                    leading_edge_distance * 2.0 / 35.0 * 65.0 
                    + leading_edge_distance * 2.0) * 100;
            }
            // Filter state is keyed by control Name, so renaming a data control gives it a fresh
            // history. Two fields on one control would share a history.
            value = filter.ProcessValue(field.ParentControl.Name, value);
            // Clamping runs after filtering, so the value shown and passed to the equations always
            // lies within the field's Minimum..Maximum, for example −1000..1000 °C for the
            // temperatures.
            if (value < field.Minimum) value = field.Minimum;
            else if (value > field.Maximum) value = field.Maximum;
            // The returned object replaces the incoming value. Derived fields that skip this
            // handler, such as air mass flow, are neither filtered nor clamped here.
            return value;
        }

        /// <summary>
        /// Subscribed to Load in InitializeComponent. It does nothing, so all setup happens in the
        /// constructor.
        /// </summary>
        private void GT100RSForm_Load(object sender, EventArgs e)
        {

        }


    }
}
