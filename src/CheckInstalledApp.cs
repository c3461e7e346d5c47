/*
 * Passes a URL scheme to a native __Internal plugin function and returns its answer.
 */
using System.Runtime.InteropServices;
public static class CheckInstalledApp
{
	[DllImport("__Internal")]
	private static extern bool CheckURLScheme(string url);
	
	public static bool Check(string urlScheme)
	{
		return CheckURLScheme(urlScheme);
	}
}
