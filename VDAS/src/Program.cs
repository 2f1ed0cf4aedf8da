using System;
using System.IO;
using System.Windows.Forms;
using AppSelect;

namespace VDAS
{
	static class Program
	{
		/// <summary>
		/// Chooses the module, creates its form and runs the message loop without a main form: the form's
		/// Closed handler in AppEnumerator ends the program, and a module switch or restart closes the first form.
		/// </summary>
		[STAThread]
		static void Main( string[] args )
		{
			// Starts true; while true, calculated fields never bind.
			ELNODOR.UI.IDEHelper.DesignTime = false;

			AppEnumerator app = new AppEnumerator( );
			app.AssignArgs( args );
			app.ActivateAppSelect( );
			// Under Mono the Application.Exit( ) made by the selection before the loop starts would end the
			// next Application.Run at once; pumping the queue clears it.
			Application.DoEvents( );
			if (app.FormRef == null || app.FormRef.FormType == null || !app.CreateNewAppForm( app.FormRef ))
			{
				return;
			}
			foreach( string arg in args )
			{
				if (File.Exists( arg ))
				{
					app.LoadFile( arg );
				}
			}
			app.CurrentActiveForm.Show( );
			Application.Run( );
			app.Dispose( );
		}
	}
}
