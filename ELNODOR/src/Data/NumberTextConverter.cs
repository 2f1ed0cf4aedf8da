/*
 * Both conversions read the same three NumberText properties, so a property the designer must keep
 * has to be added to the constructor lookup and argument array below; other values and types go to
 * the base converter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace ELNODOR.Data
{
    /// <summary>
    /// Shows a text-map entry as "value = text" with its properties expandable, and lets the
    /// designer write it as new NumberText(value, text, selectionAllowed).
    /// </summary>
    public class NumberTextConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Conversion to string is already allowed by the base converter, so only
            // InstanceDescriptor needs adding here.
            return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            NumberText n = value as NumberText;
            // The argument array must match the constructor's order: double, string, bool.
            if (n != null && destinationType == typeof(InstanceDescriptor))
                return new InstanceDescriptor(typeof(NumberText).GetConstructor(new[] { typeof(double), typeof(string), typeof(bool) }),
                    new object[] { n.Value, n.Text, n.SelectionAllowed });
            // With a culture that uses a comma for decimals, Value 2.5 and Text "Low" give "2,5 =
            // Low".
            if (n != null && destinationType == typeof(string))
                return n.Value.ToString(culture) + " = " + n.Text;
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
