namespace AppSelect
{
	/// <summary>
	/// An application form that can open a data file.
	/// </summary>
	public interface IGenericApp
	{
		void ClearChangedFlag( );
		void LoadFile( string filename );
	}
}
