using System;
using System.IO;

namespace ContentGen
{
	/// <summary>
	/// Writes every placeholder asset the game loads into its Common_Content output folder:
	/// ContentGen &lt;outCommonContentDir&gt; &lt;repoContentDir&gt;
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length != 2)
			{
				Console.Error.WriteLine("usage: ContentGen <outCommonContentDir> <repoContentDir>");
				return 2;
			}
			string outDir = Path.GetFullPath(args[0]);
			string contentDir = Path.GetFullPath(args[1]);
			Directory.CreateDirectory(outDir);

			Textures.Write(outDir, contentDir);
			Fonts.Write(outDir, contentDir);
			Effects.Write(outDir);
			Audio.Write(outDir, contentDir);
			return 0;
		}
	}
}
