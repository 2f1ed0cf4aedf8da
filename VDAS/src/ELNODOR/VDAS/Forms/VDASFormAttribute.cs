using System;

namespace ELNODOR.VDAS.Forms
{
	/// <summary>
	/// Names a module form for the selection dialog. ModuleFinder reads the private fields by name and
	/// AppEnumerator reads the named arguments from the attribute blob, so both names must stay.
	/// </summary>
	[AttributeUsage( AttributeTargets.Class )]
	public class VDASFormAttribute : Attribute
	{
		private string formName;
		private string range;
		private string description;

		public VDASFormAttribute( )
		{
		}

		public string FormName { get { return formName; } set { formName = value; } }
		public string Range { get { return range; } set { range = value; } }
		public string Description { get { return description; } set { description = value; } }
	}
}
