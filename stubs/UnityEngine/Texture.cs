// Stand-in for Unity's Texture, Texture2D, RenderTexture, WebCamTexture and Sprite (engine not on this machine): textures hold real pixels, rows bottom-up.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Texture2D edits its pixel array directly, and EncodeToPNG and LoadImage pass it through the
	/// Png codec, which writes the top row first and flips rows back when decoding.
	/// </summary>
	public enum TextureFormat { RGB24 = 3 }

	public class Texture : Object
	{
		internal int mW, mH;
		internal Color32[] mPx = new Color32[0];
		public virtual int width { get { return mW; } }
		public virtual int height { get { return mH; } }

		// A blank texture is opaque white.
		internal void Alloc(int w, int h)
		{
			mW = Math.Max(w, 0); mH = Math.Max(h, 0);
			mPx = new Color32[mW * mH];
			Fill(new Color32(255, 255, 255, 255));
		}
		internal void Fill(Color32 c) { for (int i = 0; i < mPx.Length; i++) mPx[i] = c; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { Alloc(width, height); }
		/// <summary>
		/// The format and mipmap arguments are ignored: every texture holds Color32 pixels with no
		/// mip levels, unlike Unity, where they set how it is stored.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { Alloc(width, height); }

		int Idx(int x, int y) { return Mathf.Clamp(y, 0, mH - 1) * mW + Mathf.Clamp(x, 0, mW - 1); }
		public Color GetPixel(int x, int y) { return mPx.Length == 0 ? Color.clear : (Color)mPx[Idx(x, y)]; }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < mW && y < mH) mPx[y * mW + x] = c; }
		public Color32[] GetPixels32() { return (Color32[])mPx.Clone(); }
		public void SetPixels32(Color32[] px)
		{
			if (px.Length != mPx.Length) throw new ArgumentException("SetPixels32: wrong pixel count");
			Array.Copy(px, mPx, px.Length);
		}
		/// <summary>
		/// Does nothing here, since written pixels are already what is read; Unity uploads them to
		/// the GPU.
		/// </summary>
		public void Apply() { }

		// Copies from RenderTexture.active (the screen when none: blank).
		public void ReadPixels(Rect src, int dx, int dy)
		{
			Texture s = RenderTexture.active;
			for (int y = 0; y < (int)src.height; y++)
				for (int x = 0; x < (int)src.width; x++)
				{
					int sx = (int)src.x + x, sy = (int)src.y + y;
					Color32 c = s != null && sx < s.mW && sy < s.mH ? s.mPx[sy * s.mW + sx] : new Color32(0, 0, 0, 255);
					SetPixel(dx + x, dy + y, c);
				}
		}

		public byte[] EncodeToPNG() { return Png.Encode(mW, mH, mPx); }

		// Reads a PNG (8-bit, not interlaced); anything else leaves the texture as it was and answers false.
		public bool LoadImage(byte[] data)
		{
			int w, h;
			Color32[] px = Png.Decode(data, out w, out h);
			if (px == null) return false;
			mW = w; mH = h; mPx = px;
			return true;
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		/// <summary>
		/// The depth argument is ignored here; in Unity it sets the depth buffer's bits.
		/// </summary>
		public RenderTexture(int width, int height, int depth) { Alloc(width, height); Fill(new Color32(0, 0, 0, 0)); }
		public void Release() { }
	}

	public struct WebCamDevice
	{
		public string name;
		public bool isFrontFacing;
	}

	// This machine has one front-facing stand-in camera; a texture made for a name shows black frames of the asked size while playing.
	public class WebCamTexture : Texture
	{
		int mReqW, mReqH;
		public static WebCamDevice[] devices { get { return new[] { new WebCamDevice { name = "Front Camera", isFrontFacing = true } }; } }
		public bool isPlaying { get; private set; }
		public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
		{
			mReqW = requestedWidth; mReqH = requestedHeight;
			Alloc(16, 16);
		}
		public void Play() { if (!isPlaying) { Alloc(mReqW, mReqH); Fill(new Color32(0, 0, 0, 255)); } isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Sprite : Object
	{
		public Rect rect { get; private set; }
		public Sprite() { }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			// Texture and pivot are not kept, only the rect and the texture's name, unlike Unity,
			// whose sprite refers to its texture.
			return new Sprite { rect = rect, name = texture != null ? texture.name : "" };
		}
	}

	static class Png
	{
		static readonly byte[] Sig = { 137, 80, 78, 71, 13, 10, 26, 10 };
		static uint[] sCrc;

		static uint Crc(byte[] b, int off, int len)
		{
			if (sCrc == null)
			{
				sCrc = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					sCrc[n] = c;
				}
			}
			uint r = 0xFFFFFFFFu;
			for (int i = off; i < off + len; i++) r = sCrc[(r ^ b[i]) & 0xFF] ^ (r >> 8);
			return r ^ 0xFFFFFFFFu;
		}

		static void Be(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
		static int Be(byte[] b, int i) { return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3]; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] b = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type, 0, 4, b, 0);
			Array.Copy(data, 0, b, 4, data.Length);
			Be(s, (uint)data.Length); s.Write(b, 0, b.Length); Be(s, Crc(b, 0, b.Length));
		}

		public static byte[] Encode(int w, int h, Color32[] px)
		{
			MemoryStream hdr = new MemoryStream();
			Be(hdr, (uint)w); Be(hdr, (uint)h);
			hdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + w * 4];
				for (int y = h - 1; y >= 0; y--)
				{
					for (int x = 0; x < w; x++)
					{
						Color32 c = px[y * w + x];
						row[1 + x * 4] = c.r; row[2 + x * 4] = c.g; row[3 + x * 4] = c.b; row[4 + x * 4] = c.a;
					}
					zs.Write(row, 0, row.Length);
				}
			}
			MemoryStream o = new MemoryStream();
			o.Write(Sig, 0, 8);
			Chunk(o, "IHDR", hdr.ToArray()); Chunk(o, "IDAT", z.ToArray()); Chunk(o, "IEND", new byte[0]);
			return o.ToArray();
		}

		public static Color32[] Decode(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null || d.Length < 8) return null;
			for (int i = 0; i < 8; i++) if (d[i] != Sig[i]) return null;
			int depth = 0, type = 0, inter = 0, p = 8;
			byte[] pal = null, trns = null;
			MemoryStream idat = new MemoryStream();
			while (p + 8 <= d.Length)
			{
				int len = Be(d, p);
				string t = Encoding.ASCII.GetString(d, p + 4, 4);
				int s = p + 8;
				if (len < 0 || s + len > d.Length) return null;
				if (t == "IHDR") { w = Be(d, s); h = Be(d, s + 4); depth = d[s + 8]; type = d[s + 9]; inter = d[s + 12]; }
				else if (t == "PLTE") { pal = new byte[len]; Array.Copy(d, s, pal, 0, len); }
				else if (t == "tRNS") { trns = new byte[len]; Array.Copy(d, s, trns, 0, len); }
				else if (t == "IDAT") idat.Write(d, s, len);
				else if (t == "IEND") break;
				p = s + len + 4;
			}
			int ch = type == 0 ? 1 : type == 2 ? 3 : type == 3 ? 1 : type == 4 ? 2 : type == 6 ? 4 : 0;
			if (depth != 8 || inter != 0 || ch == 0 || w <= 0 || h <= 0 || (type == 3 && pal == null)) return null;
			int stride = w * ch;
			byte[] raw = new byte[(stride + 1) * h];
			try
			{
				idat.Position = 0;
				using (ZLibStream zs = new ZLibStream(idat, CompressionMode.Decompress))
				{
					int n = 0, r;
					while (n < raw.Length && (r = zs.Read(raw, n, raw.Length - n)) > 0) n += r;
					if (n < raw.Length) return null;
				}
			}
			catch (InvalidDataException) { return null; }
			byte[] cur = new byte[stride], prev = new byte[stride];
			Color32[] px = new Color32[w * h];
			for (int y = 0; y < h; y++)
			{
				int f = raw[y * (stride + 1)];
				for (int i = 0; i < stride; i++)
				{
					int x = raw[y * (stride + 1) + 1 + i], a = i >= ch ? cur[i - ch] : 0, b = prev[i], c = i >= ch ? prev[i - ch] : 0;
					if (f == 1) x += a;
					else if (f == 2) x += b;
					else if (f == 3) x += (a + b) / 2;
					else if (f == 4)
					{
						int pp = a + b - c, pa = Math.Abs(pp - a), pb = Math.Abs(pp - b), pc = Math.Abs(pp - c);
						x += pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
					}
					cur[i] = (byte)x;
				}
				int o = (h - 1 - y) * w;
				for (int x = 0; x < w; x++)
				{
					int k = x * ch;
					if (type == 0) px[o + x] = new Color32(cur[k], cur[k], cur[k], 255);
					else if (type == 4) px[o + x] = new Color32(cur[k], cur[k], cur[k], cur[k + 1]);
					else if (type == 2) px[o + x] = new Color32(cur[k], cur[k + 1], cur[k + 2], 255);
					else if (type == 6) px[o + x] = new Color32(cur[k], cur[k + 1], cur[k + 2], cur[k + 3]);
					else
					{
						int e = cur[k] * 3;
						if (e + 2 >= pal.Length) return null;
						px[o + x] = new Color32(pal[e], pal[e + 1], pal[e + 2], trns != null && cur[k] < trns.Length ? trns[cur[k]] : (byte)255);
					}
				}
				byte[] tmp = prev; prev = cur; cur = tmp;
			}
			return px;
		}
	}
}
