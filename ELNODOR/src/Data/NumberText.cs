/*
 * A number paired with display text and a selection flag, shown in the property grid through
 * NumberTextConverter and ordered by the number alone.
 */
using System;
using System.ComponentModel;

namespace ELNODOR.Data
{
	[Serializable]
	[ToolboxItem(false)]
	[TypeConverter(typeof(ELNODOR.Data.NumberTextConverter))]
	public class NumberText : IComparable
	{
		double number;
		string text="Text";
		bool selectionAllowed=true;

		public NumberText() {
		}

		public NumberText(double val, string txt) {
			number = val;
			text = txt;
		}

		public NumberText(double val, string txt, bool selectionAllow) {
			number = val;
			text = txt;
			selectionAllowed = selectionAllow;
		}
		
		public double Value {
			get { return number; }
			set { number = value;}
		}

		public string Text {
			get { return text; }
			set { text = value;}
		}

		[DefaultValue(true)]
		public bool SelectionAllowed {
			get { return selectionAllowed; }
			set { selectionAllowed = value;}
		}

		#region IComparable Members

		/// <summary>
		/// Equal numbers with different text compare as 0; any other object, or null, gives -999.
		/// </summary>
		public int CompareTo(object obj)
		{
			NumberText f = obj as NumberText;
			if (f != null ) {
				return this.number.CompareTo(f.number);
			} else
				return -999;
		}

		#endregion
	}
}
