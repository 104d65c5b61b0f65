using System;
using System.IO;

namespace FenteVo.IBNTConfig
{
	/// <summary>
	/// This class contains library for paths.
	/// </summary>
	public static class TIBNTPath
	{
		/// <summary>
		/// Each part starts with a backslash, so it can be appended straight to a folder path
		/// without adding a separator.
		/// </summary>
		public const System.String strFentevoPCSuite = "\\FenteVo PC Suite";
		public const System.String strTools = "\\Tools";
		public const System.String strHelp = "\\Help";
		public const System.String strIBNTConfig = "\\IBNTConfig";

		// paths
		private static System.String GetCommonDocumentsFolder()
		{
			return System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDocuments);
		}

		// application data	folder : %PROGRAMDATA%\FenteVo PC Suite\Tools\IBNTConfig
		public static System.String GetIBNTAppDataFldr()
		{
			// With CommonApplicationData as "C:\ProgramData", this gives "C:\ProgramData\FenteVo
			// PC Suite\Tools\IBNTConfig".
			return System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + TIBNTPath.strFentevoPCSuite + TIBNTPath.strTools + TIBNTPath.strIBNTConfig;
		}

		// document folder : "<public documents>\FenteVo PC Suite\Tools\IBNTConfig"
		public static System.String GetIBNTDocFldr()
		{
			return GetCommonDocumentsFolder() + TIBNTPath.strFentevoPCSuite + TIBNTPath.strTools + TIBNTPath.strIBNTConfig;
		}

		// (IBNT) documentation (help) folder : "<public documents>\FenteVo PC Suite\Help"
		public static System.String GetCtrlHelpFldr()
		{
			return GetCommonDocumentsFolder() + TIBNTPath.strFentevoPCSuite + TIBNTPath.strHelp;
		}

		public static System.String GetExeDir()
		{
			// This is the folder of the assembly holding this class, not the current working
			// directory.
			return System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
		}
	}
} // FenteVo.IBNTConfig
