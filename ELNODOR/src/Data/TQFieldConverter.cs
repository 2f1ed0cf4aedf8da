/*
 * Decides which TQField properties a property grid shows. At design time, when the value is not a
 * TQField, or when its parent control is neither an ITQDataGroup nor an ITQDataControl, the
 * unfiltered list from ExpandableObjectConverter is returned. Otherwise only properties carrying a
 * PropertyDisplayAttribute that allows display are kept, and any exception during filtering also
 * falls back to the full list.
 */
using System;
using System.ComponentModel;
using System.Collections;
using ELNODOR.UI;


namespace ELNODOR.Data
{
    /// <summary>
    /// Filter the displayed properties of TQField class, depending on circumstance 
    /// </summary>
    public class TQFieldConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Returning true lets the property grid expand the field and call GetProperties for its
        /// children.
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            try
            {
                // Starts as true, so anything that cannot show a runtime context gets the full
                // property list.
                bool designTime = true;

                TQField fld = null;

                if (value is TQField)
                {
                    fld = (TQField)value;
                    System.Windows.Forms.Control c = fld.ParentControl;

                    if (c is ITQDataGroup)
                        designTime = ((ITQDataGroup)c).DesignTime;
                    else if (c is ITQDataControl)
                        designTime = ((ITQDataControl)c).DesignTime;
                }
                
                if (!designTime)
                {

                    PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, attributes);
                    ArrayList alPDs = new ArrayList();
                    // fld is non-null here because designTime can only become false inside the
                    // TQField branch above.
                    System.Windows.Forms.Control c = fld.ParentControl;
                    foreach (PropertyDescriptor pd in pdc)
                    {
                        Attribute attribute = pd.Attributes[typeof(PropertyDisplayAttribute)];

                        if (attribute != null)
                        {
                            PropertyDisplayAttribute display = (PropertyDisplayAttribute)attribute;
                            if (display.Display && c is ELNODOR.UI.TQDataControl)
                            {
                                // String-typed fields need DisplayForTextField; the property is
                                // then kept when the field is user-editable on a control added at
                                // runtime, or else when DisplayWhenNotEditable is set.
                                if (!fld.DataType.Equals(typeof(string)) || display.DisplayForTextField)
                                {
                                    if (fld.UserEditable && ((ELNODOR.UI.TQDataControl)c).AddedByUserAtRuntime)
                                        alPDs.Add(pd);
                                    else if (display.DisplayWhenNotEditable)
                                        alPDs.Add(pd);

                                }
                            }
                        }
                    }


                    PropertyDescriptor[] arr = new PropertyDescriptor[alPDs.Count];
                    alPDs.CopyTo(arr);
                    PropertyDescriptorCollection newPDC = new PropertyDescriptorCollection(arr);
                    return newPDC;
                }
                else
                    return base.GetProperties(context, value, attributes);
            }
            catch
            {
                return base.GetProperties(context, value, attributes);
            }
        }
    }
}
