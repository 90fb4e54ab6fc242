// Stand-in for UnityEngine.Application: scene loads go to the player loop; Quit ends the host's run; a screenshot is a blank PNG.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public enum SystemLanguage { English, French }

	public static class Application
	{
		public static int targetFrameRate = -1;
		/// <summary>
		/// This is a settable field fixed at English here. In Unity it is read-only and follows the
		/// operating system's language, so unless it is set, SplashIntro's first launch stores
		/// "en".
		/// </summary>
		public static SystemLanguage systemLanguage = SystemLanguage.English;

		public static void LoadLevel(string name) { PlayerLoop.RequestLoad(name); }
		public static void Quit() { PlayerLoop.quit = true; }

		// Writes a blank (black) PNG of the screen's size: nothing is drawn here.
		public static void CaptureScreenshot(string filename)
		{
			int w = Screen.width, h = Screen.height;
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + w * 3];
				for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
			}
			byte[] header = new byte[13];
			BigEndian(header, 0, (uint)w);
			BigEndian(header, 4, (uint)h);
			header[8] = 8;
			header[9] = 2;
			using (FileStream f = File.Create(filename))
			{
				f.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
				Chunk(f, "IHDR", header);
				Chunk(f, "IDAT", raw.ToArray());
				Chunk(f, "IEND", new byte[0]);
			}
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] b = new byte[12 + data.Length];
			BigEndian(b, 0, (uint)data.Length);
			Encoding.ASCII.GetBytes(type).CopyTo(b, 4);
			data.CopyTo(b, 8);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			BigEndian(b, 8 + data.Length, ~crc);
			s.Write(b, 0, b.Length);
		}

		static void BigEndian(byte[] b, int at, uint v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}
	}
}
