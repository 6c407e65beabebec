/*
 * Loads a binary layout resource into an array of Coord positions, each holding five lists of
 * 16-bit values, and then recentres those positions. load must run before Centering, because
 * Centering reads the coords array that load fills. load passes the header lengths and values
 * through Endian swaps and bytesArrayToInt, and it skips two length-prefixed blocks before reading
 * the coordinate count.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Layout
{
	public class Lock
	{
		public int count;

		public int[] file;
	}

	public class Coord
	{
		public int i;

		public float x;

		public float y;

		public float z;

		public Lock[] d;
	}
	public string name;

	public Coord[] coords;

	public Layout(string name)
	{
		this.name = name;
	}

	/// <summary>
	/// Reads the first two bytes as an unsigned big-endian value, so {0x01, 0x02} gives 258; the
	/// result is never negative.
	/// </summary>
	private int bytesArrayToInt(byte[] bytes)
	{
		int value = 0;
		for (int i = 0; i < 2; i++)
		{
			int shift = (1 - i) * 8;
			value += (bytes[i] & 0xFF) << shift;
		}
		return value;
	}

	public void load()
	{
		TextAsset textAsset = (TextAsset)Resources.Load(name);
		Stream stream = new MemoryStream(textAsset.bytes);
		BinaryReader binaryReader = new BinaryReader(stream);
		ushort firstBlockSize = Endian.SwapUInt16(binaryReader.ReadUInt16());
		// Seeking from the current position skips the block body that follows its 2-byte length.
		stream.Seek(firstBlockSize, SeekOrigin.Current);
		uint secondBlockSize = Endian.SwapUInt32(binaryReader.ReadUInt32());
		stream.Seek(secondBlockSize, SeekOrigin.Current);
		int coordCount = (coords = new Coord[bytesArrayToInt(binaryReader.ReadBytes(2))]).Length;
		for (int i = 0; i < coordCount; i++)
		{
			int gridX = Endian.SwapInt16(binaryReader.ReadInt16());
			int gridY = Endian.SwapInt16(binaryReader.ReadInt16());
			int layer = Endian.SwapInt16(binaryReader.ReadInt16());
			Coord coord = (coords[i] = new Coord());
			coord.i = i;
			// layer is the stack layer. Each layer shifts by 6 grid units right and 6 up, and moves
			// 5 towards the camera. For example, x=2 on layer 1 gives (2+6)*1.725 = 13.8.
			coord.x = (gridX + layer * 6) * 1.725f;
			coord.y = (gridY - layer * 6) * 1.778f;
			coord.z = -layer * 5f;
			coord.d = new Lock[6];
			// Each of the five lists is a count byte followed by that many 2-byte values.
			for (int j = 0; j < 5; j++)
			{
				int lockCount = binaryReader.ReadByte();
				coord.d[j] = new Lock();
				coord.d[j].count = lockCount;
				coord.d[j].file = new int[lockCount];
				for (int k = 0; k < lockCount; k++)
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
		List<float> xValues = new List<float>();
		List<float> yValues = new List<float>();
		float medianX = 0f;
		float medianY = 0f;
		for (int i = 0; i < coords.Length; i++)
		{
			if (!xValues.Contains(coords[i].x))
			{
				xValues.Add(coords[i].x);
			}
			if (!yValues.Contains(coords[i].y))
			{
				yValues.Add(coords[i].y);
			}
		}
		xValues.Sort((float x1, float x2) => x1.CompareTo(x2));
		yValues.Sort((float y1, float y2) => y1.CompareTo(y2));
		// Duplicates were dropped first, so this median is over distinct values; with an even
		// count the lower middle is taken, so four values pick index 1.
		medianX = ((xValues.Count % 2 == 0) ? xValues[xValues.Count / 2 - 1] : xValues[xValues.Count / 2]);
		medianY = ((yValues.Count % 2 == 0) ? yValues[yValues.Count / 2 - 1] : yValues[yValues.Count / 2]);
		foreach (Coord coord in coords)
		{
			coord.x -= medianX;
			coord.y -= medianY;
			// When the flag is false, every y is raised by 89 after centering.
			if (!GlobalVariables.instance.RemoveAdd.val)
			{
				coord.y += 89f;
			}
		}
	}
}
