using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Linq;

namespace ContentGen
{
	/// <summary>
	/// The game's sound as silent placeholders, in the formats MonoGame 3.8.3 reads: the XACT files
	/// Audio/FX/audio3.xgs, FXwb.xwb and FXsb.xsb that SoundsResource loads, a Song .xnb with a
	/// silent Ogg Vorbis file beside it for every track SongsResource loads, and a SoundEffect .xnb
	/// for every sound a comic XML under Content/ names.
	/// </summary>
	public static class Audio
	{
		const int Rate = 22050;
		const int WaveSamples = Rate / 10;
		const int SongSeconds = 10;

		// The cue names in SoundsList and CountDownCueNames (src/Resources/SoundsResource.cs).
		static readonly string[] CueNames =
		{
			"the_forgotten", "blades_death", "bomb", "bomb_drop", "credits_pickup", "doubleshot",
			"elites_death", "enemy_hit", "enemylaser", "extra_bomb", "extra_continue", "extra_life",
			"eye2_carrier_tankchick_hit", "go", "lightning_in_shields", "mechanical_death",
			"meet_robomash1", "menu_change", "mini_tank_death", "missles_launch", "mothership",
			"mothership_electric_beam", "nomatch_mothership", "one", "option_select", "pincher_head_fly",
			"pincherhead2", "player_change_color", "player_death", "player_gun_upgrade", "quadshot",
			"shield_hit", "singleshot", "snakes_yellows_pop", "spawn_death", "squishy_death",
			"tankchick_death", "three", "trippleshot", "two", "two_tanks", "victorious",
			"zoomers_charge", "carrierZoomer_change"
		};

		// The wave bank's own name; the sound bank finds it by this name once the game has loaded FXwb.xwb.
		const string WaveBankName = "FXwb";

		public static void Write(string outDir, string contentDir)
		{
			string fx = Path.Combine(outDir, "Audio", "FX");
			Directory.CreateDirectory(fx);
			uint rpcOffset;
			File.WriteAllBytes(Path.Combine(fx, "audio3.xgs"), GlobalSettings(out rpcOffset));
			File.WriteAllBytes(Path.Combine(fx, "FXwb.xwb"), WaveBank());
			File.WriteAllBytes(Path.Combine(fx, "FXsb.xsb"), SoundBank(rpcOffset));

			// SongsResource.LoadSong: ids -3..-1 the boss songs, 0 the menu, 1..6 three loop sections
			// each, 7..13 (PlayAmbient picks 1..7) the ambient tracks.
			List<string> songs = new List<string> { "spider-boss-song", "tankbosses", "mothershipsong", "menu" };
			for (int i = 1; i <= 6; i++)
				for (int j = 1; j <= 3; j++)
					songs.Add("Song" + i + "/l" + j);
			for (int i = 1; i <= 7; i++)
				songs.Add("ambient" + i);
			foreach (string song in songs)
				WriteSong(Path.Combine(outDir, "Audio", "Music", song));

			// ComicPlayer.LoadComic loads each Sound object of a comic as "folder of the comic XML" + ObjectName.
			if (Directory.Exists(contentDir))
			{
				foreach (string file in Directory.GetFiles(contentDir, "*.xml", SearchOption.AllDirectories))
				{
					string folder = Path.Combine(outDir, Path.GetRelativePath(contentDir, Path.GetDirectoryName(file)));
					foreach (XElement e in XDocument.Load(file).Descendants())
					{
						XElement type = e.Element(e.Name.Namespace + "ObjectType");
						XElement name = e.Element(e.Name.Namespace + "ObjectName");
						if (type != null && name != null && type.Value.Trim() == "Sound")
							WriteSoundEffect(Path.Combine(folder, name.Value.Trim()));
					}
				}
			}
		}

		/// <summary>
		/// Writes path + ".xnb", a SoundEffect of a tenth of a second of silence.
		/// </summary>
		public static void WriteSoundEffect(string path)
		{
			Xnb.Write(Path.GetDirectoryName(path), Path.GetFileName(path), new[] { "Microsoft.Xna.Framework.Content.SoundEffectReader" }, w =>
			{
				w.Write7BitEncodedInt(1);
				w.Write(18);
				w.Write((short)1);              // PCM
				w.Write((short)1);              // mono
				w.Write(Rate);
				w.Write(Rate * 2);
				w.Write((short)2);              // block align
				w.Write((short)16);             // bits per sample
				w.Write((short)0);
				w.Write(WaveSamples * 2);
				w.Write(new byte[WaveSamples * 2]);
				w.Write(0);                     // loop start
				w.Write(WaveSamples);           // loop length
				w.Write(WaveSamples * 1000 / Rate);
			});
		}

