/*
 * Container panel that forms a tree with nested TQPanel and TQPanelGroup children. It pushes a
 * data source and a reduce-size flag down to them and reports new controls up to its parent. When
 * a control is added, base.OnControlAdded raises ControlAdded, so TQPanel_ControlAdded hands over
 * the data source before the parent is notified and the reduce flag is applied. CreateMemento
 * records the size, the name and the child mementos; TQPanelMemento.ConstructReferencedOb finds
 * the panel by name on a form and replays those child mementos into it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

namespace ELNODOR.UI
{    
    using System.Drawing;
    using System.Xml.Serialization;
    using ELNODOR.VDAS.Serialization;
    using ELNODOR.UI.Containers;
    using ELNODOR.Data;
    public class TQPanel : Panel, IMementoSerializable, IDataSourceLink, INotifyParentOfNewCtrl
    {
        private TQDataSource dataSource;
        bool reduceSize = false;
        public TQPanel()
            : base()
        {
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.SetStyle(ControlStyles.ContainerControl, true);
            // With this subscription, a data source also reaches controls added after
            // AssignDataSource has run, not only those present at that time.
            this.ControlAdded += new ControlEventHandler(TQPanel_ControlAdded);
        }
        [DefaultValue(false)]
        public bool ReduceSize
        {
            get
            {
                return this.reduceSize;
            }
            set
            {
                // The value is stored first, then pushed down: nested TQPanels receive it through
                // this same setter and cascade it further, and TQPanelGroup children receive it
                // through their own ReduceSize method.
                this.reduceSize = value;
                ReduceSizeOfControls(value);
            }
        }

        private void ReduceSizeOfControls(bool reduce)
        {
            // Only direct TQPanelGroup and TQPanel children are touched; other controls keep their
            // size.
            foreach (Control c in this.Controls)
            {
                if (c is TQPanelGroup)
                {
                    ((TQPanelGroup)c).ReduceSize(reduce);
                }
                else if (c is TQPanel)
                {
                    ((TQPanel)c).ReduceSize = reduce;
                }
            }
        }

        #region INotifyParentOfNewCtrl Members

        /// <summary>
        /// Forwards the control unchanged; a TQPanel parent forwards it again, so a chain of nested
        /// panels passes the call upward.
        /// </summary>
        public void NewControlAdded(Control ctrl)
        {
            // this has to be done because we add things to the panel after certain events happen and then the parent has to assign certain things
            // to it because it has no way of knowing the control was added.
            if (this.Parent is INotifyParentOfNewCtrl)
            {
                ((INotifyParentOfNewCtrl)this.Parent).NewControlAdded(ctrl);
            }
        }

        #endregion

        protected override void OnControlAdded(ControlEventArgs e)
        {
            // The base call raises ControlAdded first, which runs TQPanel_ControlAdded and assigns
            // the data source before the parent is told about the control.
            base.OnControlAdded(e);

            if (this.Parent is INotifyParentOfNewCtrl)
            {
                ((INotifyParentOfNewCtrl)this.Parent).NewControlAdded(e.Control);
            }

            // Only reduction is pushed to a new child; when ReduceSize is false, the child keeps
            // whatever setting it already had.
            if (this.ReduceSize)
            {
                if (e.Control is TQPanelGroup)
                {
                    ((TQPanelGroup)e.Control).ReduceSize(true);
                }
                else if (e.Control is TQPanel)
                {
                    ((TQPanel)e.Control).ReduceSize = this.reduceSize;
                }
            }
        }
        #region IMementoSerializable Members

        public Memento CreateMemento()
        {
            TQPanelMemento memento = new TQPanelMemento();
            memento.Size = this.Size;
            memento.PanelName = this.Name;

            memento.PanelGroups = new PanelMementoList();
            // Children are recorded in Controls order, and controls that are neither TQPanelGroup
            // nor TQPanel are left out of the memento.
            foreach (Control ctrl in this.Controls)
            {
                if (ctrl is TQPanelGroup)
                {
                    TQPanelGroup group = (TQPanelGroup)ctrl;
                    memento.PanelGroups.List.Add(group.CreateMemento());
                }

                else if (ctrl is TQPanel)
                {
                    TQPanel panel = (TQPanel)ctrl;
                    memento.PanelGroups.List.Add(panel.CreateMemento());
                }

            }

            return memento;
        }

        #endregion

        #region IDataSourceLink Members

        /// <summary>
        /// Stores the source for later additions and passes it to each direct child that implements
        /// IDataSourceLink; nested panels repeat this on their own children.
        /// </summary>
        public void AssignDataSource(ELNODOR.Data.TQDataSource ds)
        {
            this.dataSource = ds;
            foreach (Control ctrl in this.Controls)
            {
                if (ctrl is IDataSourceLink)
                {
                    ((IDataSourceLink)ctrl).AssignDataSource(ds);
                }
            }
        }

        public ELNODOR.Data.TQDataSource GetDataSource()
        {
            return this.dataSource;
        }

        #endregion

        public Type GetMementoType()
        {
            return typeof(TQPanelMemento);
        }

        private void TQPanel_ControlAdded(object sender, ControlEventArgs e)
        {
            // While dataSource is still null, new controls receive nothing here; they pick it up
            // when AssignDataSource later walks the children.
            if (this.dataSource != null && e.Control is IDataSourceLink)
            {
               ((IDataSourceLink)e.Control).AssignDataSource(this.dataSource);
            }
        }
    }

    /// <summary>
    /// Serializable snapshot of a TQPanel: PanelName is the key used to find the panel again, Size
    /// is reapplied, and PanelGroups holds the child mementos in the order they were recorded.
    /// </summary>
    [Serializable()]
    public class TQPanelMemento : Memento
    {
        System.Drawing.Size size;
        private string panelName;
        private ELNODOR.UI.Containers.PanelMementoList list;

        public string PanelName
        {
            get { return panelName; }
            set { panelName = value; }
        }

        public ELNODOR.UI.Containers.PanelMementoList PanelGroups
        {
            get { return list; }
            set { list = value; }
        }
        public System.Drawing.Size Size
        {
            get { return size; }
            set { size = value; }
        }


        public TQPanelMemento()
            : base()
        {

        }

        /// <summary>
        /// form must be a non-null Control; the search covers only the form's direct BlendPanel or
        /// TQPanel children and their direct TQPanel children.
        /// </summary>
        public override object ConstructReferencedOb(object form)
        {
            // check form
            if (form == null)
            {
                throw new ArgumentNullException("form");
            }

            // downcast
            Control parent = form as Control;

            // look in the form for the panel with this name
            Control panel = null;
            foreach (Control ctrl in parent.Controls)
            {
                // the panel is either at this level or one level down
                if (ctrl is VbPowerPack.BlendPanel || ctrl is TQPanel)
                {
                    // Example: a form holds BlendPanel main, which contains TQPanel left; for
                    // PanelName left, main fails this test, the inner loop finds left, and the
                    // outer loop then breaks.
                    if (ctrl.Name == PanelName)
                    {
                        panel = ctrl;
                        break;
                    }
                    foreach (Control ctrl2 in ctrl.Controls)
                    {

                        // At the second level only TQPanel children can match; other nested
                        // controls are not checked.
                        ELNODOR.UI.TQPanel pg2 = ctrl2 as ELNODOR.UI.TQPanel;
                        if (pg2 != null && pg2.Name == PanelName)
                        {
                            panel = pg2;
                            break;
                        }
                    }
                    if (panel != null)
                    {
                        break;
                    }
                }
            }

            // check results
            if (panel != null)
            {
                // Layout is suspended so the resize and every child reconstruction are laid out
                // once, at ResumeLayout.
                panel.SuspendLayout();

                // set the size from memento
                panel.Size = this.Size;

                foreach (Memento mg in this.PanelGroups.List)
                {
                    // Each child memento receives the found panel as its parent and builds or
                    // updates its own control inside it; when no panel matched, this loop is
                    // skipped and null is returned.
                    mg.ConstructReferencedOb(panel);
                }

                panel.ResumeLayout();
            }
            return panel;
        }

    }   
}
