using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;

using ELNODOR.VDAS;
using ELNODOR.VDAS.Forms;

using AppSelect;

namespace AppSelect
{
	/// <summary>
	/// Summary description for ModuleFinder.
	/// </summary>		
	[
	Serializable()
	]
	public class ModuleFinder : System.MarshalByRefObject
	{
		/// <summary>
		/// Loads the module and returns its first VDASBaseForm type carrying a VDASFormAttribute;
		/// FormType stays null when none is found.
		/// </summary>
		public VDASFormReference GetFormRef( string fileName )
		{
			VDASFormReference formRef = null;
			Assembly ass = null;

			formRef = new VDASFormReference( );

			// use system assembly function to load the dll
			AssemblyName nm = AssemblyName.GetAssemblyName( fileName );
			if (nm != null)
			{
				ass = Assembly.Load( nm );
				formRef.LoadedAssembly = ass;
			}

			// When GetTypes throws, types stays null and an empty reference is returned, which
			// callers treat as "no form".
			Type[] types = null;
			try
			{
				types = ass.GetTypes( );
			}
			catch( Exception )
			{
				// types stay null when the assembly cannot be read
			}

			if (types != null)
			{
				foreach ( Type type in types )
				{
					// Only direct subclasses qualify; a form deriving from an intermediate class
					// is not matched.
					if (type.BaseType != null && type.BaseType.Name == "VDASBaseForm" && formRef.FormType == null)
					{
						// has to be a from we hope
						foreach( object attr in type.GetCustomAttributes(false) )
						{
							Type attrType = attr.GetType( );
							if( attrType.Name == "VDASFormAttribute" )
							{
								formRef.FileNameDll = Path.GetFileName( fileName );
								formRef.FormType = type.ToString( );

								// Attribute values are read from its private instance fields by
								// name; a missing field yields "Unassigned".
								FieldInfo info = attrType.GetField( "description", BindingFlags.Instance | BindingFlags.NonPublic );
								if (info != null)
								{
									formRef.Description = (string)info.GetValue( attr );
								}
								else
								{
									formRef.Description = "Unassigned";
								}
								info = attrType.GetField( "range", BindingFlags.Instance | BindingFlags.NonPublic );
								if (info != null)
								{
									formRef.Category = (string)info.GetValue( attr );
								}
								else
								{
									formRef.Category = "Unassigned";
								}
								info = attrType.GetField( "formName", BindingFlags.Instance | BindingFlags.NonPublic );
								if (info != null)
								{
									formRef.FormName = (string)info.GetValue( attr );
								}
								else
								{
									formRef.FormName = "Unassigned";
								}
								// Stops at the first matching attribute; later types are passed over
								// once a form is found.
								break;
							}
						}
					}
				}
			}

			return formRef;
		}
	}
}
