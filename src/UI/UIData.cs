/*
 * Holds the game's UI text, textures and screen layout as static fields shared by the rest of the
 * game. ResizeMenus derives menu rectangles and positions from GlobalData.ScreenSize and SAFEAREA.
 * ResizeUI measures strings with the FontsResource fonts, lays out the per-player HUD arrays and
 * then widens the current level's bounds. SetScore, SetLives and SetBombs rewrite the per-player
 * StringBuilders in place through IntToStatusString. ScreenSize must be set before either resize
 * call, and the fonts must be loaded before ResizeUI; every per-player array has two entries, so
 * an id must be 0 or 1.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using ThirtySevenDaysToDie.Resources;

namespace ThirtySevenDaysToDie.UI
{
    /// <summary>
    /// Contains all of the hard-set textual and positional information across the game's UI. Center point calculations
    /// are NOT done, only top-left initial positions.
    /// </summary>
    public static class UIData
    {
        /// <summary>
        /// One name per player, indexed by the same id as the other per-player arrays.
        /// </summary>
        public static string[] MAINPLAYERNAMES = new string[2] 
        {
            "Guest", 
            "Guest"
        };
        /// <summary>
        /// The embedded \n splits a message over two lines when it is drawn.
        /// </summary>
        public static string[] LOSEMESSAGES =
        {
            "  Your remains will forever\nwander the depths of space...",
            "  Your body was salvaged for protein to\nsupport the starving colony of wormkins!",
            "Your name will not be forgotten..."
        };

        public static string[] WINMESSAGES =
        {
            "Congratulations, you win!",
            "You survived... at least for awhile!",
            "May the power be with you, my nerdy friend!"
        };


		public static Texture2D Player1Placeholder;
		public static Texture2D Player2Placeholder;
		public static Texture2D BombPlaceholder;
		public static Texture2D RedTab;
		public static Texture2D BlueTab;
		public static Texture2D GrayTab;
		public static Texture2D LockedTab;

		public static Color[] PLACEHOLDERCOLOR;

		public static Texture2D KimIcon, AnnouncerIcon, 
			JulieIcon, TBIcon, SBIcon, MSIcon, ELIcon;

		public static Texture2D MENU_CHICK;
		public static Texture2D MENU_TITLE, MENU_PANEL, MENU_BACKGROUND;
		public static Texture2D MENU_EYE, MENU_GRADIENT, MENU_TSAEDGE;
		public static Texture2D MENU_BAR, MENU_BARSELECT;
		public static Texture2D MENU_TODIE;
		public static Texture2D MENU_P1ICO, MENU_P2ICO;

		public static Texture2D MENU_CONTROLLER;
		public static Texture2D A_BUTTON, B_BUTTON, X_BUTTON, Y_BUTTON, BACK_BUTTON, DPAD_BUTTON;

		public static string LEVELNAME = "Level";
		public static Vector2 LEVELNAMESIZE;
		public static Vector2 LEVELNAME_POS;
		public static Color[] TEXTOCOLOR = new Color[2];

		

		/// <summary>
		/// 200/255 is about 0.784; ResizeUI multiplies white by it, which scales every channel
		/// including alpha, giving roughly (200,200,200,200).
		/// </summary>
		private static float TRANSPARENCY = 200f / 255f;

		#region Info
		public const string PAUSE = "Game Paused...";
		public const string LOSE1 = "You have lost.";
		public const string WIN1 = "Victory!";
		/// <summary>
		/// The runs of spaces are part of the string, so PROCEEDSIZE, PROCEEDENDSIZE and
		/// RESTARTSIZE include their width.
		/// </summary>
		public const string PROCEED = "Press      to proceed to next level";
		public const string PROCEED2 = "Press    to start";
		public const string PROCEEDEND = "Press      to return to menu";
		public const string RESTART = "Press      to reload from last checkpoint";
		public const string LOCAL = "LOCAL:", NETWORK = "NETWORK:";

		public static string MULTIPLIER_TAG = "MULTIPLIER:";
		public static string SCORE_TAG = "SCORE:";
		/// <summary>
		/// Index 0 and 1 are the two players; these builders are cleared and refilled in place
		/// rather than replaced.
		/// </summary>
		public static System.Text.StringBuilder[] MULTIPLIER = 
			{ new StringBuilder("1"), new StringBuilder("1") };
		/// <summary>
		/// Capacity 20 is more than the at most 10 digits IntToStatusString writes.
		/// </summary>
		public static System.Text.StringBuilder[] SCORE = 
			{ new StringBuilder(20), new StringBuilder(20) };
		public static System.Text.StringBuilder LIFE_UP = new StringBuilder("+1 LIFE");
		public static System.Text.StringBuilder WEAPON_UP = new StringBuilder("+1 WEAPON");
		public static System.Text.StringBuilder BOMB_UP = new StringBuilder("+1 BOMB");
		public static System.Text.StringBuilder[] LIVES = { new StringBuilder(20), new StringBuilder(20 )};
		public static System.Text.StringBuilder[] BOMBS = 
		{ new StringBuilder(20), new StringBuilder(20) } ;
		/// <summary>
		/// ResizeUI measures each entry into COUNTDOWN_SIZE at the same index.
		/// </summary>
		public static string[] COUNTDOWN = {
		    "3", 
		    "2", 
		    "1",
			"GO!"
		};
		#endregion

		#region UI Positions/Sizes

		public static Vector2 PAUSESIZE, LOSE1SIZE, LOSE2SIZE, WIN1SIZE, WIN2SIZE,
			PROCEEDSIZE, PROCEED2SIZE, PROCEEDENDSIZE, RESTARTSIZE;
		public static string CONTINUES;
		public static Vector2 CONTINUESSIZE, MULTSIZE;
		/// <summary>
		/// Pixel margin on each side of the screen; layouts subtract it twice, so 1280x720 leaves a
		/// 1216x684 safe area.
		/// </summary>
		public static Vector2 SAFEAREA = new Vector2(32, 18);
		public static Vector2[] COUNTDOWN_SIZE;
		public static Vector2 LOCAL_SIZE, NETWORK_SIZE, HS_POS;
		public static Vector2[] MULT_POS, MULT_TAG_POS, SCORE_POS, 
			SCORE_TAG_POS, LIVES_POS, BOMBS_POS;
		public static Rectangle[] LIVES_REC, BOMBS_REC, TAB_REC;
		/// <summary>
		/// PlayerSize also becomes LINESPACING on a 1280x720 screen.
		/// </summary>
		public const int PlayerSize = 40, BombSize = 25;
		/// <summary>
		/// These defaults are overwritten by ResizeMenus when the screen is 1280x720 or 800x450.
		/// </summary>
		public static int LINESPACING = 20;
		public static int ARROWOFFSETY = 15;
		public static int ARROWOFFSETX = -15, DIALOGVERTICAL = -15,
			DIALOGHORIZONTAL = 20;
		public static float MENUCHANGE_GAIN = 0.3f;
		#endregion

		#region Menu sections revamped
		public static float WIDTH_RATIO, HEIGHT_RATIO;

		public static Rectangle BACKGROUND_REC, TITLE_REC, TODIE_REC, TSAEDGE_REC_LT, 
			TSAEDGE_REC_LB, TSAEDGE_REC_RT, TSAEDGE_REC_RB;
		public static Vector2 TITLEPOSITION, ITEMSPOSITION, MAINPLAYERNAMEPOSITION, TIPPOSITION;
		#endregion

		#region Optimizing the steroids out of this thing
		/// <summary>
		/// Vertical step between HUD rows: the score row sits 35 px below the lives row and the
		/// multiplier row 70 px below it.
		/// </summary>
		const int M_OFFSET = 35;
		/// <summary>
		/// Scratch space shared by every IntToStatusString call; 10 slots hold the digits of
		/// int.MaxValue (2147483647).
		/// </summary>
		private static char[] charBuffer = new char[10];
		#endregion



		/// <summary>
		/// Writes the decimal text of score into the builder that the HUD draws for player id.
		/// </summary>
		public static void SetScore(int score, int id)
		{
			IntToStatusString(SCORE[id], score);
		}
		public static void SetLives(int lives, int id)
		{
			IntToStatusString(LIVES[id], lives);
		}
		public static void SetBombs(int bombs, int id)
		{
			IntToStatusString(BOMBS[id], bombs);
		}
		/// <summary>
		/// Builds the decimal digits from least to most significant into charBuffer, then appends
		/// them in reverse. For 305 the buffer gets '5','0','3' with count 3, and the builder ends
		/// up holding "305".
		/// </summary>
		public static void IntToStatusString(StringBuilder m_StringBuilderValue, int value)
		{
			// Empties the builder while keeping the same instance.
			m_StringBuilderValue.Remove(0, m_StringBuilderValue.Length);

			int count = 0;
			// In this first loop, I'll fill up the character buffer.
			// Since the input is an int, the longest possible size for the string is
			// 10 characters.
			do
			{
				// The do-while runs at least once, so a value of 0 still writes "0".
				int digit = value % 10;
				value /= 10; // Gets rid of the last digit of the number we're decoding.
				// The digit is added to the next free spot in the char array.
				charBuffer[count] = (char)(digit + '0');
				count ++;
			}
			while (value > 0);
			// In this loop, I'll take the digits stored in the buffer, and actually
			// add them into the StringBuilder. I iterate in the reverse order because
			// of the way I buffered the digits earlier.
			for (int i = count - 1; i >= 0; --i)
			{
				m_StringBuilderValue.Append(charBuffer[i]);
			}
		}

		/// <summary>
		/// Scales fixed menu artwork sizes by the safe-area ratios and places them relative to
		/// screen edges. At 1280x720 both ratios are 0.95, so TITLE_REC becomes about 553x111 at
		/// (665, 79).
		/// </summary>
		public static void ResizeMenus()
		{
			float safeWidth = GlobalData.ScreenSize.X - SAFEAREA.X * 2f, 
				safeHeight = GlobalData.ScreenSize.Y - SAFEAREA.Y * 2f;
			WIDTH_RATIO = safeWidth / GlobalData.ScreenSize.X;
			HEIGHT_RATIO = safeHeight / GlobalData.ScreenSize.Y;
			//BacKGROUND.
			BACKGROUND_REC = new Rectangle((int)SAFEAREA.X, (int)SAFEAREA.Y, 
				(int)safeWidth, (int)safeHeight);
			//TITLE.
			const int TITLE_W = 583, TITLE_H = 117;
			// TITLE_REC is right-aligned 30 scaled pixels inside the safe area.
			float titlew = TITLE_W * WIDTH_RATIO, titleh = TITLE_H * HEIGHT_RATIO;
			TITLE_REC = new Rectangle((int)(GlobalData.ScreenSize.X - titlew - 
				30f  * WIDTH_RATIO - SAFEAREA.X), 
				(int)(65 * HEIGHT_RATIO + SAFEAREA.Y),
				(int)titlew, (int)titleh);
			//TO DIE.
			const int TODIE_W = 263, TODIE_H = 48;
			// TODIE_REC's Y reads TITLE_REC, so the title must be computed first; at 1280x720 its
			// Y is 79 + 111 + 23.75, truncated to 213.
			float todiew = TODIE_W * WIDTH_RATIO, todieh = TODIE_H * HEIGHT_RATIO;
			TODIE_REC = new Rectangle((int)(GlobalData.ScreenSize.X - todiew - 
				25f * WIDTH_RATIO - SAFEAREA.X), 
				(int)(TITLE_REC.Y + TITLE_REC.Height + 25f * HEIGHT_RATIO),
				(int)todiew, (int)todieh);
			//TSA EDGES.
			const int TSA_W = 200, TSA_H = 200;
			// The four corner rectangles use a fixed 200x200 size and are not scaled by the
			// ratios.
			TSAEDGE_REC_LT = new Rectangle((int)SAFEAREA.X, (int)SAFEAREA.Y, 
				TSA_W, TSA_H);
			TSAEDGE_REC_RT = new Rectangle((int)(GlobalData.ScreenSize.X - SAFEAREA.X - TSA_W), 
				(int)SAFEAREA.Y, TSA_W, TSA_H);
			TSAEDGE_REC_LB = new Rectangle((int)SAFEAREA.X, 
				(int)(GlobalData.ScreenSize.Y - SAFEAREA.Y - TSA_H), TSA_W, TSA_H);
			TSAEDGE_REC_RB = new Rectangle((int)(GlobalData.ScreenSize.X - SAFEAREA.X - TSA_W), 
				(int)(GlobalData.ScreenSize.Y - SAFEAREA.Y - TSA_H), TSA_W, TSA_H);

			//TIPS.
			TIPPOSITION = new Vector2(GlobalData.ScreenSize.X * 0.5f, GlobalData.ScreenSize.Y) -
				SAFEAREA - new Vector2(10f);
				
			// Only two resolutions set the menu item positions; for any other screen size
			// ITEMSPOSITION, TITLEPOSITION and MAINPLAYERNAMEPOSITION keep their previous values.
			if (GlobalData.ScreenSize.X == 1280f && GlobalData.ScreenSize.Y == 720f)
			{
				//Menu items pos;
				ITEMSPOSITION = new Vector2(600, 300);
				// Depends on ITEMSPOSITION, so that assignment must come first.
				TITLEPOSITION = new Vector2(ITEMSPOSITION.X - 40f, 290);
				// At 1280x720 this gives (32 + 285, 18 + 47.5) = (317, 65.5); the 800x450 branch
				// leaves it unchanged.
				MAINPLAYERNAMEPOSITION = new Vector2(SAFEAREA.X + 300f * WIDTH_RATIO, 
					SAFEAREA.Y + 50f * HEIGHT_RATIO);
				LINESPACING = PlayerSize;
				ARROWOFFSETY = 10;
				ARROWOFFSETX = -15;
				DIALOGVERTICAL = -15;
				DIALOGHORIZONTAL = 20;
			}
			if (GlobalData.ScreenSize.X == 800f && GlobalData.ScreenSize.Y == 450f)
			{
				//Menu items pos;
				TITLEPOSITION = new Vector2(658 - SAFEAREA.X / 2, 115 + SAFEAREA.Y / 2);
				// At 800x450 this is (642, 174), 50 px below the title at (642, 124).
				ITEMSPOSITION = new Vector2(658 - SAFEAREA.X / 2, 165 + SAFEAREA.Y / 2);
				LINESPACING = 20;
				ARROWOFFSETY = 10;
				ARROWOFFSETX = -15;
				DIALOGVERTICAL = -15;
				DIALOGHORIZONTAL = 20;
			}
		}

		/// <summary>
		/// Recalibrate the sizes and positions of all UI-related messages affected by
		/// the game's current viewport dimensions after the introduction of letterboxing.
		/// </summary>
		public static void ResizeUI()
		{
			PAUSESIZE = FontsResource.TitleFont.MeasureString(PAUSE);
			// Both players get the same semi-transparent white.
			TEXTOCOLOR[0] = new Color(255, 255, 255) * TRANSPARENCY;
			TEXTOCOLOR[1] = new Color(255, 255, 255) * TRANSPARENCY;

			//In-game tabs positions;
			LOSE1SIZE = FontsResource.MenuFontLarge.MeasureString(LOSE1);
			// The second lose and win lines get no size.
			LOSE2SIZE = Vector2.Zero;
			WIN1SIZE = FontsResource.MenuFontLarge.MeasureString(WIN1);
			WIN2SIZE = Vector2.Zero;

			// Measures a sample two-character string, not the live multiplier text.
			MULTSIZE = FontsResource.GUIFont.MeasureString("X5");

			
			LEVELNAMESIZE = FontsResource.MenuFontLarge.MeasureString(LEVELNAME);
			// Bottom-left placement: Y is screen height minus the safe margin, the text height and
			// 20 px.
			LEVELNAME_POS = new Vector2(SAFEAREA.X + 40f, 
				GlobalData.ScreenSize.Y - SAFEAREA.Y - LEVELNAMESIZE.Y - 20f);
			PLACEHOLDERCOLOR = new Color[2];
			PLACEHOLDERCOLOR[0] = new Color(new Vector3(1f, 1f, 1f)) * 0.3f;
			PLACEHOLDERCOLOR[1] = new Color(new Vector3(1f, 1f, 1f)) * 0.7f;
			
			#region In-game GUI/Onscreen Display
			//TABS REC.
			const int TAB_W = 600, TAB_H = 140;
			TAB_REC = new Rectangle[2];
			TAB_REC[0] = new Rectangle((int)SAFEAREA.X, (int)SAFEAREA.Y, TAB_W, TAB_H);
			// Right-aligned; at 1280 px wide X is 1280 - 32 - 600 = 648.
			TAB_REC[1] = new Rectangle((int)(GlobalData.ScreenSize.X - SAFEAREA.X) - TAB_W, 
				(int)SAFEAREA.Y, TAB_W, TAB_H);

			//LIVES AND BOMBS REC.
			const int OFFSET_X = 25;
			LIVES_REC = new Rectangle[2];
			LIVES_REC[0] = new Rectangle((int)(OFFSET_X + SAFEAREA.X), 
				(int)(OFFSET_X * 0.6f + SAFEAREA.Y), 30, 30);
			// Player 2's lives icon starts 230 px (25 * 9.2) left of the right safe edge, 1018 at
			// 1280 px wide.
			LIVES_REC[1] = new Rectangle((int)(GlobalData.ScreenSize.X - SAFEAREA.X - 
				OFFSET_X * 9.2f), (int)(OFFSET_X * 0.6f + SAFEAREA.Y), 30, 30);

			BOMBS_REC = new Rectangle[2];
			// At the default margin this is X = 105 + 32 = 137, Y = 20 + 18 = 38.
			BOMBS_REC[0] = new Rectangle((int)(OFFSET_X * 4.2f + SAFEAREA.X), 
				(int)(OFFSET_X * 0.8f + SAFEAREA.Y), BombSize, BombSize);
			BOMBS_REC[1] = new Rectangle((int)(GlobalData.ScreenSize.X - 
				(OFFSET_X * 6f + SAFEAREA.X)), (int)(OFFSET_X * 0.8f + SAFEAREA.Y),
				BombSize, BombSize);

			LIVES_POS = new Vector2[2];
			LIVES_POS[0] = new Vector2(OFFSET_X * 2.6f + SAFEAREA.X, OFFSET_X * 0.4f + SAFEAREA.Y);
			LIVES_POS[1] = new Vector2(GlobalData.ScreenSize.X - SAFEAREA.X - 
				OFFSET_X * 7.6f, OFFSET_X * 0.4f + SAFEAREA.Y);

			BOMBS_POS = new Vector2[2];
			BOMBS_POS[0] = new Vector2(OFFSET_X * 5.4f + SAFEAREA.X, OFFSET_X * 0.4f + SAFEAREA.Y);
			BOMBS_POS[1] = new Vector2(GlobalData.ScreenSize.X - SAFEAREA.X - 
				OFFSET_X * 5f, OFFSET_X * 0.4f + SAFEAREA.Y);

			// The score value is placed after the measured tag width, so it moves with the font.
			Vector2 scoreTagSize = FontsResource.GUIFont.MeasureString(SCORE_TAG);
			SCORE_TAG_POS = new Vector2[2];
			SCORE_TAG_POS[0] = new Vector2(SAFEAREA.X + OFFSET_X * 0.8f, 
				OFFSET_X * 0.4f + SAFEAREA.Y + M_OFFSET);
			SCORE_TAG_POS[1] = new Vector2(GlobalData.ScreenSize.X - SAFEAREA.X - OFFSET_X * 9.2f,
				OFFSET_X * 0.4f + SAFEAREA.Y + M_OFFSET);
			SCORE_POS = new Vector2[2];
			SCORE_POS[0] = new Vector2(SCORE_TAG_POS[0].X + scoreTagSize.X + 10f,
				OFFSET_X * 0.4f + SAFEAREA.Y + M_OFFSET);
			// Player 2's score text sits 20 px past its tag, player 1's 10 px.
			SCORE_POS[1] = new Vector2(SCORE_TAG_POS[1].X + 10f + scoreTagSize.X + 10f,
				OFFSET_X * 0.4f + SAFEAREA.Y + M_OFFSET);
				
			MULT_TAG_POS = new Vector2[2];
			MULT_TAG_POS[0] = new Vector2(SAFEAREA.X + OFFSET_X * 0.8f,
				OFFSET_X * 0.4f + SAFEAREA.Y + M_OFFSET * 2f);
			MULT_TAG_POS[1] = new Vector2(GlobalData.ScreenSize.X - SAFEAREA.X - OFFSET_X * 9.2f, 
				OFFSET_X * 0.4f + SAFEAREA.Y + M_OFFSET * 2f);
			Vector2 multTagSize = FontsResource.GUIFont.MeasureString(MULTIPLIER_TAG);
			MULT_POS = new Vector2[2];
			MULT_POS[0] = new Vector2(MULT_TAG_POS[0].X + multTagSize.X,
				OFFSET_X * 0.4f + SAFEAREA.Y + M_OFFSET * 2f);
			// Player 2's multiplier value has a 10 px gap after its tag; player 1's has none.
			MULT_POS[1] = new Vector2(MULT_TAG_POS[1].X + 10f + multTagSize.X,
				OFFSET_X * 0.4f + SAFEAREA.Y + M_OFFSET * 2f);
			#endregion

			#region Restarting and proceeding texts
			PROCEEDSIZE = FontsResource.MenuFontLarge.MeasureString(PROCEED);
			PROCEEDENDSIZE = FontsResource.MenuFontLarge.MeasureString(PROCEEDEND);
			RESTARTSIZE = FontsResource.MenuFontLarge.MeasureString(RESTART);
			#endregion

			#region The countdown
			// Reallocated from COUNTDOWN.Length so both arrays stay the same length.
			COUNTDOWN_SIZE = new Vector2[COUNTDOWN.Length];
			for (int i = 0; i < COUNTDOWN_SIZE.Length; i++)
			{
				COUNTDOWN_SIZE[i] = FontsResource.TitleFont.MeasureString(COUNTDOWN[i]);
			}
			#endregion

			#region LOCAL/NETWORK TAGS
			HS_POS = SAFEAREA + new Vector2(50, 200);

			#endregion

			#region Readjust for window safe area
			// Skipped until a game manager and level exist; Bounds is rebuilt from PureBounds
			// every call, so repeated resizes do not keep widening it.
			if (GlobalData.GameManager != null && GameData.LEVEL != null)
			{
				// With SAFEAREA at (32,18) the minimum corner moves out by (64,36) and the maximum
				// corner by the same amount.
				GameData.LEVEL.LevelData.Bounds[0] = GameData.LEVEL.LevelData.PureBounds[0] -
					SAFEAREA * 2f;
				GameData.LEVEL.LevelData.Bounds[1] = GameData.LEVEL.LevelData.PureBounds[1] +
					SAFEAREA * 2f;
			}
			#endregion
		}
    }
}
