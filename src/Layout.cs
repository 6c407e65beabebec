public class Layout
{
	public class Lock
	{
		public int count;

		public global::System.Int32[] file;
	}

	public class Coord
	{
		public int i;

		public float x;

		public float y;

		public float z;

		public global::Layout.Lock[] d;
	}
	public global::System.String name;

	public global::Layout.Coord[] coords;

	public Layout(global::System.String name)
	{
		this.name = name;
	}

	private global::System.Int32 bytesArrayToInt(byte[] array)
	{
		global::System.Int32 num = 0;
		for (global::System.Int32 i = 0; i < 2; i++)
		{
			// Two bytes as a big-endian unsigned value from 0 to 65535, e.g. {0x01, 0x02} gives
			// 258.
			global::System.Int32 shift = (1 - i) * 8;
			num += (array[i] & 0xFF) << shift;
		}
		return num;
	}

	public void load()
	{
		global::UnityEngine.TextAsset textAsset = (global::UnityEngine.TextAsset)global::UnityEngine.Resources.Load(name);
		global::System.IO.Stream stream = new global::System.IO.MemoryStream(textAsset.bytes);
		global::System.IO.BinaryReader binaryReader = new global::System.IO.BinaryReader(stream);
		global::System.UInt16 num = Endian.SwapUInt16(binaryReader.ReadUInt16());
		// Skips a block whose byte length is the big-endian UInt16 just read. The next block is
		// skipped the same way using a UInt32 length.
		stream.Seek(num, global::System.IO.SeekOrigin.Current);
		global::System.UInt32 num2 = Endian.SwapUInt32(binaryReader.ReadUInt32());
		stream.Seek(num2, global::System.IO.SeekOrigin.Current);
		global::System.Int32 num3 = (coords = new global::Layout.Coord[bytesArrayToInt(binaryReader.ReadBytes(2))]).Length;
		for (global::System.Int32 i = 0; i < num3; i++)
		{
			global::System.Int32 num4 = Endian.SwapInt16(binaryReader.ReadInt16());
			global::System.Int32 num5 = Endian.SwapInt16(binaryReader.ReadInt16());
			global::System.Int32 num6 = Endian.SwapInt16(binaryReader.ReadInt16());
			Coord coord = (coords[i] = new global::Layout.Coord());
			coord.i = i;
			// num6 is the stack layer. Each layer shifts by 6 grid units right and 6 up, and moves
			// 5 towards the camera. For example, x=2 on layer 1 gives (2+6)*1.725 = 13.8.
			coord.x = (num4 + num6 * 6) * 1.725f;
			coord.y = (num5 - num6 * 6) * 1.778f;
			coord.z = -num6 * 5f;
			coord.d = new global::Layout.Lock[6];
			for (global::System.Int32 j = 0; j < 5; j++)
			{
				global::System.Int32 num7 = binaryReader.ReadByte();
				coord.d[j] = new global::Layout.Lock();
				coord.d[j].count = num7;
				coord.d[j].file = new global::System.Int32[num7];
				for (global::System.Int32 k = 0; k < num7; k++)
				{
					coord.d[j].file[k] = bytesArrayToInt(binaryReader.ReadBytes(2));
				}
			}
		}
		binaryReader.Close();
		stream.Close();
	}

	public void Centering()
	{
		global::System.Collections.Generic.List<float> list = new global::System.Collections.Generic.List<float>();
		global::System.Collections.Generic.List<float> list2 = new global::System.Collections.Generic.List<float>();
		float num = 0f;
		float num2 = 0f;
		for (global::System.Int32 i = 0; i < coords.Length; i++)
		{
			if (!list.Contains(coords[i].x))
			{
				list.Add(coords[i].x);
			}
			if (!list2.Contains(coords[i].y))
			{
				list2.Add(coords[i].y);
			}
		}
		list.Sort((float x1, float x2) => x1.CompareTo(x2));
		list2.Sort((float y1, float y2) => y1.CompareTo(y2));
		// The median of the distinct values, taking the lower middle one for an even count. This
		// throws when coords is empty.
		num = ((list.Count % 2 == 0) ? list[list.Count / 2 - 1] : list[list.Count / 2]);
		num2 = ((list2.Count % 2 == 0) ? list2[list2.Count / 2 - 1] : list2[list2.Count / 2]);
		Coord[] array = coords;
		foreach (global::Layout.Coord coord in array)
		{
			coord.x -= num;
			coord.y -= num2;
			// The 89-unit shift applies only while RemoveAdd.val is false.
			if (!GlobalVariables.instance.RemoveAdd.val)
			{
				coord.y += 89f;
			}
		}
	}
}
