/*
 * Serializable record of one data control's settings, rebuilt onto a group box by
 * ConstructReferencedOb. It reuses an existing TQDataControl with the same field column name, or
 * creates one. ConstructDataControl then adds it if it is new, applies the field memento and
 * display flags, binds data, and finally copies the defaults and edit settings onto the bound
 * control.
 */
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
        /// The text and width initializers equal their DefaultValue attributes, so any change to
        /// one must be made to the other for tools that compare against the attribute.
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
        /// groupBox must be a Control, and field must be set because its ColumnName is the match
        /// key; the first child TQDataControl with that column name is reused and the loop stops
        /// there.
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
                    // A reused control has its four display flags cleared here, then
                    // ConstructDataControl sets them from this memento, so the memento's values
                    // replace whatever the control showed before.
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

            // The control is stretched to the parent's width while layout is suspended, so it
            // spans the group box horizontally.
            dc.Width = parent.Width;

            // A reused control is already a child of parent, so only a newly created one is added.
            if (alreadyExists == false)
            {
                parent.Controls.Add(dc);
            }

            // Hands the control's own Field object to the field memento, so field settings are in
            // place before binding.
            field.ConstructReferencedOb(dc.Field);

            // The display flags are set before PerformDataBinding, so binding runs with the final
            // view settings.
            dc.HorizontalBarGaugeVisible = horizontalBarGaugeVisible;
            dc.GaugeVisible = gaugeVisible;
            dc.GraphVisible = liveChartVisible;
            dc.LargeView = largeView;

            // update settings
            dc.PerformDataBinding();

            // resume
            dc.ResumeLayout();

            // These values are assigned after binding and ResumeLayout, so they land on the
            // already bound control; UserControl receives the up-down choice.
            dc.DefaultDataVal = defaultDataVal;
            dc.DefaultText = defaultText;
            dc.UserControl = UseUpDownControl;
            dc.EditControlWidth = editControlWidth;
        }
    }
}
