/*
 * Saves and restores a data grid's display settings through the memento scheme, and filters the
 * grid properties that a property browser shows. DataGridMemento holds the title, export flag,
 * range, graph visibility and table name. Its ConstructReferencedOb does not build a grid: it
 * finds an existing TQDataGridXHTML among the given container's children by table name and copies
 * the saved values onto it. Outside design time, DataGridXHTMLConverter lists only properties that
 * carry PropertyDisplayAttribute with Display set to true.
 */
using System;
using System.Collections;
using ELNODOR.Data;
using ELNODOR.VDAS.Serialization;
using System.ComponentModel;

namespace ELNODOR.UI
{ 
    /// <summary>
    /// A Memento for saving the state of a ELNODOR Data Grid
    /// </summary>
	[Serializable()] 
	public class DataGridMemento : Memento 
	{
		string title;
        bool graphVisible;
		/// <summary>
		/// These starting values match the DefaultValue attributes on Minimum and Maximum, so a
		/// designer treats -100 and 100 as unchanged.
		/// </summary>
		double minValue = -100, maxValue = 100;
		bool exportValue = true;
		/// <summary>
		/// Used as the key that finds the grid when restoring.
		/// </summary>
		string tableName = "";
		
		#region Properties
		[System.ComponentModel.DefaultValue(true)]
		public bool ExportValue
		{
			get{ return exportValue; }
			set{ exportValue = value; }
		} 
		public string Title
		{
			get { return(title);  }
			set { title = value;  }
		} 
			
		public string TableName
		{
			get { return(tableName);  }
			set { tableName = value;  }
		} 
			
		[DefaultValue(-100)]
		public double Minimum
		{
			get { return minValue;  }
			set { minValue = value;  }
		} 
			
		[DefaultValue(100)]
		public double Maximum
		{
			get { return(maxValue);  }
			set { maxValue = value;  }
		}
		
        public bool GraphVisible
        {
            get
            {
                return graphVisible;
            }
            set
            {
                graphVisible = value;
            }
        }
	
		#endregion //Properties

		public DataGridMemento()
		{

		}

        /// <summary>
        /// The argument must be the container control, not a grid; null throws because no grid is
        /// ever created here. Returns null when no child has a matching table name, for example a
        /// memento for table "A" applied to a container that holds only "B".
        /// </summary>
        public override object ConstructReferencedOb( object groupBox )
		{
			TQDataGridXHTML	ctrl = null;
			if (groupBox == null)
				throw new Exception("Can not use memento to create a new Grid");
			System.Windows.Forms.Control parent = (System.Windows.Forms.Control)groupBox;
			// Only direct children are searched, and the first match wins.
			foreach (System.Windows.Forms.Control c in parent.Controls)
			{
				TQDataGridXHTML d = c as TQDataGridXHTML;
                if (d != null && d.TQDataTable.TableName == tableName)
				{   // the control exists
					ctrl = d;
					break;
				}
			}

            // When nothing matched, no settings are applied and null is returned.
            if (ctrl != null)
            {
                ctrl.Title = title;
                ctrl.Export = exportValue;
                ctrl.Maximum = maxValue;
				ctrl.Minimum = minValue;
                ctrl.GraphVisible = graphVisible;
            }
            return ctrl;
        }
    } 

    public class DataGridXHTMLConverter : ExpandableObjectConverter 
    {
        
        public override bool GetPropertiesSupported(ITypeDescriptorContext context) 
        {
			return true;
		}
        /// <summary>
        /// Any failure, including a value that is not a TQDataGridXHTML, falls back to the base
        /// property list.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(
												ITypeDescriptorContext context,
                                                object value,
                                                Attribute[] attributes) 
		{

			try 
            {
				TQDataGridXHTML thisVal = value as TQDataGridXHTML;
			
				if (!thisVal.DesignTime) 
                {
					PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, attributes);
				
					ArrayList goodProps = new ArrayList();

					PropertyDescriptorCollection pdcNew;

					foreach (PropertyDescriptor pd in pdc) 
                    {

						// Properties without the attribute are hidden, and so are those whose
						// Display is false.
						PropertyDisplayAttribute pda = (PropertyDisplayAttribute) pd.Attributes[typeof(PropertyDisplayAttribute)];
				
						if (pda != null) 
                        {
							if (pda.Display) 
								goodProps.Add(pd);
						}
					}
				
					PropertyDescriptor[] newProps = new PropertyDescriptor[goodProps.Count];
					goodProps.CopyTo(newProps);

					pdcNew = new PropertyDescriptorCollection(newProps);

					return pdcNew;

				}
				else 
                {
					return base.GetProperties(context, value, attributes);
				}
			}
			catch 
            {
				return base.GetProperties(context, value, attributes);
			}
		}
	} 
}
