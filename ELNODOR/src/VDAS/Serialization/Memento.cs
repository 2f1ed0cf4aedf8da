using System;
using System.Xml.Serialization;
using ELNODOR.Data;
using ELNODOR.UI;
using ELNODOR.UI.Containers;
using ELNODOR.VDAS.VdasPlus;

namespace ELNODOR.VDAS.Serialization
{
    /// <summary>
    /// Saved state of an object, turned back into that object by ConstructReferencedOb. Lists of
    /// mementos are written with XmlSerializer, which must know every subclass: the XmlInclude list
    /// below names them all.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(FieldMemento)), XmlInclude(typeof(TextFieldMemento))]
    [XmlInclude(typeof(EquationMemento)), XmlInclude(typeof(RefFieldMemento))]
    [XmlInclude(typeof(DataControlMemento)), XmlInclude(typeof(TextDataControlMemento))]
    [XmlInclude(typeof(DataGridMemento)), XmlInclude(typeof(PanelMemento)), XmlInclude(typeof(TQPanelMemento))]
    [XmlInclude(typeof(GBMemento)), XmlInclude(typeof(BaseFormMemento))]
    [XmlInclude(typeof(VdasPlusGraphMemento)), XmlInclude(typeof(VdasPlusTraceMemento))]
    public abstract class Memento
    {
        /// <summary>
        /// Applies the saved state to target (or builds a new object when the subclass allows a
        /// null target) and returns the object.
        /// </summary>
        public abstract object ConstructReferencedOb(object target);
    }
}
