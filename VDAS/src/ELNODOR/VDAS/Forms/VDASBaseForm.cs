/*
 * Provides the shell that each module form builds on: a data source, a default logic component
 * talking through a serial component, a help provider, a status bar, a fill panel and menus that
 * run through an action list. Communication starts over USB when the logic's USB link reports a
 * device, else over serial, and stops by shutting both and closing the port. Data and layout files
 * are read and written as XML. Module switching, restarting and the diagnostic flag go through the
 * AppEnumerator passed in.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using System.Windows.Forms;
using AppSelect;
using ELNODOR.Communications;
using ELNODOR.Communications.USB;
using ELNODOR.Data;
using ELNODOR.UI;
using ELNODOR.UI.Containers;
using ELNODOR.VDAS.Serialization;

namespace ELNODOR.VDAS.Forms
{
	/// <summary>
	/// Base of every module form; ModuleFinder accepts only direct subclasses. It owns the data source, the
	/// default logic and its serial comms, the help, the status bar, the base panel the module fills and the
	/// menu of the program's jobs.
	/// </summary>
	public class VDASBaseForm : Form, ISupportInitialize, IDiagnosticForm, IGenericApp
	{
		private IContainer components;
		protected TQDataSource tqDataSource1;
		protected TQHelpProvider helpProvider;
		protected StatusBar statusBar1;
		protected StatusBarPanel statusBarPanel1;
		protected StatusBarPanel statusBarPanel2;
		protected StatusBarPanel statusBarPanel3;
		protected StatusBarPanel statusBarPanel4;
		protected BaseFormPanel basePanel;
		protected Crad.Windows.Forms.Actions.ActionList actionList1;
		private Crad.Windows.Forms.Actions.Action actionStartComms;
		private Crad.Windows.Forms.Actions.Action actionStopComms;
		private Crad.Windows.Forms.Actions.Action actionCommsOptions;
		private Crad.Windows.Forms.Actions.Action actionCapture;
		private Crad.Windows.Forms.Actions.Action actionOpen;
		private Crad.Windows.Forms.Actions.Action actionSaveAs;
		private Crad.Windows.Forms.Actions.Action actionOpenLayout;
		private Crad.Windows.Forms.Actions.Action actionSaveLayout;
		private Crad.Windows.Forms.Actions.Action actionSelectApp;
		private Crad.Windows.Forms.Actions.Action actionRestart;
		private Crad.Windows.Forms.Actions.Action actionAbout;
		private Crad.Windows.Forms.Actions.Action actionExit;
		private MenuStrip menuStrip1;
		private ToolStripMenuItem menuFile;
		private ToolStripMenuItem menuOpen;
		private ToolStripMenuItem menuSaveAs;
		private ToolStripMenuItem menuOpenLayout;
		private ToolStripMenuItem menuSaveLayout;
		private ToolStripMenuItem menuExit;
		private ToolStripMenuItem menuComms;
		private ToolStripMenuItem menuStartComms;
		private ToolStripMenuItem menuStopComms;
		private ToolStripMenuItem menuCommsOptions;
		private ToolStripMenuItem menuCapture;
		private ToolStripMenuItem menuSettings;
		private ToolStripMenuItem menuSelectApp;
		private ToolStripMenuItem menuRestart;
		private ToolStripMenuItem menuHelp;
		private ToolStripMenuItem menuAbout;
		private VDASLogicComponent vdasLogicComponent1;
		private TQCommsFreeSerial tqCommsFreeSerial1;
		/// <summary>
		/// The logic in use, starting as vdasLogicComponent1; change it only through LogicComponent
		/// so that the DeviceFound handler moves with it.
		/// </summary>
		private TQLogicComponent logicComponent;
		private AppEnumerator appSelectInstance;
		/// <summary>
		/// Set on the first EndInit and never cleared, so the USB set-up runs once per form.
		/// </summary>
		private bool initialised;
		/// <summary>
		/// Dialog filters as description and pattern pairs split by bars; the first pair is the one
		/// shown first.
		/// </summary>
		private const string DataFilter = "Data files (*.dts)|*.dts|All files (*.*)|*.*";
		private const string LayoutFilter = "Layout files (*.lay)|*.lay|All files (*.*)|*.*";

		public VDASBaseForm( AppEnumerator appSelectInstance )
		{
			// Kept for the Settings menu, the module list and DiagnosticMode, which all forward to
			// it.
			this.appSelectInstance = appSelectInstance;
			InitializeComponent( );
		}

		/// <summary>
		/// The protocol in use; a module replaces the default after wiring its own logic to the data source
		/// and to CommsComponent.
		/// </summary>
		[Browsable( false )]
		public TQLogicComponent LogicComponent
		{
			get { return logicComponent; }
			set
			{
				if (logicComponent != null)
				{
					// Removing the old subscription stops a replaced logic component from still
					// writing to the status bar.
					logicComponent.DeviceFoundEvent -= new EventHandler( LogicComponent_DeviceFound );
				}
				logicComponent = value;
				// The value must not be null, since it is dereferenced here to subscribe.
				logicComponent.DeviceFoundEvent += new EventHandler( LogicComponent_DeviceFound );
			}
		}

		[Browsable( false )]
		public TQCommsComponent CommsComponent
		{
			get { return tqCommsFreeSerial1; }
		}

		public bool DiagnosticMode
		{
			// Read from the enumerator on each access rather than stored.
			get { return appSelectInstance.DiagnosticMode; }
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// After the controls, the default comms are wired: the serial component syncs on this
		/// form, and the logic gets that component, the data source and this form. It is then
		/// installed through LogicComponent so that DeviceFound is hooked from the start.
		/// </summary>
		private void InitializeComponent( )
		{
			this.components = new System.ComponentModel.Container( );
			this.tqDataSource1 = new ELNODOR.Data.TQDataSource( );
			this.helpProvider = new ELNODOR.UI.TQHelpProvider( );
			this.statusBar1 = new ELNODOR.VDAS.Forms.StatusBarSmooth( );
			this.statusBarPanel1 = new System.Windows.Forms.StatusBarPanel( );
			this.statusBarPanel2 = new System.Windows.Forms.StatusBarPanel( );
			this.statusBarPanel3 = new System.Windows.Forms.StatusBarPanel( );
			this.statusBarPanel4 = new System.Windows.Forms.StatusBarPanel( );
			this.basePanel = new ELNODOR.VDAS.Forms.BaseFormPanel( );
			this.actionList1 = new Crad.Windows.Forms.Actions.ActionList( this.components );
			this.actionStartComms = new Crad.Windows.Forms.Actions.Action( );
			this.actionStopComms = new Crad.Windows.Forms.Actions.Action( );
			this.actionCommsOptions = new Crad.Windows.Forms.Actions.Action( );
			this.actionCapture = new Crad.Windows.Forms.Actions.Action( );
			this.actionOpen = new Crad.Windows.Forms.Actions.Action( );
			this.actionSaveAs = new Crad.Windows.Forms.Actions.Action( );
			this.actionOpenLayout = new Crad.Windows.Forms.Actions.Action( );
			this.actionSaveLayout = new Crad.Windows.Forms.Actions.Action( );
			this.actionSelectApp = new Crad.Windows.Forms.Actions.Action( );
			this.actionRestart = new Crad.Windows.Forms.Actions.Action( );
			this.actionAbout = new Crad.Windows.Forms.Actions.Action( );
			this.actionExit = new Crad.Windows.Forms.Actions.Action( );
			this.menuStrip1 = new System.Windows.Forms.MenuStrip( );
			this.menuFile = new System.Windows.Forms.ToolStripMenuItem( );
			this.menuOpen = new System.Windows.Forms.ToolStripMenuItem( );
			this.menuSaveAs = new System.Windows.Forms.ToolStripMenuItem( );
			this.menuOpenLayout = new System.Windows.Forms.ToolStripMenuItem( );
			this.menuSaveLayout = new System.Windows.Forms.ToolStripMenuItem( );
			this.menuExit = new System.Windows.Forms.ToolStripMenuItem( );
			this.menuComms = new System.Windows.Forms.ToolStripMenuItem( );
			this.menuStartComms = new System.Windows.Forms.ToolStripMenuItem( );
			this.menuStopComms = new System.Windows.Forms.ToolStripMenuItem( );
			this.menuCommsOptions = new System.Windows.Forms.ToolStripMenuItem( );
			this.menuCapture = new System.Windows.Forms.ToolStripMenuItem( );
			this.menuSettings = new System.Windows.Forms.ToolStripMenuItem( );
			this.menuSelectApp = new System.Windows.Forms.ToolStripMenuItem( );
			this.menuRestart = new System.Windows.Forms.ToolStripMenuItem( );
			this.menuHelp = new System.Windows.Forms.ToolStripMenuItem( );
			this.menuAbout = new System.Windows.Forms.ToolStripMenuItem( );
			this.vdasLogicComponent1 = new ELNODOR.Data.VDASLogicComponent( );
			this.tqCommsFreeSerial1 = new ELNODOR.Communications.TQCommsFreeSerial( );
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).BeginInit( );
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).BeginInit( );
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel3)).BeginInit( );
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel4)).BeginInit( );
			((System.ComponentModel.ISupportInitialize)(this.basePanel)).BeginInit( );
			((System.ComponentModel.ISupportInitialize)(this.actionList1)).BeginInit( );
			this.menuStrip1.SuspendLayout( );
			this.SuspendLayout( );
			// 
			// statusBar1
			// 
			this.statusBar1.Panels.AddRange( new System.Windows.Forms.StatusBarPanel[] { this.statusBarPanel1, this.statusBarPanel2, this.statusBarPanel3, this.statusBarPanel4 } );
			this.statusBar1.ShowPanels = true;
			this.statusBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Size = new System.Drawing.Size( 1008, 22 );
			this.statusBarPanel1.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.statusBarPanel2.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
			this.statusBarPanel2.Text = "Device not connected";
			this.statusBarPanel3.Width = 40;
			this.statusBarPanel4.Width = 40;
			// 
			// basePanel
			// 
			this.basePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.basePanel.Name = "basePanel";
			this.basePanel.Size = new System.Drawing.Size( 1008, 684 );
			// 
			// actionList1
			// 
			this.actionList1.Actions.Add( this.actionStartComms );
			this.actionList1.Actions.Add( this.actionStopComms );
			this.actionList1.Actions.Add( this.actionCommsOptions );
			this.actionList1.Actions.Add( this.actionCapture );
			this.actionList1.Actions.Add( this.actionOpen );
			this.actionList1.Actions.Add( this.actionSaveAs );
			this.actionList1.Actions.Add( this.actionOpenLayout );
			this.actionList1.Actions.Add( this.actionSaveLayout );
			this.actionList1.Actions.Add( this.actionSelectApp );
			this.actionList1.Actions.Add( this.actionRestart );
			this.actionList1.Actions.Add( this.actionAbout );
			this.actionList1.Actions.Add( this.actionExit );
			this.actionList1.ContainerControl = this;
			this.actionStartComms.Text = "&Start Communication";
			this.actionStartComms.Execute += new System.EventHandler( this.actionStartComms_Execute );
			this.actionStopComms.Text = "S&top Communication";
			this.actionStopComms.Execute += new System.EventHandler( this.actionStopComms_Execute );
			this.actionCommsOptions.Text = "Communication &Options...";
			this.actionCommsOptions.Execute += new System.EventHandler( this.actionCommsOptions_Execute );
			this.actionCapture.Text = "Timed &Data Capture...";
			this.actionCapture.Execute += new System.EventHandler( this.actionCapture_Execute );
			this.actionOpen.Text = "&Open...";
			this.actionOpen.Execute += new System.EventHandler( this.actionOpen_Execute );
			this.actionSaveAs.Text = "Save &As...";
			this.actionSaveAs.Execute += new System.EventHandler( this.actionSaveAs_Execute );
			this.actionOpenLayout.Text = "Open &Layout...";
			this.actionOpenLayout.Execute += new System.EventHandler( this.actionOpenLayout_Execute );
			this.actionSaveLayout.Text = "Sa&ve Layout...";
			this.actionSaveLayout.Execute += new System.EventHandler( this.actionSaveLayout_Execute );
			this.actionSelectApp.Text = "Select &Application...";
			this.actionSelectApp.Execute += new System.EventHandler( this.actionSelectApp_Execute );
			this.actionRestart.Text = "&Restart";
			this.actionRestart.Execute += new System.EventHandler( this.actionRestart_Execute );
			this.actionAbout.Text = "&About...";
			this.actionAbout.Execute += new System.EventHandler( this.actionAbout_Execute );
			this.actionExit.Text = "E&xit";
			this.actionExit.Execute += new System.EventHandler( this.actionExit_Execute );
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange( new System.Windows.Forms.ToolStripItem[] { this.menuFile, this.menuComms, this.menuSettings, this.menuHelp } );
			this.menuStrip1.Name = "menuStrip1";
			this.menuFile.DropDownItems.AddRange( new System.Windows.Forms.ToolStripItem[] { this.menuOpen, this.menuSaveAs, new System.Windows.Forms.ToolStripSeparator( ), this.menuOpenLayout, this.menuSaveLayout, new System.Windows.Forms.ToolStripSeparator( ), this.menuExit } );
			this.menuFile.Text = "&File";
			this.actionList1.SetAction( this.menuOpen, this.actionOpen );
			this.actionList1.SetAction( this.menuSaveAs, this.actionSaveAs );
			this.actionList1.SetAction( this.menuOpenLayout, this.actionOpenLayout );
			this.actionList1.SetAction( this.menuSaveLayout, this.actionSaveLayout );
			this.actionList1.SetAction( this.menuExit, this.actionExit );
			this.menuComms.DropDownItems.AddRange( new System.Windows.Forms.ToolStripItem[] { this.menuStartComms, this.menuStopComms, this.menuCommsOptions, this.menuCapture } );
			this.menuComms.Text = "&Communication";
			this.actionList1.SetAction( this.menuStartComms, this.actionStartComms );
			this.actionList1.SetAction( this.menuStopComms, this.actionStopComms );
			this.actionList1.SetAction( this.menuCommsOptions, this.actionCommsOptions );
			this.actionList1.SetAction( this.menuCapture, this.actionCapture );
			this.menuSettings.DropDownItems.AddRange( new System.Windows.Forms.ToolStripItem[] { this.menuSelectApp, this.menuRestart } );
			this.menuSettings.Text = "&Settings";
			this.actionList1.SetAction( this.menuSelectApp, this.actionSelectApp );
			this.actionList1.SetAction( this.menuRestart, this.actionRestart );
			this.menuHelp.DropDownItems.Add( this.menuAbout );
			this.menuHelp.Text = "&Help";
			this.actionList1.SetAction( this.menuAbout, this.actionAbout );
			// 
			// default logic and comms
			// 
			this.tqCommsFreeSerial1.SyncObject = this;
			this.vdasLogicComponent1.CommsComponent = this.tqCommsFreeSerial1;
			this.vdasLogicComponent1.DataSource = this.tqDataSource1;
			this.vdasLogicComponent1.AssignParentForm( this );
			this.LogicComponent = this.vdasLogicComponent1;
			// 
			// VDASBaseForm
			// 
			this.ClientSize = new System.Drawing.Size( 1008, 730 );
			this.Controls.Add( this.basePanel );
			this.Controls.Add( this.statusBar1 );
			this.Controls.Add( this.menuStrip1 );
			this.Font = new System.Drawing.Font( "Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)) );
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "VDASBaseForm";
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).EndInit( );
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).EndInit( );
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel3)).EndInit( );
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel4)).EndInit( );
			((System.ComponentModel.ISupportInitialize)(this.basePanel)).EndInit( );
			((System.ComponentModel.ISupportInitialize)(this.actionList1)).EndInit( );
			this.menuStrip1.ResumeLayout( false );
			this.menuStrip1.PerformLayout( );
			this.ResumeLayout( false );
			this.PerformLayout( );
		}
		#endregion

		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null)
			{
				components.Dispose( );
			}
			base.Dispose( disposing );
		}

		public void BeginInit( )
		{
		}

		/// <summary>
		/// Called by the module's InitializeComponent and again by AppEnumerator; the set-up runs once.
		/// </summary>
		public void EndInit( )
		{
			if (initialised)
			{
				return;
			}
			// Set before the USB set-up, so if that throws, the second EndInit does not try again.
			initialised = true;
			InitUSBComms( );
		}

		/// <summary>
		/// Hands the USB link to the logic component; a serial-only module overrides it empty.
		/// </summary>
		protected virtual void InitUSBComms( )
		{
			// Each call creates a fresh TQUSB and drops the link previously assigned.
			LogicComponent.USBComms = new TQUSB( );
		}

		/// <summary>
		/// Starts the logic's protocol, over USB when a hub is attached there, else on the serial port; starting
		/// again restarts it.
		/// </summary>
		public void StartComms( )
		{
			// A null USBComms goes to the serial path rather than being dereferenced.
			if (LogicComponent.USBComms != null && LogicComponent.USBComms.IsDeviceAttached)
			{
				LogicComponent.StartCollectingUSBData( );
			}
			else
			{
				LogicComponent.StartComms( );
			}
		}

		public void StopComms( )
		{
			// Both protocols are stopped whichever one StartComms chose, so callers need not know
			// which is running; then the serial port is closed.
			LogicComponent.StopComms( );
			LogicComponent.StopCollectingUSBData( );
			LogicComponent.CommsComponent.ClosePort( );
			// DeviceFound sets the connected text; this resets it whenever communication is
			// stopped here.
			statusBarPanel2.Text = "Device not connected";
		}

		public void ClearChangedFlag( )
		{
			tqDataSource1.FieldPropertyChanged = false;
		}

		/// <summary>
		/// Opens a recorded data file (SaveFile): its series replace the recorded ones, its rows go into the
		/// storage tables of the same names, and tables or fields this window lacks are added.
		/// </summary>
		public void LoadFile( string filename )
		{
			RecordedData file;
			using( StreamReader reader = new StreamReader( filename ) )
			{
				// A file that is not RecordedData XML makes the serializer throw before storage is
				// touched.
				file = (RecordedData)new XmlSerializer( typeof( RecordedData ) ).Deserialize( reader );
			}
			DataSet storage = tqDataSource1.StorageDataSet;
			// Storage columns are brought in line and the current series cleared before the file's
			// tables are merged.
			tqDataSource1.SyncStorageColumns( );
			tqDataSource1.DataSeriesCollection.Clear( false );
			foreach( DataTable t in file.Data.Tables )
			{
				// A storage table of the same name is reused; otherwise a TQDataTable is created
				// so the file's rows have a typed table to go into.
				DataTable table = storage.Tables[t.TableName];
				if (table == null)
				{
					table = new TQDataTable( ) { TableName = t.TableName };
					table.Rows.Clear( );
					storage.Tables.Add( table );
				}
				// Only columns the storage table lacks are added, as TQFields of the file's data
				// type; existing fields keep their own settings.
				foreach( DataColumn c in t.Columns.Cast<DataColumn>( ).Where( c => !table.Columns.Contains( c.ColumnName ) ) )
				{
					table.Columns.Add( new TQField( c.DataType ) { ColumnName = c.ColumnName, Caption = c.Caption } );
				}
			}
			// The rows go in before the series' views exist, so their decimal places history stays as saved.
			storage.Merge( file.Data, false, MissingSchemaAction.Ignore );
			// The series are bound to storage before the saved active index is restored, since
			// that index points into the new list.
			tqDataSource1.DataSeriesCollection.SeriesCollection = file.Series.SeriesCollection;
			tqDataSource1.DataSeriesCollection.AssignDataSet( storage );
			tqDataSource1.DataSeriesCollection.ActiveSeriesIndex = file.Series.ActiveSeriesIndex;
			// Assigning ActiveSeries to itself runs its setter again for the newly loaded series.
			tqDataSource1.ActiveSeries = tqDataSource1.ActiveSeries;
		}

		/// <summary>
		/// Writes the recorded series (with their decimal places history) and the recorded rows.
		/// </summary>
		public void SaveFile( string filename )
		{
			using( StreamWriter writer = new StreamWriter( filename ) )
			{
				// One RecordedData holds both, the same shape LoadFile reads back.
				new XmlSerializer( typeof( RecordedData ) ).Serialize( writer, new RecordedData { Series = tqDataSource1.DataSeriesCollection, Data = tqDataSource1.StorageDataSet } );
			}
		}

		/// <summary>
		/// Writes the window's layout: its size and position and those of its panels, their group boxes and data
		/// controls, for this module type and its LayoutVersion (0 when the form has none).
		/// </summary>
		public void SaveLayout( string filename )
		{
			// Found by name, so a module opts in with a public LayoutVersion property, which must
			// be an int for the cast below.
			PropertyInfo version = GetType( ).GetProperty( "LayoutVersion" );
			BaseFormMemento layout = new BaseFormMemento( );
			layout.TypeName = GetType( ).Name;
			layout.DLLName = Path.GetFileName( GetType( ).Assembly.Location );
			layout.LayoutVersion = version == null ? 0 : (int)version.GetValue( this, null );
			layout.Size = Size;
			layout.Location = Location;
			layout.Panels = new PanelMementoList( );
			// Only the form's direct children are visited, and of those only TQPanel and
			// TQPanelGroup, each of which must implement IMementoSerializable for the cast.
			foreach( Control c in Controls )
			{
				if (c is TQPanel || c is TQPanelGroup)
				{
					layout.Panels.List.Add( ((IMementoSerializable)c).CreateMemento( ) );
				}
			}
			using( StreamWriter writer = new StreamWriter( filename ) )
			{
				new XmlSerializer( typeof( BaseFormMemento ) ).Serialize( writer, layout );
			}
		}

		/// <summary>
		/// Applies a layout file (SaveLayout); the memento refuses, with its message, one of another module or
		/// version. Calculations whose referenced table came later in the layout are then hooked up.
		/// </summary>
		public void LoadLayout( string filename )
		{
			BaseFormMemento layout;
			using( StreamReader reader = new StreamReader( filename ) )
			{
				layout = (BaseFormMemento)new XmlSerializer( typeof( BaseFormMemento ) ).Deserialize( reader );
			}
			// Null means the memento refused the layout, so nothing more is done.
			if (layout.ConstructReferencedOb( this ) == null)
			{
				return;
			}
			foreach( DataTable t in tqDataSource1.TQDataSet.Tables )
			{
				// Only TQField columns whose calculation still has unhooked references are
				// processed, across TQDataSet's tables.
				foreach( TQField f in t.Columns.OfType<TQField>( ).Where( f => f.Calculation != null && f.Calculation.UnHookedReferencesCount > 0 ) )
				{
					f.Calculation.ProcessUnhookedReferences( );
				}
			}
		}

		/// <summary>
		/// The contents of a recorded data file.
		/// </summary>
		public class RecordedData
		{
			/// <summary>
			/// Public fields so that XmlSerializer reads and writes them; a DataSet carries its own
			/// schema in the XML.
			/// </summary>
			public SeriesList Series;
			public DataSet Data;
		}

		/// <summary>
		/// Asks for a file name with the dialog; null when cancelled.
		/// </summary>
		private string AskFileName( FileDialog dialog, string filter )
		{
			// The using disposes the dialog the caller created inline, once its file name has been
			// read.
			using( dialog )
			{
				dialog.Filter = filter;
				return dialog.ShowDialog( this ) == DialogResult.OK ? dialog.FileName : null;
			}
		}

		/// <summary>
		/// The port is released so that a restarted or newly selected module can open it; this runs before
		/// Closed, whose handler ends the program, because closing the port pumps messages.
		/// </summary>
		protected override void OnFormClosing( FormClosingEventArgs e )
		{
			base.OnFormClosing( e );
			// e.Cancel is checked after the base call, so a FormClosing handler that cancelled the
			// close keeps the port open.
			if (!e.Cancel && tqCommsFreeSerial1.IsConnected( ))
			{
				StopComms( );
			}
		}

		private void LogicComponent_DeviceFound( object sender, EventArgs e )
		{
			statusBarPanel2.Text = "Device connected";
		}

		private void actionStartComms_Execute( object sender, EventArgs e )
		{
			try
			{
				StartComms( );
			}
			catch( Exception ex )
			{
				// A failed start is reported in a warning box instead of propagating to the action
				// list.
				MessageBox.Show( this, "Communication could not be started on " + CommsComponent.ComPort + ". " + ex.Message, "Communication Error", MessageBoxButtons.OK, MessageBoxIcon.Warning );
			}
		}

		private void actionStopComms_Execute( object sender, EventArgs e )
		{
			StopComms( );
		}

		/// <summary>
		/// The port under test is opened by the dialog, so communication stops first.
		/// </summary>
		private void actionCommsOptions_Execute( object sender, EventArgs e )
		{
			if (CommsComponent.IsConnected( ))
			{
				StopComms( );
			}
			using( CommsOptionsDialog dialog = new CommsOptionsDialog( LogicComponent ) )
			{
				dialog.ShowDialog( this );
			}
		}

		/// <summary>
		/// The timed capture dialog, modeless; its Start restarts communication through this window.
		/// </summary>
		private void actionCapture_Execute( object sender, EventArgs e )
		{
			CaptureTimerForm capture = new CaptureTimerForm( helpProvider.HelpNamespace ?? "" );
			capture.Owner = this;
			capture.CommsComponent = CommsComponent;
			capture.DataSource = tqDataSource1;
			capture.USBComms = LogicComponent.USBComms;
			capture.SetUpDownParameters( 2, 0.5m, 1000, 0.5m, 1 );
			capture.Show( );
		}

		private void actionOpen_Execute( object sender, EventArgs e )
		{
			string file = AskFileName( new OpenFileDialog( ), DataFilter );
			if (file != null)
			{
				ClearChangedFlag( );
				LoadFile( file );
			}
		}

		private void actionSaveAs_Execute( object sender, EventArgs e )
		{
			string file = AskFileName( new SaveFileDialog( ), DataFilter );
			if (file != null)
			{
				SaveFile( file );
			}
		}

		private void actionOpenLayout_Execute( object sender, EventArgs e )
		{
			string file = AskFileName( new OpenFileDialog( ), LayoutFilter );
			if (file != null)
			{
				LoadLayout( file );
			}
		}

		private void actionSaveLayout_Execute( object sender, EventArgs e )
		{
			string file = AskFileName( new SaveFileDialog( ), LayoutFilter );
			if (file != null)
			{
				SaveLayout( file );
			}
		}

		private void actionSelectApp_Execute( object sender, EventArgs e )
		{
			appSelectInstance.DisplayAppSelectForm( );
		}

		/// <summary>
		/// The Settings menu's reboot: closes this form and opens the stored module afresh.
		/// </summary>
		private void actionRestart_Execute( object sender, EventArgs e )
		{
			appSelectInstance.CreateNewInstance( );
		}

		private void actionAbout_Execute( object sender, EventArgs e )
		{
			using( AboutBox about = new AboutBox( ) )
			{
				// GetType gives the running module's derived type, not VDASBaseForm.
				about.RunningModuleType = GetType( );
				about.ShowDialog( this );
			}
		}

		private void actionExit_Execute( object sender, EventArgs e )
		{
			// Close runs OnFormClosing, which stops a connected port before the form goes.
			Close( );
		}
	}
}
