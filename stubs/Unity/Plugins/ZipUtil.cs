// Stand-in for the UnityZip plug-in's ZipUtil, handing on to System.IO.Compression.ZipFile.
using System.IO.Compression;

public static class ZipUtil
{
	public static void Unzip(string zipFilePath, string location) => ZipFile.ExtractToDirectory(zipFilePath, location, true);
}
