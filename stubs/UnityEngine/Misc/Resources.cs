// Stand-in for Unity's Resources and TextAsset (UnityEngine): Load reads the files under the
// `Resources` folder next to the program (the path as given, else the path with any extension) and
// hands each back as a TextAsset.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path)
		{
			string file = Find(path);
			if (file == null) return null;
			return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
		}

		static string Find(string path)
		{
			if (string.IsNullOrEmpty(path)) return null;
			string full = Path.Combine(Root, path.Replace('/', Path.DirectorySeparatorChar));
			if (File.Exists(full)) return full;
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			string[] matches = Directory.GetFiles(dir, Path.GetFileName(full) + ".*");
			Array.Sort(matches, StringComparer.Ordinal);
			return matches.Length > 0 ? matches[0] : null;
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

		public byte[] bytes => (byte[])m_Bytes.Clone();

		public string text
		{
			get
			{
				int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
			}
		}
	}
}
