using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Windows.Forms;
using System.Collections;
using System.Runtime.InteropServices;
using System.ComponentModel;

using ELNODOR.VDAS;
using ELNODOR.VDAS.Forms;

using AppSelect;

namespace AppSelect
{	
	/// <summary>
	/// Chooses, creates and replaces the application form; owns the selection dialog and the list
	/// of discovered modules.
	/// </summary>
	public class AppEnumerator : IDisposable
	{
		public string AppToRun { get { return appToRun; } set { appToRun = value; } }	
		public VDASFormReference FormRef { get { return formRef; } }
		public string NewFormName{ get { return newFormName; } set { newFormName = value; } }
		public Form CurrentActiveForm { get { return currentActiveForm; } set { currentActiveForm = value; } }
		public AppSelectForm SelectForm { get { return selectForm; } set { selectForm = value; } }

		protected Form currentApplication = null;
		ArrayList formList = new ArrayList( );
		private Form currentActiveForm = null;
		AppSelectForm selectForm = null;
		private string appToRun = "";
		private string newFormName = "";
		private VDASFormReference formRef = null;
		Version assemblyVersion = Assembly.GetExecutingAssembly( ).GetName( ).Version;
		public DateTime constructionTime;
		private bool diagnosticMode;
		private string[] cmdlineArgs;

		public AppEnumerator( )
		{
			constructionTime = DateTime.Now;
		}

		public bool DiagnosticMode
		{
			get { return diagnosticMode; }
		}

		public void Dispose( )
		{
			if (selectForm != null && ! selectForm.IsDisposed)
			{
				selectForm.Dispose( );
			}
		}
		
		public void ActivateAppSelect( )
		{
			string appId;

			// The stored selection is a bare file name, resolved against the startup folder.
			AMS.Profile.Xml projectFile = new AMS.Profile.Xml( true );

			formRef = null;

			// AAAARGH! Classes are referenced by string names?? How dumb is that?
			// very dumb, but thats V1.

			if (appToRun != null && appToRun.Length != 0)
			{
				appId = appToRun;
			}
			else
			{
				appId = (string)projectFile.GetValue( "ELNODOR Application", "Current Selection" );
			}
			string mPath = Application.StartupPath+"\\"+appId;

			// evaluate which exe/dll has the selected form
			if (appId != null)
			{
				// Before the module list is built, the named file is loaded directly; a load
				// failure leaves formRef null so the dialog is shown.
				if (formList.Count == 0 && File.Exists( mPath ))
				{
					ModuleFinder finder = new ModuleFinder( );
					try
					{
						formRef = finder.GetFormRef( mPath );
					}
					catch
					{
						formRef = null;
					}
				}
				else if (formRef == null || formList.Count > 0)
				{
					int i;
					for( i=0; i<formList.Count; i++ )
					{
						if (string.Compare( Path.GetFileName( ((VDASFormReference)formList[i]).FileNameDll ), appId, true ) == 0) break;
					}
					if (i < formList.Count)
					{
						formRef = (VDASFormReference)formList[i];
					}
				}
			}

			// if nothing is in project file, then ask for a dll
			if (formRef == null || formRef.FormType == null)
			{
				// Reached when nothing was stored, the file is missing, or it holds no form type.
				DisplayAppSelectForm( );
			}
		}

