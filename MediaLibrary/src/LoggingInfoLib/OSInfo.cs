/*
 * Reads the Windows product name and edition from the registry's CurrentVersion key.
 */
using System;
using Microsoft.Win32;

namespace Windows_Version_Edition
{
	public static class OSInfo
	{
		private const string CurrentVersionKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion";

		public static string Name
		{
			// Falls back to the Environment.OSVersion text when the value is absent or not a
			// string.
			get { return Registry.GetValue(CurrentVersionKey, "ProductName", null) as string ?? Environment.OSVersion.VersionString; }
		}

		public static string Edition
		{
			get { return Registry.GetValue(CurrentVersionKey, "EditionID", null) as string ?? String.Empty; }
		}
	}
}
