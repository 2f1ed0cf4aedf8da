using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Serialization;
using ELNODOR.Data;
using ELNODOR.VDAS.Serialization;
using VbPowerPack;

namespace ELNODOR.UI.Containers
{
    /// <summary>
    /// Collapsible captioned frame holding the data controls and grids of one device instance. Its
    /// TQDataTable takes their fields and tables, children are docked to the bottom in turn, the
    /// frame height follows them, and a gear on the caption bar turns whenever data changes.
    /// </summary>
    public class TQGroupBox : TaskFrame, ITQDataGroup, ISupportInitialize, IMementoSerializable
    {
        private TQDataTable tqDataTable = new TQDataTable();
        private TQDataSource tqDataSource;
        private bool reduceSize;
        private int gearAngle = -1;

        public TQGroupBox()
        {
            tqDataTable.ParentCtrl = this;
            CaptionBarCtrl.Paint += new PaintEventHandler(CaptionBar_Paint);
        }

        /// <summary>
        /// The caption is also the table's caption, so field lists name the group the same way.
        /// </summary>
        public override string Caption
        {
            get { return base.Caption; }
            set
            {
                base.Caption = value;
                tqDataTable.Caption = value;
            }
        }

        [DefaultValue(-1)]
        public int DeviceID
        {
            get { return tqDataTable.DeviceID; }
            set { tqDataTable.DeviceID = value; }
        }

        [DefaultValue(0)]
        public int DeviceInstance
        {
            get { return tqDataTable.DeviceInstance; }
            set { tqDataTable.DeviceInstance = value; }
        }

        /// <summary>
        /// Saved layouts restore DeviceID and DeviceInstance only on a box with this set.
        /// </summary>
        [DefaultValue(false)]
        public bool PreserveIDs { get; set; }

        [Browsable(false), DefaultValue(false)]
        public bool AddedByUserAtRuntime { get; set; }

        #region ITQDataGroup Members

        [Browsable(false)]
        public TQDataTable TQDataTable
        {
            get { return tqDataTable; }
        }

        /// <summary>
        /// Joins the table (with the tables of child groups) to the source's DataSet and hands the
        /// source down to the child groups.
        /// </summary>
        public TQDataSource TQDataSource
        {
            get { return tqDataSource; }
            set
            {
                tqDataSource = value;
                tqDataTable.TQDataSource = value;
                foreach (Control c in Controls)
                {
                    if (c is ITQDataGroup)
                        ((ITQDataGroup)c).TQDataSource = value;
                }
            }
        }

        [Browsable(false), DefaultValue(false)]
        public bool UserEditible { get; set; }

        [Browsable(false)]
        public bool DesignTime
        {
            get { return DesignMode; }
        }

        /// <summary>
        /// The data controls are bound to the table and repaint themselves.
        /// </summary>
        [Browsable(false)]
        public bool RequiresRepaintOnUpdate
        {
            get { return false; }
        }

        public void InvalidateByField(TQField field)
        {
            InvalidateDisplay();
        }

        public void InvalidateDisplay()
        {
            Invalidate(true);
        }