		/// <summary>
		/// Returns false, after a message saying why, when the form cannot be created; the form
		/// constructor receives this enumerator as its one argument.
		/// </summary>
		public bool CreateNewAppForm( VDASFormReference formRef )
		{
			bool result = true;
			Assembly assembly = null;
			object[] parameters = new object[1];
			parameters[0] = this;

			if (formRef.LoadedAssembly != null)
			{
				assembly = formRef.LoadedAssembly;
			}
			else
			{
				string aPath = formRef.FileNameDll;
				// A bare file name is taken as living beside the executable.
				if (Path.GetDirectoryName( aPath ).Length == 0)
				{
					string path = Path.GetDirectoryName( Application.ExecutablePath );
					char dirSepChar = Path.DirectorySeparatorChar;;
					aPath = path+dirSepChar.ToString( )+aPath;
				}
				assembly = Assembly.Load( AssemblyName.GetAssemblyName( aPath ) );
				formRef.LoadedAssembly = assembly;
			}

			try
			{
				Type[] types = assembly.GetTypes( );

				Form form = (Form)Activator.CreateInstance( assembly.GetType( formRef.FormType ), parameters );	// get class name
				(form as ISupportInitialize).EndInit( );

				currentActiveForm = form;
				currentApplication = form;
				
				// handler for when new form closes
				form.Closed += new EventHandler( OnFormClosed );
			}
			catch( Exception ex )
			{
				string mess = "";
				for( Exception exinner = ex; exinner != null; exinner = exinner.InnerException )
				{
					mess += "\n" + exinner.Message;
				}
				MessageBox.Show( "The application form could not be created." + mess, "Application Error", MessageBoxButtons.OK, MessageBoxIcon.Stop );
				result = false;
			}

			return result;
		}
		
		/// <summary>
		/// Zero modules halts, one is taken without asking, and more than one shows the dialog.
		/// </summary>
		public void DisplayAppSelectForm( )
		{
			Form holdForm = currentActiveForm;

			if (formList.Count == 0)
			{
				PopulateAppList( );
			}
			try
			{
				if (formList.Count > 1)
				{
					selectForm = new AppSelectForm( formList, this );
					currentActiveForm = selectForm;

					if (selectForm.ShowDialog( ) == DialogResult.OK)
					{
						VDASFormReference formRef;
						int i;
						for( i=0; i<formList.Count; i++ )
						{
							formRef = (VDASFormReference)formList[i];
							if (NewFormName == formRef.FormName) break;
						}

						// Picks the entry whose FormName matches NewFormName, which the dialog is
						// expected to set.
						formRef = (VDASFormReference)formList[i];

						bool writeToProject = true;
						currentActiveForm = holdForm;	// the dialog is no longer the active form; a switch below replaces it
						if (currentApplication == null || formRef.FormType == currentApplication.GetType( ).ToString( ))
						{
							this.formRef = formRef;
						}
						else if (currentApplication != null && formRef.FormType != currentApplication.GetType( ).ToString( ))
						{
#if !__MonoCS__
							currentApplication.Enabled = false;	// Mono refuses to close a disabled form
#endif
							if (!ELNODOR.UI.IDEHelper.DesignTime && !ELNODOR.UI.IDEHelper.RunningInVS)
							{
								Cursor.Current = Cursors.WaitCursor;
							}

							// Detached before closing so this deliberate close does not exit the
							// program.
							currentApplication.Closed -= new EventHandler( OnFormClosed );		// remove dual handlers
							currentApplication.Close( );	// do not dispose, confuses the designer when needed again

							// If the close was cancelled the old form is still alive; the handler
							// is reattached and the selection is not saved.
							if (currentApplication == null || currentApplication.IsDisposed || currentApplication.Disposing)
							{
								this.formRef = formRef;
								if (CreateNewAppForm( this.formRef ))
								{
									currentActiveForm.Show( );
									currentActiveForm.Activate( );
								}
								else
								{
									currentActiveForm = null;
								}
								if (!ELNODOR.UI.IDEHelper.DesignTime && !ELNODOR.UI.IDEHelper.RunningInVS)
								{
									Cursor.Current = Cursors.Default;
								}
							}
							else
							{
								writeToProject = false;
								currentActiveForm = holdForm;
								currentApplication.Closed += new EventHandler( OnFormClosed );
								if (!ELNODOR.UI.IDEHelper.DesignTime && !ELNODOR.UI.IDEHelper.RunningInVS)
								{
									Cursor.Current = Cursors.Default;
								}
								currentApplication.Enabled = true;
							}
						}
						if (writeToProject)
						{
							AMS.Profile.Xml projectFile = new AMS.Profile.Xml( true );
							try
							{
								projectFile.SetValue( "ELNODOR Application", "Current Selection", Path.GetFileName( this.formRef.FileNameDll )  );	// stored without path name
							}
							catch( Exception e )
							{
								MessageBox.Show( "Error saving configuration file " + projectFile.Name + ". " + e.Message, "File Write Error", MessageBoxButtons.OK, MessageBoxIcon.Warning );
							}
						}

					}
					else
					{
						currentActiveForm = holdForm;
						if (currentActiveForm == null) this.formRef = null;
					}
				}
				else if (formList.Count == 1)
				{
					this.formRef = (VDASFormReference)formList[0];
				}
				else
				{
					MessageBox.Show( "The software has not been installed correctly.  Try re-installing the software or contact either SyvoTra or one of their agents.", "System Halted", MessageBoxButtons.OK, MessageBoxIcon.Stop );
					this.formRef = null;
				}
			}
			finally
			{
				// Exits when no application form ends up active, for example when the dialog is
				// cancelled at startup.
				if (currentActiveForm == null || currentActiveForm == selectForm)
				{
					Application.Exit( );
				}
			}
		}

