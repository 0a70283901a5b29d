/*
 * Loads the game's shared content on a background thread while a loading screen is shown.
 * LoadContent switches the global state to Loading, shows the loading intro and starts the thread,
 * which then runs Load. Load reads songs, shader effects and UI and menu textures through the
 * stored ContentManager, initialises comics, applies saved settings, initialises the menu, game
 * and dialog managers, and finally marks loading complete. STATUS holds a short description of the
 * current loading stage. SetContent must be called before LoadContent, because Load reads the
 * stored manager.
 */
using System;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.UI;
using ThirtySevenDaysToDie.GamePlay;
using ThirtySevenDaysToDie.Menus;
using ThirtySevenDaysToDie.Graphics;
using ThirtySevenDaysToDie.Storyline;
using ThirtySevenDaysToDie.Camera;
using ThirtySevenDaysToDie.Objects.Effect_Objects;

namespace ThirtySevenDaysToDie
{
    public static class GraphicsData
    {
        /// <summary>
        /// Set by SetContent and read by Load on the background thread.
        /// </summary>
        private static ContentManager content;

        public static RenderTarget2D LIGHTING_RT;
        public static RenderTarget2D FINAL_RT;
        public static RenderTarget2D LIGHTING_RT2;

        public static Rectangle FinalDrawRect;

        // Effects
        public static PostProcessGlow PPGLOW;

        /// <summary>
        /// Rewritten before each loading stage with a short description of what is being loaded.
        /// </summary>
        public static String STATUS = "";

        public static void SetContent(ContentManager Content)
        {
            GraphicsData.content = Content;
        }

        public static void LoadContent()
        {
            GlobalData.GlobalState = GlobalState.Loading;
            LoadingScreen.LoadIntro();

            // As a background thread, this does not keep the process alive if the game exits while
            // it is still loading.
            new Thread(new ThreadStart(Load)) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Runs on the worker thread started by LoadContent; each step is a plain sequential call,
        /// so a throw here ends the thread before LoadComplete is reached.
        /// </summary>
        private static void Load()
        {
            SongsResource.Load(GraphicsData.content);

            STATUS = "Loading Effects...";

            EffectsResource.LoadHLSL(GraphicsData.content);

            STATUS = "Loading UI...";

            // HUD
            UIData.Player1Placeholder = GraphicsData.content.Load<Texture2D>("UI/player1Placeholder");
            UIData.Player2Placeholder = GraphicsData.content.Load<Texture2D>("UI/player2Placeholder");
            UIData.BombPlaceholder = GraphicsData.content.Load<Texture2D>("UI/BombPlaceholder");

            // Menu Tabs
            UIData.RedTab = GraphicsData.content.Load<Texture2D>("UI/redTab");
            UIData.BlueTab = GraphicsData.content.Load<Texture2D>("UI/blueTab");
            UIData.GrayTab = GraphicsData.content.Load<Texture2D>("UI/grayTab");
            UIData.LockedTab = GraphicsData.content.Load<Texture2D>("UI/lockedTab");

            // Menu Background
            UIData.MENU_BACKGROUND = content.Load<Texture2D>("Menu/new-menu");
            UIData.MENU_TITLE = content.Load<Texture2D>("Menu/37-days");
            UIData.MENU_GRADIENT = content.Load<Texture2D>("Menu/gradient");
            UIData.MENU_TSAEDGE = content.Load<Texture2D>("Menu/TitleSafeAreaEdge");
            UIData.MENU_BAR = content.Load<Texture2D>("Menu/menu-bar");
            UIData.MENU_BARSELECT = content.Load<Texture2D>("Menu/menu-bar-select");
            UIData.MENU_TODIE = content.Load<Texture2D>("Menu/to-die");
            UIData.MENU_P1ICO = content.Load<Texture2D>("Menu/playerIco1");
            UIData.MENU_P2ICO = content.Load<Texture2D>("Menu/playerIco2");
            UIData.MENU_CONTROLLER = content.Load<Texture2D>("Menu/con_front_ortho");


            STATUS = "Loading Storyline...";

            AnimComicsPlayer.InitializeComics();

            STATUS = "Loading Game Settings...";
            // Settings must be loaded before GetInstance so that the values copied below are the
            // saved ones.
            GameSettings.Load();
            var settings = GameSettings.GetInstance();
            // Volumes are stored as 0 to 100 and divided here into 0 to 1; for example, a stored
            // 75 becomes 0.75.
            SongsResource.Volume = settings.MusicVolume / 100.0f;
            SoundsResource.Volume = settings.SoundVolume / 100.0f;
            UIData.SAFEAREA.X = settings.SafeX;
            UIData.SAFEAREA.Y = settings.SafeY;
            Camera2D.AlwaysSplitScreen = settings.SplitScreen;

            // Runs after the safe area values above have been written into UIData.SAFEAREA.
            UIData.ResizeMenus();
            Healthbar.Init();
            DialogManager.Initialize();
            GlobalData.MenuManager.Initialize();
            GlobalData.GameManager.Initialize();

            global::Storyline.WikiData.Initialize();
            global::Storyline.DrawableWEItem.Initialize();

            // The loading screen is told that loading is done before the player and storage setup
            // below.
            LoadingScreen.LoadComplete();
            // Storage is only reselected when BeginInitialize for index 0 returns true, and the
            // save notice is only raised when storage is then not enabled.
            if(GlobalData.PlayerManager.BeginInitialize(0, null))
            {
                GlobalData.Storage.ReselectStorage();
                if (!Highscores2.Storage.StorageEnabled)
                {
                    GlobalData.PlayerManager.NotifySave();
                }
            }

        }
    }
}
