/*
 * Holds the saved states of a group's data controls, which XmlSerializer writes as one
 * DataControls array.
 */
using System.Xml.Serialization;

namespace ELNODOR.UI
{
    [XmlRoot("ELNODOR.Data.Controls")]
    public class DataControlMementoList
    {
        /// <summary>
        /// Each item is written as a TQDataControl element whatever its Memento subclass, with the
        /// concrete type marked by xsi:type.
        /// </summary>
        [XmlArray("DataControls"),
        XmlArrayItem(typeof(ELNODOR.VDAS.Serialization.Memento), ElementName = "TQDataControl")]
        public System.Collections.ArrayList List =
            new System.Collections.ArrayList();

        public DataControlMementoList()
            : base()
        { }
    }
}
