using System.IO;

namespace WorkAround.IO
{
	/// <summary>
	/// Text files for the caches: ReadAllText gives null rather than throwing when the file cannot be
	/// read, and WriteAllText makes the folder first.
	/// </summary>
	public static class File
	{
		public static string ReadAllText(string path)
		{
			try
			{
				return System.IO.File.ReadAllText(path);
			}
			catch (IOException)
			{
				return null;
			}
			catch (System.UnauthorizedAccessException)
			{
				return null;
			}
		}

		public static void WriteAllText(string path, string contents)
		{
			string dir = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(dir))
				Directory.CreateDirectory(dir);
			System.IO.File.WriteAllText(path, contents);
		}
	}
}
