/*
 * Static fields shared across the game: managers, content and graphics handles, screen geometry,
 * per-player cameras and input, a shared random generator, and highscore storage and network
 * handles. The game class fills most of them in its constructor, Initialize and LoadContent, so
 * reading one before then gives null or zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Camera;
using ThirtySevenDaysToDie.Menus;
using ThirtySevenDaysToDie.GamePlay;
using ThirtySevenDaysToDie.Storyline;
using ThirtySevenDaysToDie.Graphics;
using ThirtySevenDaysToDie.Objects;
using Highscores2;
using Microsoft.Xna.Framework.Input;
using System;

namespace ThirtySevenDaysToDie {
	public static class GlobalData {
		public static GameManager GameManager;
		public static MenuManager MenuManager;

		public static Microsoft.Xna.Framework.Content.ContentManager ContentManager;
		public static GlobalState GlobalState;

		private static GameType gameType_;
		public static GameType GameType {
			get { return gameType_; }
			set { gameType_ = value; }
		}

		public static MultiplayerMode MultiplayerMode;

		public static Vector2 ScreenSize;
		public static Vector2 LevelSize;
		public static Vector2 ScreenCenter;
		public static Vector2 BorderOffset = new Vector2(40.0f, 40.0f);

		public static GraphicsDevice GraphicsDevice;

		/// <summary>
		/// Indexes 0 and 1 are the left and right split-screen cameras and index 2 is the
		/// full-screen camera.
		/// </summary>
		public static Camera2D[] Camera;
		/// <summary>
		/// Index 0 is player one and index 1 is player two, whose input is only updated in
		/// multiplayer.
		/// </summary>
		public static InputHelper[] Input;
		public static PlayerManager PlayerManager = new PlayerManager();


		public static bool BatchReady = false;

		public static System.Random RND = new System.Random();

        #region highscores
        public static bool WaitingOnSingIn = false;

        public static Highscores2.Storage Storage;

        public static Highscores2.Network Network;
		
        #endregion

        public static string ToLoad = default(string);
	}
}