		/// <summary>
		/// Close existing instance of the TQApplication and create a new one.
		/// Needed for the reboot option on the Settings menu
		/// </summary>
		public void CreateNewInstance( )
		{
			try
			{
				if (!ELNODOR.UI.IDEHelper.DesignTime && !ELNODOR.UI.IDEHelper.RunningInVS)
				{
					Cursor.Current = Cursors.WaitCursor;
				}

				Form holdForm = currentActiveForm;

				// May show the selection dialog, so the restart can switch to a different module.
				ActivateAppSelect( );
				if (currentActiveForm != holdForm)
				{
					return;		// the dialog has already switched to the chosen module
				}
				if (formRef == null)
				{
					Application.Exit( );	// Cancel in the dialog ends the program, as at start
					return;
				}

				// Unhooked first so closing the old form does not end the program before the new
				// one opens.
				holdForm.Closed -= new EventHandler( OnFormClosed );		// remove dual handlers
				holdForm.Close( );	// do not dispose, confuses the designer when needed again

				if (!CreateNewAppForm( formRef ))
				{
					Application.Exit( );	// no window is left, as when the form cannot be created at start
					return;
				}

				currentActiveForm.Show( );
				currentActiveForm.Activate( );
				if (!ELNODOR.UI.IDEHelper.DesignTime && !ELNODOR.UI.IDEHelper.RunningInVS)
				{
					Cursor.Current = Cursors.Default;
				}
			}
			catch( Exception )
			{
			}
		}
		
		private void OnFormClosed( object sender, EventArgs e )
		{
			Application.Exit( );
		}

