/*
 * The XNA Game subclass sets up the device, content, global state and highscore services, then
 * each frame routes Update and Draw to the subsystem that GlobalData.GlobalState selects. The
 * constructor chooses an adapter and profile and attaches highscore storage and networking.
 * Initialize picks a fullscreen resolution, and LoadContent fills GlobalData with screen geometry,
 * input, cameras, managers and render targets. Update stops early while the system guide or a
 * message box is showing. Draw renders the active state and then overlays the fader and the
 * message box.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Graphics;
using ThirtySevenDaysToDie.Menus;
using ThirtySevenDaysToDie.Camera;
using ThirtySevenDaysToDie.Storyline;
using ThirtySevenDaysToDie.UI;
using MessageBox = ThirtySevenDaysToDie.Menus.MessageBox;


namespace ThirtySevenDaysToDie {
	public class ThirtySevenDaysToDie : Game {
		GraphicsDeviceManager graphics;
		SpriteBatch spriteBatch;

		public ThirtySevenDaysToDie() {
			graphics = new GraphicsDeviceManager(this);
			Components.Add(new VirtualPad(this));

			graphics.PreparingDeviceSettings += GraphicsDeviceManager_PreparingDeviceSettings;
			Content = new multipleProfileTarget.ContentManager2(Services, "Common_Content", "HiDef_Content", "Reach_Content");

			// Highscore storage starts loading here, before Initialize or LoadContent run.
			InitializeHighscores();

		}
		void GraphicsDeviceManager_PreparingDeviceSettings(object sender, PreparingDeviceSettingsEventArgs e) {
			// Split screen draws each half in turn, so the back buffer must keep the first half.
			e.GraphicsDeviceInformation.PresentationParameters.RenderTargetUsage = RenderTargetUsage.PreserveContents;
			// The first adapter that supports HiDef wins. Reach is tried only when no adapter
			// supports HiDef, and if neither matches, the settings are left as they came.
			for (int ax = 0; ax < GraphicsAdapter.Adapters.Count; ++ax) {
				if (GraphicsAdapter.Adapters[ax].IsProfileSupported(GraphicsProfile.HiDef)) {
					e.GraphicsDeviceInformation.Adapter = GraphicsAdapter.Adapters[ax];
					e.GraphicsDeviceInformation.GraphicsProfile = GraphicsProfile.HiDef;
					return;
				}
			}

			for (int ax = 0; ax < GraphicsAdapter.Adapters.Count; ++ax) {
				if (GraphicsAdapter.Adapters[ax].IsProfileSupported(GraphicsProfile.Reach)) {
					e.GraphicsDeviceInformation.Adapter = GraphicsAdapter.Adapters[ax];
					e.GraphicsDeviceInformation.GraphicsProfile = GraphicsProfile.Reach;
					return;
				}
			}

		}

		protected override void Initialize() {
			// Fullscreen is always requested, so each candidate size must be an exact supported
			// display mode.
			bool bFullscreen = true;

			// Tries 1280x720, then 800x450, 720x480 and 640x480, keeping the first that
			// InitGraphicsMode accepts. If all four fail, Exit is called.
			GlobalData.ScreenSize = new Vector2(1280, 720);
			if (!InitGraphicsMode((int)GlobalData.ScreenSize.X, (int)GlobalData.ScreenSize.Y, bFullscreen)) {			
				GlobalData.ScreenSize = new Vector2(800, 450);
				if (!InitGraphicsMode((int)GlobalData.ScreenSize.X, (int)GlobalData.ScreenSize.Y, bFullscreen)) {				
					GlobalData.ScreenSize = new Vector2(720, 480);
					if (!InitGraphicsMode((int)GlobalData.ScreenSize.X, (int)GlobalData.ScreenSize.Y, bFullscreen)) {						
						GlobalData.ScreenSize = new Vector2(640, 480);
						if (!InitGraphicsMode((int)GlobalData.ScreenSize.X, (int)GlobalData.ScreenSize.Y, bFullscreen)) {
							this.Exit();
						}
					}
				}
			}
			graphics.ApplyChanges();

			base.Initialize();
		}

		private void InitializeHighscores() {


            // Attach to the game.
            GlobalData.Storage = Highscores2.Storage.Attach(this, true, "37 Days to Die Data");          
            // Subscribing before StartLoading means any change raised by the load reaches the
            // handler.
            GlobalData.Storage.HighscoresChanged += this.Storage_HighscoresChanged; 
            GlobalData.Storage.StartLoading();

            // Attach our multiplayer network client to the game.
            GlobalData.Network = Highscores2.Network.Attach(this);
			GlobalData.Network.ShareSomeHighscores();
		}

		private void Storage_HighscoresChanged(object sender, EventArgs e) {
		}

		/// <summary>
		/// Windowed mode accepts any size up to the current desktop mode, so 1280x720 passes on a
		/// 1920x1080 desktop. Fullscreen needs an exact width and height match in
		/// SupportedDisplayModes. On false, no graphics settings are changed.
		/// </summary>
		private bool InitGraphicsMode(int iWidth, int iHeight, bool bFullScreen) {
			if (bFullScreen == false) {
				if ((iWidth <= GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width)
				   && (iHeight <= GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height)) {
					graphics.PreferredBackBufferWidth = iWidth;
					graphics.PreferredBackBufferHeight = iHeight;
					graphics.IsFullScreen = bFullScreen;
					graphics.ApplyChanges();
					return (true);
				}
			}
			else {
				foreach (DisplayMode dm in GraphicsAdapter.DefaultAdapter.SupportedDisplayModes) {
					if ((dm.Width == iWidth) && (dm.Height == iHeight)) {
						graphics.PreferredBackBufferWidth = iWidth;
						graphics.PreferredBackBufferHeight = iHeight;
						graphics.IsFullScreen = bFullScreen;
						graphics.ApplyChanges();
						return (true);
					}
				}
			}

			return (false);
		} 


		protected override void LoadContent() {
			spriteBatch = new SpriteBatch(GraphicsDevice);

			// Half the screen size, so 1280x720 gives (640, 360). The level is as large as the
			// screen.
			GlobalData.ScreenCenter = GlobalData.ScreenSize / 2;
			GlobalData.LevelSize = GlobalData.ScreenSize;

			GlobalData.ContentManager = this.Content;
			GraphicsData.SetContent(this.Content);
			GlobalData.GraphicsDevice = GraphicsDevice;

			MessageBox.Initialize();

			//music resource
			SoundsResource.Load();

			//font resources
			FontsResource.Load(Content);

			//loading screen
			Texture2D[] textures = new Texture2D[8];
			// Loads frames loading1 through loading8 for the loading animation.
			for (int i = 0; i < 8; i++) {
				textures[i] = Content.Load<Texture2D>("UI/loading/loading" + (i + 1));
			}
			LoadingAnimation.Initialize(textures);

			// Only logical gamer One is mapped to a controller here.
			LogicalGamer.SetPlayerIndex(LogicalGamerIndex.One, PlayerIndex.One);
			GlobalData.Input = new InputHelper[2] { new InputHelper(LogicalGamerIndex.One), new InputHelper(LogicalGamerIndex.Two) };

			// For 1280x720, cameras 0 and 1 each cover 640x720, centered at (320, 360) and (960,
			// 360). Camera 2 covers the full 1280x720, centered at (640, 360).
			GlobalData.Camera = new Camera2D[3];
			{
				GlobalData.Camera[2] = new Camera2D(GlobalData.ScreenSize, new Vector2(GlobalData.ScreenSize.X / 2, GlobalData.ScreenSize.Y / 2));
				GlobalData.Camera[0] = new Camera2D(new Vector2(GlobalData.ScreenSize.X / 2, GlobalData.ScreenSize.Y), new Vector2(GlobalData.ScreenSize.X * 1 / 4, GlobalData.ScreenSize.Y / 2));
				GlobalData.Camera[1] = new Camera2D(new Vector2(GlobalData.ScreenSize.X / 2, GlobalData.ScreenSize.Y), new Vector2(GlobalData.ScreenSize.X * 3 / 4, GlobalData.ScreenSize.Y / 2));
			}

			// The game starts in the intro state, which Update and Draw route to IntroScreen.
			GlobalData.GlobalState = GlobalState.Intro;
			GlobalData.GameManager = new GameManager();

			UIManager.Initialize();
			UI.UIData.ResizeMenus();
			GlobalData.MenuManager = new MenuManager();
			// Leaving through the menu ends the game.
			GlobalData.MenuManager.OnExit += new MenuManager.ExitHandler(MenuManager_OnExit);


			// The render targets are sized from the actual back buffer, which matches ScreenSize
			// when a mode was applied.
			GraphicsData.LIGHTING_RT = new RenderTarget2D(GlobalData.GraphicsDevice, GlobalData.GraphicsDevice.PresentationParameters.BackBufferWidth, GlobalData.GraphicsDevice.PresentationParameters.BackBufferHeight);
			GraphicsData.LIGHTING_RT2 = new RenderTarget2D(GlobalData.GraphicsDevice, GlobalData.GraphicsDevice.PresentationParameters.BackBufferWidth, GlobalData.GraphicsDevice.PresentationParameters.BackBufferHeight);
			GraphicsData.FINAL_RT = new RenderTarget2D(GlobalData.GraphicsDevice, GlobalData.GraphicsDevice.PresentationParameters.BackBufferWidth, GlobalData.GraphicsDevice.PresentationParameters.BackBufferHeight);
			GraphicsData.PPGLOW = new PostProcessGlow(GlobalData.GraphicsDevice, GlobalData.GraphicsDevice.PresentationParameters.BackBufferWidth, GlobalData.GraphicsDevice.PresentationParameters.BackBufferHeight, GlobalData.ContentManager, new SpriteBatch(GlobalData.GraphicsDevice));

			// The final composite is drawn over the whole screen.
			GraphicsData.FinalDrawRect = new Rectangle(0, 0, (int)GlobalData.ScreenSize.X, (int)GlobalData.ScreenSize.Y);

			UI.UIData.A_BUTTON = Content.Load<Texture2D>("Controller/xboxControllerButtonA");
			UI.UIData.B_BUTTON = Content.Load<Texture2D>("Controller/xboxControllerButtonB");
			UI.UIData.X_BUTTON = Content.Load<Texture2D>("Controller/xboxControllerButtonX");
			UI.UIData.Y_BUTTON = Content.Load<Texture2D>("Controller/xboxControllerButtonY");
			UI.UIData.BACK_BUTTON = Content.Load<Texture2D>("Controller/xboxControllerBack");

			IntroScreen.Initialize();

			this.IsMouseVisible = true;

			Fader.Initialize();
		}

		void MenuManager_OnExit() {
			this.Exit();
		}

		protected override void UnloadContent() {
		}

		protected override void Update(GameTime gameTime) {
			SoundsResource.Update(gameTime);

			base.Update(gameTime);

			// Sounds and framework components still update while the system guide is open, but
			// input and game state stop.
			if (Guide.IsVisible)
				return;

			GlobalData.Input[0].Update();

			// Player two's input is polled only in multiplayer, so its state is stale in single
			// player.
			if (GlobalData.GameType == GameType.Multiplayer) {
				GlobalData.Input[1].Update();
			}

			SongsResource.Update(gameTime);

			Fader.Update(gameTime);

			// A visible message box is modal: songs and the fader keep running, but no state
			// update happens until it closes.
			if (MessageBox.IsVisible) {
				MessageBox.Update(gameTime);
				return;
			}


			// States not listed here get no update.
			switch (GlobalData.GlobalState) {
				case GlobalState.Game:
					GlobalData.GameManager.Update(gameTime);
					break;
				case GlobalState.Menu:
					GlobalData.MenuManager.Update(gameTime);
					break;
				case GlobalState.Slideshow:
					AnimComicsPlayer.Update(gameTime);
					break;
				case GlobalState.Loading:
					LoadingScreen.Update(gameTime);
					break;
				case GlobalState.Intro:
					IntroScreen.Update(gameTime);
					break;
			}
		}


		protected override void Draw(GameTime gameTime) {
			GraphicsDevice.Clear(Color.Black);

			switch (GlobalData.GlobalState) {
				case GlobalState.Game:
					// While the end or choice comic is pending, the game draws nothing and the
					// screen stays black under any fade or message box.
					if (GlobalData.GameManager.cToDo_ != GameManager.ComicToDO.End
						&& GlobalData.GameManager.cToDo_ != GameManager.ComicToDO.Choice) {
						// Cameras update once per drawn frame. Single screen follows player one
						// with camera 2, and split screen gives each half camera its own player's
						// input.
						if (Camera2D.CameraMode == CameraMode.SingleScreen)
							GlobalData.Camera[2].Update(GlobalData.Input[0]);
						else {
							GlobalData.Camera[0].Update(GlobalData.Input[0]);
							GlobalData.Camera[1].Update(GlobalData.Input[1]);
						}
						GlobalData.GameManager.Draw(spriteBatch);
					}
					break;
				case GlobalState.Menu:
					GlobalData.MenuManager.Draw(spriteBatch);
					break;
				case GlobalState.Slideshow:
					AnimComicsPlayer.Draw(spriteBatch);
					break;
				case GlobalState.Loading:
					LoadingScreen.Draw(spriteBatch);
					break;
				case GlobalState.Intro:
					IntroScreen.Draw(spriteBatch);
					break;
			}


			// The fade is drawn over the state's image, and the message box is drawn last so it
			// stays on top.
			if (Fader.Fade != Fader.FadeType.clear) {
				Fader.Draw(spriteBatch);
			}

			if (MessageBox.IsVisible) {
				MessageBox.Draw(spriteBatch);
			}

			// base.Draw draws any drawable game components after everything above.
			base.Draw(gameTime);
		}
	}
}
