using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace ContentGen
{
	/// <summary>
	/// Flat, opaque placeholder textures: one colour each, picked from a hash of the asset name.
	/// The names come from the code's own Content.Load calls (CodeTextures), the resource maps
	/// and comic XML under Content/, and tools/ContentGen/texture-sizes.txt.
	/// </summary>
	public static class Textures
	{
		public const int DefaultSize = 64;

		/// <summary>
		/// Every texture name the code loads by literal, with the size its draw calls need
		/// (0, 0 = DefaultSize). A new Content.Load&lt;Texture2D&gt;("...") in src goes here.
		/// </summary>
		static readonly (string Name, int Width, int Height)[] CodeTextures = new (string, int, int)[]
		{
			("Controller/xboxControllerButtonA", 0, 0),
			("Controller/xboxControllerButtonB", 0, 0),
			("Controller/xboxControllerButtonX", 0, 0),
			("Controller/xboxControllerButtonY", 0, 0),
			("Controller/xboxControllerBack", 0, 0),
			("UI/Arrow", 0, 0),
			("UI/player1Placeholder", 0, 0),
			("UI/player2Placeholder", 0, 0),
			("UI/BombPlaceholder", 0, 0),
			("UI/redTab", 0, 0),
			("UI/blueTab", 0, 0),
			("UI/grayTab", 0, 0),
			("UI/lockedTab", 0, 0),
			// Dialog panel (drawn into its panel rectangle) and the portraits (height capped by
			// their width, width kept in proportion).
			("UI/Dialog/dialog", 512, 128),
			("UI/Dialog/kim", 256, 384),
			("UI/Dialog/Julie", 256, 384),
			("UI/Dialog/kraw", 256, 384),
			("UI/Dialog/spider", 256, 384),
			("UI/Dialog/tank", 256, 384),
			("Misc/WikiPane", 400, 400),
			// Intro image: scaled to the screen height minus 150, keeping its aspect.
			("Menu/pelsaro", 512, 256),
			("Menu/new-menu", 640, 360),
			("Menu/37-days", 583, 117),
			("Menu/to-die", 263, 48),
			("Menu/gradient", 256, 256),
			// Corners are cut with source rectangles (200, 0, 200, 200) and (0, 0, 200, 200).
			("Menu/TitleSafeAreaEdge", 400, 200),
			// Bars are drawn at their own size behind each 40-pixel menu line.
			("Menu/menu-bar", 360, 40),
			("Menu/menu-bar-select", 360, 40),
			("Menu/playerIco1", 0, 0),
			("Menu/playerIco2", 0, 0),
			("Menu/con_front_ortho", 0, 0),
		};

		public static void Write(string outDir, string contentDir)
		{
			Dictionary<string, (int Width, int Height)> textures = new Dictionary<string, (int, int)>();
			foreach (var t in CodeTextures)
			{
				textures[t.Name] = (t.Width, t.Height);
			}
			for (int i = 1; i <= 8; i++)
			{
				textures["UI/loading/loading" + i] = (256, 256);
			}
			foreach (string name in ResourceMapTextures(contentDir).Concat(ContentXmlTextures(contentDir)))
			{
				if (!textures.ContainsKey(name)) { textures[name] = (0, 0); }
			}
			// texture-sizes.txt: "ContentPath Width Height"; a listed path is made even if nothing
			// else names it.
			string sizesFile = Path.Combine(AppContext.BaseDirectory, "texture-sizes.txt");
			if (File.Exists(sizesFile))
			{
				foreach (string line in File.ReadAllLines(sizesFile))
				{
					string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
					if (parts.Length != 3 || parts[0].StartsWith("#")) { continue; }
					textures[parts[0]] = (int.Parse(parts[1]), int.Parse(parts[2]));
				}
			}

			foreach (var t in textures)
			{
				int width = t.Value.Width > 0 ? t.Value.Width : DefaultSize;
				int height = t.Value.Height > 0 ? t.Value.Height : DefaultSize;
				byte[] rgba = Flat(width, height, ColorOf(t.Key));
				Xnb.Write(outDir, t.Key, new[] { Xnb.Texture2DReader }, w =>
				{
					w.Write7BitEncodedInt(1);
					Xnb.WriteTexture(w, width, height, rgba);
				});
			}
			Console.WriteLine("ContentGen: {0} textures", textures.Count);
		}

		/// <summary>
		/// The content paths in Content/Resources/*.xml resource maps: a SerializableDictionary of
		/// asset name to a dictionary of image name to content path.
		/// </summary>
		static IEnumerable<string> ResourceMapTextures(string contentDir)
		{
			string dir = Path.Combine(contentDir, "Resources");
			if (!Directory.Exists(dir)) { yield break; }
			foreach (string file in Directory.GetFiles(dir, "*.xml"))
			{
				XElement root = XDocument.Load(file).Root;
				if (root.Name.LocalName != "dictionary") { continue; }
				foreach (XElement inner in root.Elements("item").Elements("value").Elements("dictionary"))
				{
					foreach (XElement path in inner.Elements("item").Elements("value").Elements("string"))
					{
						yield return path.Value.Trim();
					}
				}
			}
		}

		/// <summary>
		/// Textures other XML under Content/ names. Comic objects (ObjectType Image) load
		/// "folder of the comic XML" + ObjectName. Other kinds of reference can be added here.
		/// </summary>
		static IEnumerable<string> ContentXmlTextures(string contentDir)
		{
			if (!Directory.Exists(contentDir)) { yield break; }
			foreach (string file in Directory.GetFiles(contentDir, "*.xml", SearchOption.AllDirectories))
			{
				string folder = Path.GetRelativePath(contentDir, Path.GetDirectoryName(file)).Replace('\\', '/');
				XDocument doc;
				try { doc = XDocument.Load(file); }
				catch (System.Xml.XmlException) { continue; }
				foreach (XElement e in doc.Descendants())
				{
					XElement type = e.Element(e.Name.Namespace + "ObjectType");
					XElement name = e.Element(e.Name.Namespace + "ObjectName");
					if (type != null && name != null && type.Value.Trim() == "Image")
					{
						yield return (folder == "." ? "" : folder + "/") + name.Value.Trim();
					}
				}
			}
		}

		/// <summary>
		/// A mid-dark colour from the name's hash (FNV-1a), so light text stays readable on it and
		/// different screens look different.
		/// </summary>
		static (byte R, byte G, byte B) ColorOf(string name)
		{
			uint h = 2166136261;
			foreach (char c in name)
			{
				h = (h ^ c) * 16777619;
			}
			return ((byte)(48 + (h & 0x7F)), (byte)(48 + ((h >> 8) & 0x7F)), (byte)(48 + ((h >> 16) & 0x7F)));
		}

		static byte[] Flat(int width, int height, (byte R, byte G, byte B) c)
		{
			byte[] rgba = new byte[width * height * 4];
			for (int i = 0; i < rgba.Length; i += 4)
			{
				rgba[i] = c.R;
				rgba[i + 1] = c.G;
				rgba[i + 2] = c.B;
				rgba[i + 3] = 255;
			}
			return rgba;
		}
	}
}
