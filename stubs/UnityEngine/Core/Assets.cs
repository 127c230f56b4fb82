// Stand-in for Unity's asset types UnityEngine.Texture, Texture2D, Sprite and TextAsset: no pixels are kept; a texture knows
// its size (read from a PNG/JPEG header), a sprite its name, a text asset its text.
using System;
using System.Text;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal int _width;
		internal int _height;

		public int width => _width;
		public int height => _height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			_width = width;
			_height = height;
		}

		// reads the image size from the PNG or JPEG header; false if the data is neither
		public bool LoadImage(byte[] data)
		{
			if (!ImageSize(data, out int w, out int h)) return false;
			_width = w;
			_height = h;
			return true;
		}

		internal static bool ImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null) return false;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == (byte)'P' && d[2] == (byte)'N' && d[3] == (byte)'G')
			{
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return true;
			}
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF) { i++; continue; }
					byte marker = d[i + 1];
					int len = (d[i + 2] << 8) | d[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						h = (d[i + 5] << 8) | d[i + 6];
						w = (d[i + 7] << 8) | d[i + 8];
						return true;
					}
					i += 2 + len;
				}
				return true;
			}
			return false;
		}
	}

	public class Sprite : Object
	{
		internal Sprite() { }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
	}

	public class TextAsset : Object
	{
		readonly byte[] _bytes;

		internal TextAsset(byte[] bytes)
		{
			_bytes = bytes ?? Array.Empty<byte>();
		}

		public string text
		{
			get
			{
				int skip = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(_bytes, skip, _bytes.Length - skip);
			}
		}
		public override string ToString() => text;
	}
}
