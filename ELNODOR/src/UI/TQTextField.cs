/*
 * Defines a string-typed text field, a data control that shows it in a text box, and a memento for
 * each. CreateMemento on the control fills the control's memento and nests the field's own memento
 * inside it. Restoring goes through TextDataControlMemento.ConstructReferencedOb, which reuses a
 * TQTextDataControl already in the container whose field has the saved column name, or else
 * creates a new one, and then finishes it with ConstructDataControl.
 */
using System;
using ELNODOR.Data;
using System.Windows.Forms;
using Gobicode.Win;
using ELNODOR.VDAS.Serialization;

namespace ELNODOR.UI
{
	/// <summary>
	/// A TQField for Use with TQDataControl which stores/displays text in  atextbox .
	/// </summary>
	public class TQTextField : TQField, IMementoSerializable
	{

		/// <summary>
		/// No parent is given; the cast selects the base constructor that takes a Control.
		/// </summary>
		public TQTextField()
            : base((Control) null, typeof(string))
        {
        }

		public TQTextField(Control parent)
			: base (parent, typeof(string))
		{
        }

        public Type GetMementoType()
        {
            return typeof(TextFieldMemento);
        }

        public Memento CreateMemento()
        {
			TextFieldMemento mem = new TextFieldMemento();
			PopulateMemento(mem);
            return mem;
        }
	}
	
	[Serializable()]
	public class TextFieldMemento : FieldMemento
	{
        public TextFieldMemento()
        {
        } 
        /// <summary>
        /// A null argument gets a fresh field, and a non-null argument of another type throws on
        /// the cast. The resulting field is then passed on to the base memento.
        /// </summary>
        public override object ConstructReferencedOb(object field)
        {
			TQTextField tqfield = (TQTextField)field;
			if (tqfield == null)
				tqfield = new TQTextField();
            return base.ConstructReferencedOb(tqfield);
        }

	}

    /// <summary>
    /// TQDataControl with a text box.
    /// </summary>
    public class TQTextDataControl : TQDataControl , IMementoSerializable
    {
        /// <summary>
        /// Each control owns the new TQTextField created here.
        /// </summary>
        public TQTextDataControl()
            : base(new TQTextField())
        {
			TextBox.BorderStyle = BorderStyle.Fixed3D;
			EditControlWidth = 100;
        }

        public Type GetMementoType()
        {
            return typeof(TextDataControlMemento);
        }

        /// <summary>
        /// Creates a Memento holding this object's state.
        /// </summary>
        /// <returns> the new Memento.</returns>
        /// <remarks> This default implementation creates a
        /// memento initialized with the component's settings. </remarks>
        public Memento CreateMemento()
        {
            TextDataControlMemento mem = new TextDataControlMemento();
            PopulateMemento(mem);
            // The field's memento is stored separately from the control state that PopulateMemento
            // wrote.
            mem.Field = (TextFieldMemento)((_field as TQTextField).CreateMemento());
            return mem;
        }
    }
    [Serializable()]
    public class TextDataControlMemento : DataControlMemento
    {
        /// <summary>
        /// groupBox is the container to search; its direct children are checked and the first
        /// column-name match is taken.
        /// </summary>
        public override object ConstructReferencedOb(object groupBox)
        {
            TQTextDataControl ctrl = null;
            Control c = (Control)groupBox;
            bool fullyCreated = false;

            foreach (Control co in c.Controls)
            {
                TQTextDataControl cog = co as TQTextDataControl;
				if (cog != null && cog.Field.ColumnName == field.ColumnName)
                {
                    ctrl = cog;
                    // fullyCreated tells ConstructDataControl that the control already existed. A
                    // reused control also has its gauge, graph and large view turned off.
                    fullyCreated = true;
                    ctrl.GaugeVisible = false;
                    ctrl.GraphVisible = false;
                    ctrl.LargeView = false;
                    break;
                }
            }
            if (ctrl == null)
                ctrl = new TQTextDataControl();
            ConstructDataControl(ctrl, fullyCreated, c);

            // Set last, after ConstructDataControl has run.
            ctrl.DefaultText = DefaultText;

            return ctrl;
        }
    } 
}