		// A Song .xnb names its Ogg file (relative to itself) and its duration in milliseconds.
		static void WriteSong(string path)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path + ".ogg", SilentOgg(Rate * SongSeconds));
			Xnb.Write(Path.GetDirectoryName(path), Path.GetFileName(path), new[] { "Microsoft.Xna.Framework.Content.SongReader", "Microsoft.Xna.Framework.Content.Int32Reader" }, w =>
			{
				w.Write7BitEncodedInt(1);
				w.Write(Path.GetFileName(path) + ".ogg");
				w.Write7BitEncodedInt(2);
				w.Write(SongSeconds * 1000);
			});
		}

		#region XACT
		// Global settings: the categories Global and Default and the public global variable "Volume"
		// (0..1), with an RPC curve that the sound bank's sound applies to its volume.
		static byte[] GlobalSettings(out uint rpcOffset)
		{
			string[] categories = { "Global", "Default" };
			MemoryStream m = new MemoryStream();
			BinaryWriter w = new BinaryWriter(m);
			w.Write(Encoding.ASCII.GetBytes("XGSF"));
			w.Write((ushort)46);                    // tool version
			w.Write((ushort)42);                    // format version
			w.Write((ushort)0);                     // crc
			w.Write(0L);                            // last modified
			w.Write((byte)1);                       // platform
			w.Write((ushort)categories.Length);
			w.Write((ushort)1);                     // variables
			w.Write((ushort)0);
			w.Write((ushort)0);
			w.Write((ushort)1);                     // RPC curves
			w.Write((ushort)0);                     // DSP presets
			w.Write((ushort)0);                     // DSP parameters
			long offsets = m.Position;
			w.Write(new byte[11 * 4]);              // section offsets, set below

			uint cats = (uint)m.Position;
			foreach (string c in categories)
			{
				w.Write((byte)0xff);                // no instance limit
				w.Write((ushort)0);                 // fade in
				w.Write((ushort)0);                 // fade out
				w.Write((byte)0);                   // instance flags
				w.Write((ushort)0);
				w.Write((byte)0xb4);                // 0 dB
				w.Write((byte)0x02);                // public
			}
			uint vars = (uint)m.Position;
			w.Write((byte)0x01);                    // public, global
			w.Write(1f);                            // initial
			w.Write(0f);                            // minimum
			w.Write(1f);                            // maximum
			uint catNames = (uint)m.Position;
			foreach (string c in categories)
				w.Write(Encoding.ASCII.GetBytes(c + "\0"));
			uint varNames = (uint)m.Position;
			w.Write(Encoding.ASCII.GetBytes("Volume\0"));

			// Volume v gives 20*log10(v) dB, in hundredths of a dB, between points a tenth apart.
			rpcOffset = (uint)m.Position;
			w.Write((ushort)0);                     // variable
			w.Write((byte)11);                      // points
			w.Write((ushort)0);                     // parameter: volume
			for (int i = 0; i <= 10; i++)
			{
				w.Write(i / 10f);
				w.Write(i == 0 ? -9600f : (float)(2000 * Math.Log10(i / 10.0)));
				w.Write((byte)0);                   // linear
			}

			w.Seek((int)offsets, SeekOrigin.Begin);
			foreach (uint o in new uint[] { cats, vars, 0, 0, 0, 0, catNames, varNames, rpcOffset, 0, 0 })
				w.Write(o);
			return m.ToArray();
		}

		// One silent 16-bit mono PCM wave.
		static byte[] WaveBank()
		{
			const int dataOffset = 52 + 96 + 24;
			MemoryStream m = new MemoryStream();
			BinaryWriter w = new BinaryWriter(m);
			w.Write(Encoding.ASCII.GetBytes("WBND"));
			w.Write(46);                            // version
			w.Write(44);                            // header version
			w.Write(52); w.Write(96);               // bank data
			w.Write(52 + 96); w.Write(24);          // entry metadata
			w.Write(0); w.Write(0);                 // seek tables
			w.Write(0); w.Write(0);                 // entry names
			w.Write(dataOffset); w.Write(WaveSamples * 2);

			w.Write(0);                             // flags: in-memory bank
			w.Write(1);                             // entries
			byte[] name = new byte[64];
			Encoding.ASCII.GetBytes(WaveBankName).CopyTo(name, 0);
			w.Write(name);
			w.Write(24);                            // metadata element size
			w.Write(64);                            // name element size
			w.Write(4);                             // alignment
			w.Write(0);                             // compact format
			w.Write(0L);                            // build time

			w.Write(WaveSamples << 4);              // flags and duration
			w.Write(0 | 1 << 2 | Rate << 5 | 2 << 23 | 1 << 31);    // PCM, mono, rate, block align 2, 16 bits
			w.Write(0);
			w.Write(WaveSamples * 2);
			w.Write(0);
			w.Write(0);

			w.Write(new byte[WaveSamples * 2]);
			return m.ToArray();
		}

		// A simple cue for every name, each playing the same sound: wave 0 of FXwb, category Default,
		// volume following the global variable through the RPC curve.
		static byte[] SoundBank(uint rpcOffset)
		{
			MemoryStream m = new MemoryStream();
			BinaryWriter w = new BinaryWriter(m);
			byte[] names = Encoding.ASCII.GetBytes(string.Join("\0", CueNames) + "\0");
			w.Write(Encoding.ASCII.GetBytes("SDBK"));
			w.Write((ushort)46);                    // tool version
			w.Write((ushort)43);                    // format version
			w.Write((ushort)0);                     // crc
			w.Write(0L);                            // last modified
			w.Write((byte)1);                       // platform
			w.Write((ushort)CueNames.Length);       // simple cues
			w.Write((ushort)0);                     // complex cues
			w.Write((ushort)0);
			w.Write((ushort)CueNames.Length);       // all cues
			w.Write((byte)1);                       // wave banks
			w.Write((ushort)1);                     // sounds
			w.Write((ushort)names.Length);
			w.Write((ushort)0);
			long offsets = m.Position;
			w.Write(new byte[10 * 4]);              // section offsets, set below

			uint waveBanks = (uint)m.Position;
			byte[] name = new byte[64];
			Encoding.ASCII.GetBytes(WaveBankName).CopyTo(name, 0);
			w.Write(name);
			uint cueNames = (uint)m.Position;
			w.Write(names);
			uint sound = (uint)m.Position;
			w.Write((byte)0x02);                    // simple sound with an RPC curve
			w.Write((ushort)1);                     // category Default
			w.Write((byte)0xb4);                    // 0 dB
			w.Write((short)0);                      // pitch
			w.Write((byte)0);                       // priority
			w.Write((ushort)0);
			w.Write((ushort)0);                     // track
			w.Write((byte)0);                       // wave bank
			w.Write((ushort)7);                     // RPC data length
			w.Write((byte)1);
			w.Write(rpcOffset);
			uint cues = (uint)m.Position;
			foreach (string c in CueNames)
			{
				w.Write((byte)0);
				w.Write(sound);
			}

			w.Seek((int)offsets, SeekOrigin.Begin);
			foreach (uint o in new uint[] { cues, 0, cueNames, 0, 0, 0, waveBanks, 0, 0, sound })
				w.Write(o);
			return m.ToArray();
		}
		#endregion

		#region Ogg Vorbis
		// A mono Vorbis stream whose every audio packet marks its channel unused, so it decodes to
		// silence. Setup: one codebook (2 entries of 1 bit), one floor 1, one empty residue 0, one
		// mapping, one short-block mode. Each audio packet is one zero byte and adds 128 samples.
		static byte[] SilentOgg(int samples)
		{
			MemoryStream m = new MemoryStream();
			BinaryWriter w = new BinaryWriter(m);
			w.Write((byte)1);
			w.Write(Encoding.ASCII.GetBytes("vorbis"));
			w.Write(0);                             // version
			w.Write((byte)1);                       // channels
			w.Write(Rate);
			w.Write(0); w.Write(0); w.Write(0);     // bitrates
			w.Write((byte)(8 | 11 << 4));           // block sizes 256 and 2048
			w.Write((byte)1);
			byte[] ident = m.ToArray();

			m = new MemoryStream();
			w = new BinaryWriter(m);
			w.Write((byte)3);
			w.Write(Encoding.ASCII.GetBytes("vorbis"));
			w.Write(10);
			w.Write(Encoding.ASCII.GetBytes("ContentGen"));
			w.Write(0);                             // comments
			w.Write((byte)1);
			byte[] comment = m.ToArray();

			List<byte> setup = new List<byte>();
			setup.Add(5);
			setup.AddRange(Encoding.ASCII.GetBytes("vorbis"));
			int bit = 0;
			Action<int, int> put = (value, count) =>
			{
				for (int i = 0; i < count; i++, bit = (bit + 1) & 7)
				{
					if (bit == 0)
						setup.Add(0);
					if (((value >> i) & 1) != 0)
						setup[setup.Count - 1] |= (byte)(1 << bit);
				}
			};
			put(0, 8);                                                  // one codebook
			put(0x564342, 24); put(1, 16); put(2, 24);                  // sync, dimensions, entries
			put(0, 1); put(0, 1); put(0, 5); put(0, 5);                 // unordered, not sparse, lengths 1 and 1
			put(0, 4);                                                  // no lookup
			put(0, 6); put(0, 16);                                      // one time transform
			put(0, 6); put(1, 16);                                      // one floor, type 1
			put(1, 5); put(0, 4);                                       // one partition of class 0
			put(0, 3); put(0, 2); put(0, 8);                            // class: 1 dimension, no subclasses, no book
			put(1, 2); put(7, 4); put(64, 7);                           // multiplier 2, range bits 7, x 64
			put(0, 6); put(0, 16);                                      // one residue, type 0
			put(0, 24); put(0, 24); put(0, 24); put(0, 6); put(0, 8);   // begin 0, end 0, partition 1, one class, class book 0
			put(0, 3); put(0, 1);                                       // no cascade
			put(0, 6); put(0, 16);                                      // one mapping, type 0
			put(0, 1); put(0, 1); put(0, 2);                            // one submap, no coupling
			put(0, 8); put(0, 8); put(0, 8);                            // submap: floor 0, residue 0
			put(0, 6); put(0, 1); put(0, 16); put(0, 16); put(0, 8);    // one mode: short block, mapping 0
			put(1, 1);                                                  // framing

			MemoryStream ogg = new MemoryStream();
			int page = 0;
			WritePage(ogg, 0x02, 0, page++, new List<byte[]> { ident });
			WritePage(ogg, 0x00, 0, page++, new List<byte[]> { comment, setup.ToArray() });

			// The first packet only primes the overlap; each later one completes 128 samples.
			int packets = (samples + 127) / 128 + 1;
			for (int done = 0; done < packets; )
			{
				int n = Math.Min(255, packets - done);
				List<byte[]> audio = new List<byte[]>();
				for (int i = 0; i < n; i++)
					audio.Add(new byte[1]);
				done += n;
				bool last = done == packets;
				WritePage(ogg, (byte)(last ? 0x04 : 0x00), last ? samples : (done - 1) * 128L, page++, audio);
			}
			return ogg.ToArray();
		}

		static void WritePage(Stream s, byte flags, long granule, int sequence, List<byte[]> packets)
		{
			List<byte> lacing = new List<byte>();
			List<byte> body = new List<byte>();
			foreach (byte[] p in packets)
			{
				for (int left = p.Length; ; left -= 255)
				{
					lacing.Add((byte)Math.Min(left, 255));
					if (left < 255)
						break;
				}
				body.AddRange(p);
			}
			MemoryStream m = new MemoryStream();
			BinaryWriter w = new BinaryWriter(m);
			w.Write(Encoding.ASCII.GetBytes("OggS"));
			w.Write((byte)0);
			w.Write(flags);
			w.Write(granule);
			w.Write(1);                             // stream serial number
			w.Write(sequence);
			w.Write(0);                             // CRC, set below
			w.Write((byte)lacing.Count);
			w.Write(lacing.ToArray());
			w.Write(body.ToArray());
			byte[] bytes = m.ToArray();
			uint crc = 0;
			foreach (byte b in bytes)
			{
				crc ^= (uint)b << 24;
				for (int i = 0; i < 8; i++)
					crc = (crc & 0x80000000) != 0 ? (crc << 1) ^ 0x04c11db7 : crc << 1;
			}
			BitConverter.GetBytes(crc).CopyTo(bytes, 22);
			s.Write(bytes, 0, bytes.Length);
		}
		#endregion
	}
}