        #endregion

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control.Dock == DockStyle.None)
                e.Control.Dock = DockStyle.Bottom;
            tqDataTable.AddDataControl(e.Control);
            if (e.Control is ITQDataGroup && tqDataSource != null)
                ((ITQDataGroup)e.Control).TQDataSource = tqDataSource;
            TQDataControl dc = e.Control as TQDataControl;
            if (dc != null)
            {
                dc.GaugeVisibilityChanged += new EventHandler(DataControl_GaugeVisibilityChanged);
                if (reduceSize)
                    dc.ReduceSize(true);
            }
            if (Parent is INotifyParentOfNewCtrl)
                ((INotifyParentOfNewCtrl)Parent).NewControlAdded(e.Control);
            ResizeToAccomodateControls();
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            tqDataTable.RemoveDataControl(e.Control);
            if (e.Control is TQDataControl)
                ((TQDataControl)e.Control).GaugeVisibilityChanged -= new EventHandler(DataControl_GaugeVisibilityChanged);
            base.OnControlRemoved(e);
            ResizeToAccomodateControls();
        }

        /// <summary>
        /// The height follows the children, so font scaling leaves it alone.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified & ~BoundsSpecified.Height);
        }

        private void DataControl_GaugeVisibilityChanged(object sender, EventArgs e)
        {
            ResizeToAccomodateControls();
        }

        /// <summary>
        /// The expanded height becomes the sum of the children's heights (they are stacked by
        /// docking); a collapsed box keeps it for the next expansion.
        /// </summary>
        public void ResizeToAccomodateControls()
        {
            int h = 0;
            foreach (Control c in Controls)
                h += c.Height;
            ExpandedHeight = h;
        }

        public void ReduceSize(bool reduce)
        {
            reduceSize = reduce;
            foreach (Control c in Controls)
            {
                if (c is TQDataControl)
                    ((TQDataControl)c).ReduceSize(reduce);
            }
            ResizeToAccomodateControls();
        }

        /// <summary>
        /// Turns the caption bar's gear one step; called whenever a value in the box changes.
        /// </summary>
        public void AnimateGear()
        {
            gearAngle = (gearAngle + 15) % 360;
            CaptionBarCtrl.Invalidate(new Rectangle(CaptionBarCtrl.Width - 45, 0, 18, CaptionBarCtrl.Height));
        }

        /// <summary>
        /// Eight-toothed gear left of the expand button, shown once data has changed.
        /// </summary>
        private void CaptionBar_Paint(object sender, PaintEventArgs e)
        {
            if (gearAngle < 0)
                return;
            Control bar = (Control)sender;
            float cx = bar.Width - 36, cy = bar.Height / 2f;
            PointF[] pts = new PointF[32];
            for (int i = 0; i < pts.Length; i++)
            {
                double a = (gearAngle + i * 11.25) * Math.PI / 180;
                float r = (i / 2) % 2 == 0 ? 7f : 5f;
                pts[i] = new PointF(cx + r * (float)Math.Cos(a), cy + r * (float)Math.Sin(a));
            }
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (GraphicsPath path = new GraphicsPath(FillMode.Alternate))
            {
                path.AddPolygon(pts);
                path.AddEllipse(cx - 2, cy - 2, 4, 4);
                e.Graphics.FillPath(Brushes.DimGray, path);
            }
        }

        /// <summary>
        /// Adds a user-defined field at the bottom of the box, ready for user input; "Customise
        /// field" on its menu names it or gives it a calculation.
        /// </summary>
        public void ManuAddUserField()
        {
            TQDataControl dc = new TQDataControl();
            dc.AddedByUserAtRuntime = true;
            dc.Field.Caption = "User Field";
            dc.Width = Width;
            Controls.Add(dc);
            dc.UserControl = true;
            ResizeToAccomodateControls();
        }

        #region ISupportInitialize Members

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            ResizeToAccomodateControls();
        }

        #endregion

        #region IMementoSerializable Members

        public Memento CreateMemento()
        {
            GBMemento m = new GBMemento();
            m.GroupBoxName = Name;
            m.TableName = tqDataTable.TableName;
            m.Caption = Caption;
            m.DeviceID = DeviceID;
            m.DeviceInstance = DeviceInstance;
            m.PreserveIDs = PreserveIDs;
            m.AddedByUserAtRuntime = AddedByUserAtRuntime;
            m.Expanded = Expanded;
            foreach (Control c in Controls)
            {
                if (c is IMementoSerializable)
                    m.DataControls.List.Add(((IMementoSerializable)c).CreateMemento());
            }
            return m;
        }

        public Type GetMementoType()
        {
            return typeof(GBMemento);
        }

        #endregion
    }

    /// <summary>
    /// Saved state of a group box and its children. A box is found in its panel by name (by table
    /// name when unnamed); a box the user added is created again when missing.
    /// </summary>
    [Serializable]
    public class GBMemento : Memento
    {
        public string GroupBoxName { get; set; }
        public string TableName { get; set; }
        public string Caption { get; set; }
        [DefaultValue(-1)]
        public int DeviceID { get; set; } = -1;
        [DefaultValue(0)]
        public int DeviceInstance { get; set; }
        [DefaultValue(false)]
        public bool PreserveIDs { get; set; }
        [DefaultValue(false)]
        public bool AddedByUserAtRuntime { get; set; }
        [DefaultValue(true)]
        public bool Expanded { get; set; } = true;
        public DataControlMementoList DataControls { get; set; } = new DataControlMementoList();

        public override object ConstructReferencedOb(object panel)
        {
            Control parent = (Control)panel;
            TQGroupBox gb = null;
            foreach (Control c in parent.Controls)
            {
                TQGroupBox g = c as TQGroupBox;
                if (g != null && (string.IsNullOrEmpty(GroupBoxName) ? g.TQDataTable.TableName == TableName : g.Name == GroupBoxName))
                {
                    gb = g;
                    break;
                }
            }
            if (gb == null)
            {
                if (!AddedByUserAtRuntime)
                    return null;
                gb = new TQGroupBox();
                gb.Name = GroupBoxName;
                gb.TQDataTable.TableName = TableName;
                gb.AddedByUserAtRuntime = true;
                parent.Controls.Add(gb);
            }
            gb.SuspendLayout();
            gb.Caption = Caption;
            gb.PreserveIDs = PreserveIDs;
            if (PreserveIDs)
            {
                gb.DeviceID = DeviceID;
                gb.DeviceInstance = DeviceInstance;
            }
            foreach (Memento m in DataControls.List)
                m.ConstructReferencedOb(gb);
            gb.ResumeLayout();
            gb.IsExpanded = Expanded;
            gb.EndInit();
            return gb;
        }
    }

    public class GBMementoList
    {
        [XmlArray("GroupBoxes"), XmlArrayItem("TQGroupBox", typeof(Memento))]
        public ArrayList List = new ArrayList();
    }
}
