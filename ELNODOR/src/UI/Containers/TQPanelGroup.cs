using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Data;
using ELNODOR.Data;
using VbPowerPack;
using VbPowerPack.Design;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using ELNODOR.VDAS.Serialization;
using ELNODOR.VDAS.VdasPlus;

namespace ELNODOR.UI.Containers
{
    /// <summary>
    /// Property converter that, outside design time, shows only properties marked with
    /// PropertyDisplayAttribute whose Display flag is set; at design time every property is shown.
    /// </summary>
    public class TQGBConverter : ExpandableObjectConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Any failure, including a value that is not a TQGroupBox (gb is then null), falls
            // back to the full property list.
            try
            {
                TQGroupBox gb = value as TQGroupBox;
                if (!gb.DesignTime)
                {
                    PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, attributes);
                    ArrayList properties = new ArrayList();
                    PropertyDescriptorCollection _PropertyCollection;
                    // A property with no PropertyDisplayAttribute is hidden, not shown by default.
                    foreach (PropertyDescriptor possProp in pdc)
                    {
                        Attribute myAttribute = possProp.Attributes[typeof(ELNODOR.Data.PropertyDisplayAttribute)];
                        if (myAttribute != null)
                        {
                            ELNODOR.Data.PropertyDisplayAttribute myPropertyAttribute =
                                (ELNODOR.Data.PropertyDisplayAttribute)myAttribute;
                            if (myPropertyAttribute.Display)
                            {
                                properties.Add(possProp);
                            }
                        }
                    }
                    PropertyDescriptor[] props =
                        new PropertyDescriptor[properties.Count];
                    properties.CopyTo(props);

                    _PropertyCollection =
                        new PropertyDescriptorCollection(props);
                    return _PropertyCollection;
                }
                else
                {
                    return base.GetProperties(context, value, attributes);
                }
            }
            catch
            {
                return base.GetProperties(context, value, attributes);
            }
        }
    }
    /// <summary>
    /// Column of group boxes that passes its data source down to each data group and saves its
    /// layout as a PanelMemento.
    /// </summary>
    [Serializable]
    [Designer(typeof(TQPanelGroupDesigner))]
    public class TQPanelGroup : TaskPane, System.ComponentModel.ISupportInitialize, IMementoSerializable, IDataSourceLink, INotifyParentOfNewCtrl
    {
        #region "User Controlled Chart Properties"
        [Category("TQData")]
        [Browsable(true)]
        public TQDataSource DataSource
        {
            get
            { return tqDataSource; }
            // The value is pushed to existing children here; children added later get it in
            // OnControlAdded instead.
            set
            {
                tqDataSource = value;
                foreach (Control c in this.Controls)
                {
                    ITQDataGroup dataGroup = c as ITQDataGroup;
                    if (dataGroup != null)
                    {
                        dataGroup.TQDataSource = value;
                    }
                }
            }
        }
        #endregion
        #region "Other Members"
        private TQDataSource tqDataSource;

        protected override void OnClick(EventArgs e)
        {
            this.Focus();
            base.OnClick(e);
        }
        private const int SB_HORZ = 0x0;
        [DllImport("user32.dll")]
        private static extern bool ShowScrollBar(IntPtr hWnd, int wBar, bool bShow);
        /// <summary>
        /// Layout runs before the base handler so the size change is seen with children already
        /// placed.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            this.PerformLayout();
            base.OnSizeChanged(e);
            // The horizontal scroll bar is hidden through user32 on every resize, only outside the
            // designer and Visual Studio.
#if !__MonoCS__
            if (this.DesignMode == false && IDEHelper.RunningInVS == false)
            {
                ShowScrollBar(this.Handle, SB_HORZ, false);
            }
#endif
        }
        private bool reduceSize = false;

        /// <summary>
        /// Applies to existing group boxes now and, through the stored flag, to group boxes added
        /// later; padding is 5 when reduced and 12 otherwise.
        /// </summary>
        public void ReduceSize(bool reduce)
        {
            reduceSize = reduce;
            foreach (Control c in this.Controls)
            {
                if (c is TQGroupBox)
                {
                    ((TQGroupBox)c).ReduceSize(reduce);
                }
            }
            if (reduce)
            {
                Padding = 5;
            }
            else
            {
                Padding = 12;
            }
        }

        #region INotifyParentOfNewCtrl Members

        /// <summary>
        /// Passes the notice up one level only when the parent implements the interface, so the
        /// chain stops at the first parent that does not.
        /// </summary>
        public void NewControlAdded(Control ctrl)
        {
            if (this.Parent is INotifyParentOfNewCtrl)
            {
                ((INotifyParentOfNewCtrl)this.Parent).NewControlAdded(ctrl);
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            NewControlAdded(e.Control);
            // A null data source is not pushed, so a child keeps its own until the panel has one.
            if (e.Control is ITQDataGroup && this.tqDataSource != null)
            {
                ((ITQDataGroup)e.Control).TQDataSource = tqDataSource;
            }
            if (reduceSize == true)
            {
                if (e.Control is TQGroupBox)
                {
                    ((TQGroupBox)e.Control).ReduceSize(true);
                }
            }
            // The frame's caption bar shares the frame's context menu so a right click on the
            // caption opens the same menu.
            if (e.Control is TaskFrame)
            {
                ((TaskFrame)e.Control).CaptionBarCtrl.ContextMenu = e.Control.ContextMenu;
            }
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            // The control is unregistered from its table before base removal; a data group whose
            // TQDataTable is null throws here.
            if (e.Control is ITQDataGroup)
            {
                ((ITQDataGroup)e.Control).TQDataTable.RemoveDataControl(e.Control);
            }
            base.OnControlRemoved(e);
        }

        #endregion

        #endregion

        #region declarations
        private System.ComponentModel.IContainer components;
        private ContextMenu contextMenu1;
        #endregion

        #region Serializer
        /// <summary>
        /// The menu is created before InitializeComponent and assigned after the Popup handler is
        /// attached, so the first popup already builds its items.
        /// </summary>
        public TQPanelGroup()
        {
            contextMenu1 = new ContextMenu();
            this.HScroll = false;
            InitializeComponent();
            contextMenu1.Popup += new EventHandler(contextMenu1_Popup);
            this.ContextMenu = contextMenu1;
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                contextMenu1.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            DoubleClick += new EventHandler(TQPanelGroup_DoubleClick);

            this.MouseClick += new MouseEventHandler(TQPanelGroup_MouseClick);
        }

        /// <summary>
        /// After a repaint of the whole top-level window, only the nearest INotifiable ancestor is
        /// told of the focus change.
        /// </summary>
        private void TQPanelGroup_MouseClick(object sender, MouseEventArgs e)
        {
            this.TopLevelControl.Invalidate(true);
            Control last = this;
            while (last.Parent != null)
            {
                last = last.Parent;
                INotifiable scr = last as INotifiable;
                if (scr != null)
                {
                    scr.ChildFocusChange(this, false);
                    break;
                }
            }
        }

        /// <summary>
        /// Items are rebuilt on every popup so the diagnostic entry follows the form's current
        /// mode; they appear only when the menu was opened on a panel itself, not on a child.
        /// </summary>
        private void contextMenu1_Popup(object sender, EventArgs e)
        {
            contextMenu1.MenuItems.Clear();
            MenuItem mi = new MenuItem("Add &Group");
            mi.Click += new EventHandler(MenuAddGroupClick);
            if (contextMenu1.SourceControl is TQPanelGroup)
                contextMenu1.MenuItems.Add(mi);
            //Check Diagnosticmode and Populate the menu   
            Control topFrm = this.Parent;
            while (!(topFrm is IDiagnosticForm)) topFrm = topFrm.Parent;
            IDiagnosticForm form = topFrm as IDiagnosticForm;
            if (form.DiagnosticMode)
            {
                MenuItem mi2 = new MenuItem("Add Test Box - Temperature and Flow");
                mi2.Click += new EventHandler(mi2_Click_AddTestFields);
                if (contextMenu1.SourceControl is TQPanelGroup)
                    contextMenu1.MenuItems.Add(mi2);
            }
        }

        /// <summary>
        /// Adds two fixed groups, instances 2 and 3 of device 41, each with four temperatures and
        /// one flow field at byte offset 8.
        /// </summary>
        void mi2_Click_AddTestFields(object sender, EventArgs e)
        {
            TQGroupBox gb1 = new TQGroupBox();
            gb1.Caption = "Hot (Instance 2)";
            gb1.DeviceID = 41;
            gb1.DeviceInstance = 2;
            gb1.PreserveIDs = true;
            for (int i = 1; i < 5; i++)
            {
                TQDataControl dc = CreateTemperatureControl(i);
                gb1.Controls.Add(dc);
                // Binding happens after the control is added to its group box.
                dc.BindDataControl();
            }
            TQDataControl dcFlow = new TQDataControl();
            dcFlow.Field.Caption = "Flow";
            dcFlow.Field.DataBitCount = 16;
            dcFlow.Field.DataByteOffset = 8;
            dcFlow.Field.DataMultiplier = .01;
            dcFlow.Field.OverUnderRangeCheck = true;
            dcFlow.Field.Units = "(L.min<sup>-1</sup>)";
            gb1.Controls.Add(dcFlow);
            dcFlow.BindDataControl();
            this.Controls.Add(gb1);

            TQGroupBox gb2 = new TQGroupBox();
            gb2.Caption = "Cold (Instance 3)";
            gb2.DeviceID = 41;
            gb2.DeviceInstance = 3;
            gb2.PreserveIDs = true;
            for (int i = 1; i < 5; i++)
            {
                TQDataControl dc = CreateTemperatureControl(i);
                gb2.Controls.Add(dc);
                dc.BindDataControl();
            }
            TQDataControl dcFlow1 = new TQDataControl();
            dcFlow1.Field.Caption = "Flow";
            dcFlow1.Field.DataBitCount = 16;
            dcFlow1.Field.DataByteOffset = 8;
            dcFlow1.Field.DataMultiplier = .01;
            dcFlow1.Field.OverUnderRangeCheck = true;
            dcFlow1.Field.Units = "(L.min<sup>-1</sup>)";
            gb2.Controls.Add(dcFlow1);
            dcFlow1.BindDataControl();
            this.Controls.Add(gb2);
        }

        /// <summary>
        /// Each reading is 16 bits at 2 bytes per index, so i = 1..4 gives offsets 0, 2, 4 and 6,
        /// scaled by 0.1 to °C.
        /// </summary>
        private TQDataControl CreateTemperatureControl(int i)
        {
            TQDataControl dc = new TQDataControl();
            dc.Field.Caption = "Temperature " + i;
            dc.Field.DataByteOffset = (i - 1) * 2;
            dc.Field.Minimum = 0;
            dc.Field.Units = "(°C)";
            dc.Field.DecimalPlaces = 1;
            dc.Field.DataBitCount = 16;
            dc.Field.DataMultiplier = .1;
            return dc;
        }

        /// <summary>
        /// The table name uses the current tick count so repeated additions get distinct names.
        /// </summary>
        private void MenuAddGroupClick(object sender, EventArgs e)
        {
            TQGroupBox gb = new TQGroupBox();
            gb.Width = 20;
            gb.TQDataTable.TableName = "UserTable" + DateTime.Now.Ticks.ToString(System.Globalization.CultureInfo.InvariantCulture);
            gb.Caption = "User Defined";
            this.Controls.Add(gb);
            // The flag is set after the box joins the panel; a panel without a data source has no
            // settings to mark as changed.
            gb.AddedByUserAtRuntime = true;
            if (this.tqDataSource != null)
                this.tqDataSource.FieldPropertyChanged = true;
            // EndInit runs before the first user field is added to the box.
            gb.EndInit();
            gb.ManuAddUserField();
        }

        /// <summary>
        /// Only TQGroupBox children are saved, in control order; other controls are not in the
        /// memento.
        /// </summary>
        public Memento CreateMemento()
        {
            PanelMemento memento = new PanelMemento();
            memento.Size = this.Size;
            memento.PanelName = this.Name;
            memento.GroupBoxes = new GBMementoList();
            foreach (Control c in this.Controls)
            {
                TQGroupBox groupBox = c as TQGroupBox;
                if (groupBox != null)
                {
                    memento.GroupBoxes.List.Add(groupBox.CreateMemento());
                }
            }
            return memento;
        }

        public Type GetMementoType()
        {
            return typeof(PanelMemento);
        }
        #endregion
        #region Events
        /// <summary>
        /// A double click opens the same context menu at the cursor, converted to client
        /// coordinates.
        /// </summary>
        private void TQPanelGroup_DoubleClick(Object sender, EventArgs e)
        {
            Point cursor = Cursor.Position;
            cursor = PointToClient(cursor);
            contextMenu1.Show(this, cursor);
        }
        #endregion

        #region "Inherited, Hidden & Overrides"

        [Browsable(false)]
        [DefaultValue(typeof(System.Drawing.Color), "Transparent")]
        public new System.Drawing.Color BackColor
        {
            get { return base.BackColor; }
        }
        [Browsable(false)]
        [DefaultValue(true)]
        public new bool AutoScroll
        {
            get { return base.AutoScroll; }
            set { base.AutoScroll = value; }
        }
        [Browsable(true)]
        [DefaultValue(typeof(DockStyle), "Left")]
        public new System.Windows.Forms.DockStyle Dock
        {
            get { return base.Dock; }
            set { base.Dock = value; }
        }
        [Browsable(false)]
        [DefaultValue(typeof(TaskFrameCornerStyle), "SystemDefault")]
        public new TaskFrameCornerStyle CornerStyle
        {
            get { return base.CornerStyle; }
            set { base.CornerStyle = value; }
        }

        #endregion

        #region IDataSourceLink Members

        public void AssignDataSource(TQDataSource ds)
        {
            this.DataSource = ds;

            // propagate to the child controls that need it
            foreach (Control c in this.Controls)
            {
                IDataSourceLink dsl = c as IDataSourceLink;
                if (dsl != null)
                {
                    dsl.AssignDataSource(ds);
                }
            }
        }

        public TQDataSource GetDataSource()
        {
            return this.tqDataSource;
        }

        #endregion

        #region ISupportInitialize Members

        /// <summary>
        /// Explicit interface members forward to TaskPane's BeginInit and EndInit.
        /// </summary>
        void System.ComponentModel.ISupportInitialize.BeginInit()
        {
            base.BeginInit();
        }

        void System.ComponentModel.ISupportInitialize.EndInit()
        {
            base.EndInit();
        }

        #endregion
    }

    #region TQGroupDesigner
    /// <summary>
    /// Designer verb that adds a TQGroupBox inside one designer transaction so the addition undoes
    /// as one step.
    /// </summary>
    public class TQPanelGroupDesigner : TaskPaneDesigner
    {
        protected override void OnAdd(object sender, EventArgs e)
        {
            DesignerTransaction transaction = null;
            PropertyDescriptorCollection propDescCollection;
            PropertyDescriptor descriptor;
            MemberDescriptor md;
            TQPanelGroup pg;
            TQGroupBox gb;
            IDesignerHost host;
            host = GetService(typeof(IDesignerHost)) as IDesignerHost;

            pg = (TQPanelGroup)Component;
            PropertyDescriptorCollection propDescCollection1 = TypeDescriptor.GetProperties(pg);
            md = propDescCollection1.Find("Controls", false);
          
            if (host != null)
            {
                try
                {
                    try
                    {
                        transaction = host.CreateTransaction("TaskFrame.Add");
                        this.RaiseComponentChanging(md);
                    }
                    catch (Exception ex)
                    {
                        // A CheckoutException means the change was refused, so nothing is added;
                        // any other exception is rethrown.
                        if (ex is CheckoutException == true)
                        {
                            return;
                        }
                        throw ex;
                    }
                    gb = (TQGroupBox)host.CreateComponent(typeof(TQGroupBox));
                    propDescCollection = TypeDescriptor.GetProperties(gb);
                    descriptor = propDescCollection.Find("Name", false);
                    if (descriptor != null)
                    {
                        if (descriptor.PropertyType.Equals(typeof(string)))
                        {
                            gb.Text = (string)descriptor.GetValue(gb);
                        }
                    }
                    pg.Controls.Add(gb);
                    this.RaiseComponentChanged(md, null, null);
                }
                finally
                {
                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }

        }
    }
    #endregion
    #region PanelMemento

    /// <summary>
    /// This class is used to serialize the state of a single panel.
    /// </summary>
    [Serializable]
    public class PanelMemento : Memento
    {
        private Size size;
        public Size Size
        {
            get { return size; }
            set { size = value; }
        }
        private string panelName;
        public string PanelName
        {
            get { return panelName; }
            set { panelName = value; }
        }
        private GBMementoList list;
        public GBMementoList GroupBoxes
        {
            get { return list; }
            set { list = value; }
        }
        public PanelMemento()
            : base()
        {
        }
        /// <summary>
        /// Restores size and group boxes onto the panel of the form whose Name matches; returns
        /// null and changes nothing when none matches.
        /// </summary>
        public override object ConstructReferencedOb(object form)
        {
            if (form == null)
                throw new ArgumentNullException("form");
            // Find the panel with the correct name.
            TQPanelGroup panel = null;
            // Only direct children of the form are searched.
            foreach (Control c in ((Control)form).Controls)
            {
                TQPanelGroup pg = c as TQPanelGroup;
                if (pg != null && pg.Name == this.PanelName)
                {
                    panel = pg;
                    break;
                }
            }
            if (panel != null)
            {
                // Layout is suspended so the size and all group boxes are applied before one
                // relayout.
                panel.SuspendLayout();
                panel.Size = this.Size;
                // Now Process all the child group boxes.
                foreach (Memento m in this.GroupBoxes.List)
                {
                    m.ConstructReferencedOb(panel);
                }
                panel.ResumeLayout();
            }
            return panel;
        }

    }
    [XmlRoot("ELNODOR.Panel.Controls")]
    public class PanelMementoList
    {
        [XmlArray("Panels"), XmlArrayItem("TQPanelGroup", typeof(Memento))]
        public ArrayList List = new ArrayList();
        public PanelMementoList()
        { }

    }
    #endregion
}
