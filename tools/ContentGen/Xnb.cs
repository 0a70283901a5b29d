using System;
using System.IO;
using System.Text;

namespace ContentGen
{
	/// <summary>
	/// Writes uncompressed XNB files the way MonoGame's ContentManager reads them: "XNB", platform
	/// 'w', version 5, flags 0, file size, the type reader table, no shared resources, then the
	/// primary object (starting with its 1-based type reader index).
	/// </summary>
	public static class Xnb
	{
		public const string Texture2DReader = "Microsoft.Xna.Framework.Content.Texture2DReader, Microsoft.Xna.Framework.Graphics, Version=4.0.0.0, Culture=neutral, PublicKeyToken=842cf8be1de50553";
		public const string SpriteFontReader = "Microsoft.Xna.Framework.Content.SpriteFontReader, Microsoft.Xna.Framework.Graphics, Version=4.0.0.0, Culture=neutral, PublicKeyToken=842cf8be1de50553";
		public const string EffectReader = "Microsoft.Xna.Framework.Content.EffectReader, Microsoft.Xna.Framework.Graphics, Version=4.0.0.0, Culture=neutral, PublicKeyToken=842cf8be1de50553";
		public const string RectangleListReader = "Microsoft.Xna.Framework.Content.ListReader`1[[Microsoft.Xna.Framework.Rectangle, Microsoft.Xna.Framework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=842cf8be1de50553]]";
		public const string RectangleReader = "Microsoft.Xna.Framework.Content.RectangleReader";
		public const string CharListReader = "Microsoft.Xna.Framework.Content.ListReader`1[[System.Char, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089]]";
		public const string CharReader = "Microsoft.Xna.Framework.Content.CharReader";
		public const string Vector3ListReader = "Microsoft.Xna.Framework.Content.ListReader`1[[Microsoft.Xna.Framework.Vector3, Microsoft.Xna.Framework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=842cf8be1de50553]]";
		public const string Vector3Reader = "Microsoft.Xna.Framework.Content.Vector3Reader";

		/// <summary>
		/// Writes outDir/assetName.xnb. writeObject writes the primary object, reader index first.
		/// </summary>
		public static void Write(string outDir, string assetName, string[] readers, Action<BinaryWriter> writeObject)
		{
			MemoryStream body = new MemoryStream();
			BinaryWriter w = new BinaryWriter(body, Encoding.UTF8);
			w.Write7BitEncodedInt(readers.Length);
			foreach (string reader in readers)
			{
				w.Write(reader);
				w.Write(0);
			}
			w.Write7BitEncodedInt(0);
			writeObject(w);
			w.Flush();

			string path = Path.Combine(outDir, assetName.Replace('\\', '/') + ".xnb");
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using (BinaryWriter f = new BinaryWriter(File.Create(path)))
			{
				f.Write(new byte[] { (byte)'X', (byte)'N', (byte)'B', (byte)'w', 5, 0 });
				f.Write((int)(10 + body.Length));
				f.Write(body.ToArray());
			}
		}

		/// <summary>
		/// A Texture2D body (after its reader index): SurfaceFormat.Color, one mip level.
		/// </summary>
		public static void WriteTexture(BinaryWriter w, int width, int height, byte[] rgba)
		{
			w.Write(0);
			w.Write(width);
			w.Write(height);
			w.Write(1);
			w.Write(rgba.Length);
			w.Write(rgba);
		}
	}
}
