/*
 * Holds a text-map collection, created empty by the constructor, which the designer serializes by
 * content and the property grid hides.
 */
using System;
using System.ComponentModel;

namespace ELNODOR.Data
{
	[Serializable]
	public class MapToText
	{
		private ELNODOR.Data.TQTextMapCollection textMapCollection;

		public MapToText() {
			textMapCollection = new TQTextMapCollection();
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content),Browsable(false)]
		public ELNODOR.Data.TQTextMapCollection TextMapCollection {
			get { return this.textMapCollection; }
			set { this.textMapCollection = value; }
		}
	}
}
