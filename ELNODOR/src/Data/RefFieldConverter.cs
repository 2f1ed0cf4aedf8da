/*
 * Formats equation inputs as text for the property grid and for the calculation editor's input
 * list.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace ELNODOR.Data
{
    /// <summary>
    /// Shows an equation input in the property grid as "variable = field caption".
    /// </summary>
    public class RefFieldConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            RefFieldItem item = value as RefFieldItem;
            if (item != null && destinationType == typeof(string))
                return Text(item);
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// A null field gives the letter followed by " = " and an empty caption; HTML tags and
        /// entities are stripped from the caption.
        /// </summary>
        internal static string Text(RefFieldItem item)
        {
            string caption = item.Field == null ? "" : TQDataSource.PlainText(item.Field.Caption);
            return item.VariableName + " = " + caption;
        }
    }
}
