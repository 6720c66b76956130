/*
 * Resolves the program's folders, files and per-user registry key through static properties. Most
 * paths build on RootPath, which reads a registry override and otherwise uses the calling
 * assembly's folder. Reading RootPath opens and may create the registry key, and reading DataDir
 * may move or create a folder. The current datastore is one static field shared by every instance.
 */
using System;
using System.ComponentModel;
using Microsoft.Win32;
using System.Reflection;
using System.IO;


namespace DiabetesPilot.Data
{
	public class DPProperties : Component
	{
		static DPDataStore datastore;

		public DPProperties(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}
		public DPProperties()
		{
		}

		public static DPDataStore CurrentDatastore
		{ 
			set{ datastore=value; }
			get{return datastore;}
		}

		public static string RootPath
		{
			get
			{
				string def = Path.GetDirectoryName( Assembly.GetCallingAssembly().Location ) + "\\";
				using( RegistryKey key = RegKey )
					return (string)key.GetValue( "RootPath", def );
			}
		}
		public static string ReportListFile
		{ get{ return ReportPath + "ReportList.xml"; } }

		public static string ReportPath
		{ get{ return RootPath + "Reports\\"; } }

		private void InitializeComponent()
		{}


		public static string DataDir
		{
			get
			{
				string new_dir = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.Personal ), "Diabetes Pilot Data" );
				string old_dir = Path.Combine( RootPath, "Data" );
				// A legacy Data folder is moved only when the new folder does not exist yet, so
				// existing data under the documents folder is never replaced.
				if( Directory.Exists(old_dir) && !Directory.Exists(new_dir) )
				{
					Directory.Move( old_dir, new_dir );
				}
				if( !Directory.Exists(new_dir)	)
				{
					 Directory.CreateDirectory( new_dir );
				}
				// The trailing backslash lets callers append file names directly.
				return new_dir + "\\";
			}
		}

		/// <summary>
		/// Path.Combine adds no trailing backslash here, unlike DataDir.
		/// </summary>
		public static string BackupDir
		{ get{ return Path.Combine( DataDir, "Backups" ); } }

		
		public static string DefaultDataFile{ get{ return (RootPath + "default.dpd");  } }

		public static RegistryKey RegKey
		{
			get
			{
				// Opened writable; this returns null when the key is missing.
				RegistryKey key = Registry.CurrentUser.OpenSubKey( "Software\\Sample Vendor\\Diabetes Pilot", true );
				if( key != null )
					return key;
				// Creates the vendor and product subkeys on first use, closing their handles, then
				// reopens the product key writable.
				RegistryKey rk = Registry.CurrentUser.OpenSubKey( "Software", true );
				using( RegistryKey vendor = rk.CreateSubKey( "Sample Vendor" ) )
					vendor.CreateSubKey( "Diabetes Pilot" ).Close();
				rk.Close();
				return Registry.CurrentUser.OpenSubKey( "Software\\Sample Vendor\\Diabetes Pilot", true );
			}
		}
	}
}
