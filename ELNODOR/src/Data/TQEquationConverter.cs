using System;
using System.ComponentModel;
using System.Globalization;

namespace ELNODOR.Data
{
    /// <summary>
    /// Shows a calculation in the property grid as its equation text followed by its inputs, e.g.
    /// "A+B  (A = T1, B = T2)".
    /// </summary>
    public class TQEquationConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            TQEquation eq = value as TQEquation;
            if (eq == null || destinationType != typeof(string))
                return base.ConvertTo(context, culture, value, destinationType);
            string inputs = "";
            foreach (RefFieldItem item in eq.RefFieldsCollection)
                inputs += (inputs.Length > 0 ? ", " : "") + RefFieldConverter.Text(item);
            return inputs.Length > 0 ? eq.EquationText + "  (" + inputs + ")" : eq.EquationText;
        }
    }
}