		/// <summary>
		/// Lists DLLs beside the program, skipping support libraries by name; names containing
		/// "Test" are offered only when a command-line argument contains "diagnostic".
		/// </summary>
		private void PopulateAppList( )
		{
			string[] fileNames = Directory.GetFiles( Application.StartupPath, "*.dll" );
			foreach( string fileName in fileNames )
			{
				string dllName = Path.GetFileNameWithoutExtension( fileName );

				string lowerName = dllName.ToLower( );

				if (lowerName == "appselect") continue;
				if (lowerName.Contains( "htmllabel" )) continue;
				if (lowerName.Contains( "usb" )) continue;
				if (lowerName.Contains( "vdas" ) && !lowerName.Contains( "test" )) continue;
				if (lowerName.Contains( "graph" )) continue;
				if (lowerName.Contains( "xmlserial" )) continue;
				if (lowerName == "coolprop") continue;
				if (lowerName == "epplus") continue;
				if (lowerName == "tqcontainers") continue;
				if (lowerName == "axshockwaveflashobjects") continue;
				if (lowerName == "shockwaveflashobjects") continue;
				if (lowerName == "tquicontrols") continue;
				if (lowerName == "vbpowerpack2002") continue;
				if (lowerName == "mapack") continue;
				if (lowerName == "mpfitlib") continue;

				if (dllName == "DeviceTest" || dllName == "Vdas_mkII_Test" || dllName.Contains( "Test" ))
				{
					bool diagnosticMode = false;
					if (cmdlineArgs != null)
					{
						foreach( string arg in cmdlineArgs )
						{
							if (arg.ToLower( ).Contains( "diagnostic" ))
							{
								diagnosticMode = true;
								break;
							}
						}
					}
					if (!diagnosticMode)
					{
						continue;
					}
				}
				// Reads metadata without loading the assembly, so rejected modules are never
				// loaded into the process.
				EvalDLL( fileName );
			}
		}

		public void LoadFile( string filename )
		{
			if (CurrentActiveForm is IGenericApp)
			{
				(CurrentActiveForm as IGenericApp).ClearChangedFlag( );
				(CurrentActiveForm as IGenericApp).LoadFile( filename );
			}
		}

		/// <summary>
		/// Kept so PopulateAppList can check for diagnostic mode when it later runs.
		/// </summary>
		public void AssignArgs( string[] args )
		{
			cmdlineArgs = args;
			foreach( string arg in args )
			{
				if (arg.ToLower( ).Contains( "diagnostic" ))
				{
					diagnosticMode = true;
				}
			}
		}

		private void EvalDLL( string fileName )
		{
			ReadingAssembly.MetaDataDispenserEx disp = new ReadingAssembly.CorMetaDataDispenserExClass( );

			ReadingAssembly.IMetaDataImport import = null;
			object obj = null;

			// Interface id requested from OpenScope so the returned object can be cast to
			// IMetaDataImport.
			Guid iid = new Guid( "7DAC8207-D3AE-4c75-9B67-92801A497D44" ); // IID_IMetaDataImport;
			try
			{
				disp.OpenScope( fileName, 0, ref iid, out obj );
			}
			catch
			{
				return;		// a native DLL has no metadata and holds no module
			}

			import = (ReadingAssembly.IMetaDataImport)obj;

			VDASFormReference formRef = EnumarateTypeDefinitions( import );
			if (formRef != null)
			{
				formRef.FileNameDll = fileName;
				try
				{
					formRef.Version = AssemblyName.GetAssemblyName( fileName ).Version;
				}
				catch
				{
					formRef.Version = new Version( 0, 1 );
				}
				// Only modules whose major, minor and build match this program are offered;
				// revision may differ. A version that cannot be read becomes 0.1 and is normally
				// rejected.
				if (formRef.Version.Major == assemblyVersion.Major
					&& formRef.Version.Minor == assemblyVersion.Minor
					&& formRef.Version.Build == assemblyVersion.Build)
				{
					formList.Add( formRef );
				}
			}

			// Metadata COM objects are released explicitly so the file handles do not wait for
			// finalisation.
#if !__MonoCS__
			Marshal.ReleaseComObject( import );
			Marshal.ReleaseComObject( obj );
			Marshal.ReleaseComObject( disp );
#endif

			import = null;
			obj = null;
			disp = null;
		}

