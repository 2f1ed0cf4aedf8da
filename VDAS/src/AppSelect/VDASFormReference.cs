using System;
using System.Reflection;

namespace AppSelect
{
	/// <summary>
	/// A module found beside the program: its file, form type and the VDASForm attribute's texts
	/// (Range becomes Category).
	/// </summary>
	[Serializable]
	public class VDASFormReference
	{
		public string FileNameDll { get; set; }
		public string FormType { get; set; }
		public string FormName { get; set; }
		public string Category { get; set; }
		public string Description { get; set; }
		public Version Version { get; set; }
		public Assembly LoadedAssembly { get; set; }
	}
}
