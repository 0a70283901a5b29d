/*
 * Builds each listed SpriteFont .xnb from one shared character set. Write gathers characters
 * 32..126 plus the printable non-ASCII characters in the XML text under contentDir, drops those
 * the font has no glyph for, and passes the list to WriteFont once per size. WriteFont measures
 * and rasterises each glyph at that size, packs the glyphs into rows of a 512-wide atlas, and
 * writes the texture, bounds, cropping, characters, spacing and kerning in the order the
 * SpriteFont reader expects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbTrueTypeSharp;

namespace ContentGen
{
	/// <summary>
	/// SpriteFonts rasterised from DejaVu Sans with StbTrueTypeSharp: premultiplied white glyphs on
	/// a transparent atlas, characters 32..126 plus any other character the text under Content/
	/// uses; unknown characters draw as '?'.
	/// </summary>
	public static class Fonts
	{
		const string FontFile = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";
		const int AtlasWidth = 512;

		/// <summary>
		/// Font name and pixel height (ascent to descent), as each font is used: menu lines are 40
		/// pixels apart, title lines 60, dialog and HUD text is small.
		/// </summary>
		static readonly (string Name, float PixelHeight)[] FontList = new (string, float)[]
		{
			("Fonts/DialogFont", 20),
			("Fonts/GUIFont", 20),
			("Fonts/MenuFontLarge", 28),
			("Fonts/MenuFontSmall", 20),
			("Fonts/TitleFont", 60),
		};

		public static void Write(string outDir, string contentDir)
		{
			SortedSet<char> chars = new SortedSet<char>();
			// SortedSet keeps the characters unique and ascending, and every glyph list inherits
			// that order.
			for (char c = ' '; c <= '~'; c++) { chars.Add(c); }
			if (Directory.Exists(contentDir))
			{
				foreach (string file in Directory.GetFiles(contentDir, "*.xml", SearchOption.AllDirectories))
				{
					foreach (char c in File.ReadAllText(file))
					{
						// Surrogates are skipped because a lone char cannot name a code point
						// above U+FFFF, and control characters such as newlines need no glyph.
						if (c > '~' && !char.IsControl(c) && !char.IsSurrogate(c)) { chars.Add(c); }
					}
				}
			}

			StbTrueType.stbtt_fontinfo font = StbTrueType.CreateFont(File.ReadAllBytes(FontFile), 0);
			foreach (var f in FontList)
			{
				// Glyph index 0 means the font lacks the character; space is kept regardless.
				WriteFont(outDir, f.Name, font, f.PixelHeight, chars.Where(c => StbTrueType.stbtt_FindGlyphIndex(font, c) != 0 || c == ' ').ToList());
			}
			Console.WriteLine("ContentGen: {0} fonts, {1} characters", FontList.Length, chars.Count);
		}

		struct Glyph
		{
			public char Char;
			public int X, Y, Width, Height;
			public int OffsetY;
			public float LeftBearing, RightBearing;
			public byte[] Coverage;
		}

		static unsafe void WriteFont(string outDir, string name, StbTrueType.stbtt_fontinfo font, float pixelHeight, List<char> chars)
		{
			float scale = StbTrueType.stbtt_ScaleForPixelHeight(font, pixelHeight);
			int ascent, descent, lineGap;
			StbTrueType.stbtt_GetFontVMetrics(font, &ascent, &descent, &lineGap);
			// Rounded up: with scale 0.01 and an ascent of 1901 units the baseline is ceil(19.01)
			// = 20 pixels below the line top.
			int baseline = (int)Math.Ceiling(ascent * scale);
			int lineSpacing = (int)Math.Ceiling((ascent - descent + lineGap) * scale);

			// Rasterise and pack the glyphs in rows, one pixel apart.
			List<Glyph> glyphs = new List<Glyph>();
			int x = 1, y = 1, rowHeight = 0;
			foreach (char c in chars)
			{
				int advance, lsb, x0, y0, x1, y1;
				StbTrueType.stbtt_GetCodepointHMetrics(font, c, &advance, &lsb);
				StbTrueType.stbtt_GetCodepointBitmapBox(font, c, scale, scale, &x0, &y0, &x1, &y1);
				// y0 is negative above the baseline, so a box starting 14 pixels above a baseline
				// of 20 sits 6 pixels below the line top.
				Glyph g = new Glyph { Char = c, Width = x1 - x0, Height = y1 - y0, OffsetY = baseline + y0 };
				g.Coverage = new byte[g.Width * g.Height];
				if (g.Width > 0 && g.Height > 0)
				{
					fixed (byte* p = g.Coverage)
					{
						StbTrueType.stbtt_MakeCodepointBitmap(font, p, g.Width, g.Height, g.Width, scale, scale, c);
					}
				}
				g.LeftBearing = x0;
				// Makes LeftBearing + Width + RightBearing equal the scaled advance, so the pen
				// moves by the font's own advance.
				g.RightBearing = advance * scale - x0 - g.Width;
				// Wraps when the glyph and its one-pixel gap would pass the right edge; the next
				// row starts one pixel below the tallest glyph of the row.
				if (x + g.Width + 1 > AtlasWidth)
				{
					x = 1;
					y += rowHeight + 1;
					rowHeight = 0;
				}
				g.X = x;
				g.Y = y;
				x += g.Width + 1;
				rowHeight = Math.Max(rowHeight, g.Height);
				glyphs.Add(g);
			}
			int atlasHeight = 1;
			// Rounded up to a power of two: if the last row ends at 71, the atlas is 128 high.
			while (atlasHeight < y + rowHeight + 1) { atlasHeight *= 2; }

			byte[] rgba = new byte[AtlasWidth * atlasHeight * 4];
			foreach (Glyph g in glyphs)
			{
				for (int row = 0; row < g.Height; row++)
				{
					for (int col = 0; col < g.Width; col++)
					{
						byte a = g.Coverage[row * g.Width + col];
						int i = ((g.Y + row) * AtlasWidth + g.X + col) * 4;
						// Premultiplied white: each colour channel equals the coverage alpha.
						rgba[i] = rgba[i + 1] = rgba[i + 2] = rgba[i + 3] = a;
					}
				}
			}

			string[] readers = new[]
			{
				Xnb.SpriteFontReader, Xnb.Texture2DReader,
				Xnb.RectangleListReader, Xnb.RectangleReader,
				Xnb.CharListReader, Xnb.CharReader,
				Xnb.Vector3ListReader, Xnb.Vector3Reader,
			};
			Xnb.Write(outDir, name, readers, w =>
			{
				// Reader indices are 1-based positions in readers: 1 SpriteFont, 2 Texture2D, 3
				// rectangle list, 5 char list, 7 Vector3 list.
				w.Write7BitEncodedInt(1);
				w.Write7BitEncodedInt(2);
				Xnb.WriteTexture(w, AtlasWidth, atlasHeight, rgba);
				// Glyph bounds in the atlas.
				w.Write7BitEncodedInt(3);
				w.Write(glyphs.Count);
				foreach (Glyph g in glyphs)
				{
					w.Write(g.X); w.Write(g.Y); w.Write(g.Width); w.Write(g.Height);
				}
				// Cropping: where the bitmap sits below the line top; the height is the line's.
				w.Write7BitEncodedInt(3);
				w.Write(glyphs.Count);
				foreach (Glyph g in glyphs)
				{
					w.Write(0); w.Write(g.OffsetY); w.Write(g.Width); w.Write(lineSpacing);
				}
				w.Write7BitEncodedInt(5);
				w.Write(glyphs.Count);
				foreach (Glyph g in glyphs) { w.Write(g.Char); }
				w.Write(lineSpacing);
				// Zero extra spacing between characters.
				w.Write(0f);
				// Kerning: left bearing, width, right bearing.
				w.Write7BitEncodedInt(7);
				w.Write(glyphs.Count);
				foreach (Glyph g in glyphs)
				{
					w.Write(g.LeftBearing); w.Write((float)g.Width); w.Write(g.RightBearing);
				}
				// A default character exists, and it is '?'.
				w.Write(true);
				w.Write('?');
			});
		}
	}
}