		private static VDASFormReference EnumarateTypeDefinitions( ReadingAssembly.IMetaDataImport import )
		{
			IntPtr phEnum = IntPtr.Zero;
			// Type definitions come in batches of 10; the loop refetches until the enumerator is
			// empty or a form is found.
			uint[] rTypeDefs = new uint[10];
			uint pcTypeDefs = 0;

			import.EnumTypeDefs( ref phEnum, rTypeDefs, Convert.ToUInt32( rTypeDefs.Length ), out pcTypeDefs );
			VDASFormReference formRef = null;
			while( pcTypeDefs > 0 && formRef == null)
			{
				for( int i=0; i< pcTypeDefs; i++ )
				{
					uint token = rTypeDefs[i];


					formRef = GetVDASFormAttribute( import, token );
					if (formRef != null)
					{
						formRef.FormType = GetTypeDefName( import, token );
						break;
					}
				}
				import.EnumTypeDefs( ref phEnum, rTypeDefs, Convert.ToUInt32( rTypeDefs.Length ), out pcTypeDefs );
			}
			import.CloseEnum( phEnum );

			return formRef;
		}
		
		private static string GetTypeDefName( ReadingAssembly.IMetaDataImport import, uint token )
		{
			// Names longer than the buffer are not handled.
			char[] buf = new char[1024];
			uint strLen;
			uint pdwTypeDefFlags;
			uint ptkExtends;

			import.GetTypeDefProps( token, buf, Convert.ToUInt32( buf.Length ),
				out strLen, out pdwTypeDefFlags, out ptkExtends );
			return new string( buf, 0, Convert.ToInt32( strLen ) );
		}

		/// <summary>
		/// Find out if the type has one of our autority attributes
		/// </summary>
		/// <param name="import">COM interface to the assembly as a metadata file</param>
		/// <param name="OwnerToken">Type definition token</param>
		/// <returns>null if nothing is found</returns>
		private static VDASFormReference GetVDASFormAttribute( ReadingAssembly.IMetaDataImport import, uint OwnerToken )
		{
			IntPtr pcv;
			uint pcbData;

			import.GetCustomAttributeByName( OwnerToken, "ELNODOR.VDAS.Forms.VDASFormAttribute", out pcv, out pcbData );
			if( pcbData == 0 )
				return null;

			VDASFormReference formRef = new VDASFormReference( );

			Decoder decoder = Encoding.UTF8.GetDecoder( );

			int iTag;
			int tagValueCount = Marshal.ReadByte( pcv, 2 );
			// Skips prolog (2), count (2), and the first argument's kind and type bytes (2).
			int Offset = 6;
			string tag;
			string tagValue;
			for( iTag=0; iTag < tagValueCount; iTag++ )
			{
				// Single-byte lengths assume names and values under 128 bytes, where the packed
				// length fits in one byte.
				byte tagLength = Marshal.ReadByte( System.IntPtr.Add( pcv, Offset ) ); Offset += 1;
				byte[] bTemp = new byte[tagLength];
				char[] chTemp = new char[tagLength];
				Marshal.Copy( System.IntPtr.Add( pcv, Offset ), bTemp, 0, tagLength );
				Offset += tagLength;
				decoder.GetChars( bTemp, 0, tagLength, chTemp, 0 );
				tag = new string( chTemp );

				byte tagValueLength = Marshal.ReadByte( System.IntPtr.Add( pcv, Offset ) ); Offset += 1;
				IntPtr valuePtr = System.IntPtr.Add( pcv, Offset );
				bTemp = new byte[tagValueLength];
				chTemp = new char[tagValueLength];
				Marshal.Copy( valuePtr, bTemp, 0, tagValueLength );
				decoder.GetChars( bTemp, 0, tagValueLength, chTemp, 0 );
				tagValue = new string( chTemp );
				// The extra 2 skips the next argument's kind and type bytes.
				Offset = Offset + tagValueLength + 2;

				// Tag comparison ignores case; unknown tags are ignored and leave the field null.
				if (tag.ToUpper( ) == "FORMNAME")
				{
					formRef.FormName = tagValue;
				}
				else if (tag.ToUpper( ) == "RANGE")
				{
					formRef.Category = tagValue;
				}
				else if (tag.ToUpper( ) == "DESCRIPTION")
				{
					formRef.Description = tagValue;
				}
			}

			return formRef;
		}
	}
}
