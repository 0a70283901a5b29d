/*
 * Shows a scrollable list of menu options held in a dictionary, lets one or two gamepad players
 * move through it and choose an option, and reports each choice through an event. Load starts a
 * staged reveal: Update adds one row every LOADDELAY milliseconds and Draw fades that row in. Once
 * the reveal ends, Update passes input to UpdateChoice, which moves selectedItem_ and keeps the
 * visible window minimumOption_..maximumOption_ around it. Draw renders the list into FINAL_RT,
 * the title and selected label into LIGHTING_RT, applies a pulsing glow to the lighting target,
 * then adds it over the list on screen. The glow phase, particle systems and input lock are
 * static, so all menus share them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using ThirtySevenDaysToDie.UI;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Objects.Particles;

namespace ThirtySevenDaysToDie.Menus
{
	public class Menu
	{
		/// <summary>
		/// Receives the chosen option and the index of the player who chose it, 0 or 1.
		/// </summary>
		public delegate void ChooseMenuOptionHandler(MenuOption menuOption, int playerID);
		/// <summary>
		/// Raised from UpdateChoice on an A press and from SelectMenuOption; it is invoked without
		/// a null check, so a handler must be attached before the menu takes input.
		/// </summary>
		public event ChooseMenuOptionHandler OnChooseMenuOption;

		private const int SCROLLSTARTDELAY = 500;
		private const int SCROLLINTERVAL = 80;
		private const int BUTTONONTIME = 300;

		private const int SPAWNMAX = 100;
		private const int SPAWNDELAY = 1000;

		private const int AMBIENTSPAWNDELAY = 1000;

		/// <summary>
		/// Milliseconds each row takes to appear during a reveal; Draw also uses it as the
		/// 200-pixel tile size for the edge textures, so changing it affects both.
		/// </summary>
		private const int LOADDELAY = 200;

		/// <summary>
		/// Scale for the highlighted bar and for the selected label in the glow pass.
		/// </summary>
		private const float SELECTED_SIZE = 1.2f;

		/// <summary>
		/// Number of rows visible at once; the constructor reads it to place the down arrow, so a
		/// value set later does not move the arrow.
		/// </summary>
		protected int maxItems_ = 8;		

		private int ambCtr_;
		private int spawnCtr_;
		private int ctr_;

		/// <summary>
		/// Index of the row currently fading in during a reveal; loadCtr_ counts milliseconds
		/// toward LOADDELAY for that row.
		/// </summary>
		private int currentLoading_;
		private int loadCtr_;
		private bool scrolling_;
		private bool loading_;
		/// <summary>
		/// Row position of the selection, set in Draw's first pass and reused in the glow pass.
		/// </summary>
		private Vector2 selItemPos = Vector2.Zero;

		/// <summary>
		/// While true, Update skips input handling on every menu.
		/// </summary>
		public static bool IsInputLocked { get; set; }		

		/// <summary>
		/// Set after the immediate first step of a stick tilt, so that each tilt gives only one
		/// immediate step before repeat timing starts.
		/// </summary>
		private bool tsSingleScroll_;
		
		private float eLCtr_;

		private Arrow arrowUp_;
		private Arrow arrowDown_;

		private string name_;

		protected bool drawBackButton = true;

		/// <summary>
		/// Keys are the display labels; rows are addressed by position in the dictionary's
		/// enumeration order through ElementAt.
		/// </summary>
		protected Dictionary<string, MenuOption> menuOptions_ = new Dictionary<string, MenuOption>();

		/// <summary>
		/// Together with minimumOption_ this marks the visible window, inclusive lower bound and
		/// exclusive upper bound.
		/// </summary>
		private int maximumOption_;
		private int minimumOption_;
		/// <summary>
		/// Phase of the glow pulse, kept in 0..2π.
		/// </summary>
		private static float fxCtr_;

		private static ParticleSystem[] ParticleSystems;

		protected bool drawBackground_;

		protected bool drawPanel_;

		protected bool drawTitle_;
		
		protected bool drawTSAEdge_;

		protected string title_;

		/// <summary>
		/// Position of the highlighted option in menuOptions_ enumeration order.
		/// </summary>
		protected int selectedItem_;
		
		/// <summary>
		/// Collects stick deflection until it reaches a whole step; tsCtr_Divisor sets how fast it
		/// fills.
		/// </summary>
		private float tsCtr_;
		private float tsCtr_Divisor = 8;

		public static void Initialize()
		{
			// Two ambient smoke systems of size 5, each with a lifetime range of 20000 to 30000.
			ParticleSystems = new ParticleSystem[] { new AmbientSmokePlumeParticleSystem(5), new AmbientSmokePlumeParticleSystem(5) };
			ParticleSystems[0].maxLifetime = 30000;
			ParticleSystems[0].minLifetime = 20000;
			ParticleSystems[1].maxLifetime = 30000;
			ParticleSystems[1].minLifetime = 20000;
		}

		private List<GraphicsComponent> backgroundObjects_ = new List<GraphicsComponent>();

		/// <summary>
		/// The up arrow is rotated by π and sits above the first row; the down arrow sits below the
		/// last of the maxItems_ rows.
		/// </summary>
		public Menu(string Name)
		{
			name_ = Name;
			arrowUp_ = new Arrow((float)Math.PI, new Vector2(UIData.ITEMSPOSITION.X, UIData.ITEMSPOSITION.Y - UIData.LINESPACING / 2 - UIData.ARROWOFFSETY - 10));
			arrowDown_ = new Arrow(0f, new Vector2(UIData.ITEMSPOSITION.X, UIData.ITEMSPOSITION.Y + UIData.LINESPACING * maxItems_ + UIData.ARROWOFFSETY - 10));
			eLCtr_ = 0;
		}

		public virtual void Reload()
		{
		}

		/// <summary>
		/// Ignored while a reveal is already running. The window is refit to the option count: with
		/// 12 options, minimumOption_ 6 and maxItems_ 8, maximum becomes min(12, 14) = 12 and
		/// minimum becomes max(0, 4) = 4, and the reveal starts at row 4.
		/// </summary>
		public void Load()
		{
			if (loading_)
				return;
			maximumOption_ = Math.Min(menuOptions_.Count, minimumOption_ + maxItems_);
			minimumOption_ = Math.Max(0, maximumOption_ - maxItems_);
			loading_ = true;
			currentLoading_ = minimumOption_;
			loadCtr_ = 0;
		}

		public virtual void Draw(SpriteBatch batch)
		{
			Vector2 size;
			GraphicsDevice g = GlobalData.GraphicsDevice;
			// The first pass draws background, title, player header, rows and tip into FINAL_RT.
			g.SetRenderTarget(GraphicsData.FINAL_RT);
			g.Clear(Color.Black);

			batch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
			if (drawBackground_)
				batch.Draw(UIData.MENU_BACKGROUND, UIData.BACKGROUND_REC, Color.White);
			batch.Draw(UIData.MENU_TODIE, UIData.TODIE_REC, Color.White);
			if (drawTitle_)
			{
				size = FontsResource.TitleFont.MeasureString(title_);
				batch.DrawString(FontsResource.TitleFont, title_, UIData.ITEMSPOSITION + new Vector2(410.0f, 150.0f), Color.DarkRed, (float)Math.PI / 2, size / 2, 1.0f, SpriteEffects.None, 0.5f);
			}
			if (drawTSAEdge_)
			{
				// The left tiles take the right half of the edge texture (x 200) and the right
				// tiles take the left half; the bottom tiles use the same halves flipped
				// vertically.
				batch.Draw(UIData.MENU_TSAEDGE, UIData.TSAEDGE_REC_LT, new Rectangle(LOADDELAY, 0, LOADDELAY, LOADDELAY), Color.White, 0, new Vector2(), SpriteEffects.None, 0);
				batch.Draw(UIData.MENU_TSAEDGE, UIData.TSAEDGE_REC_RT, new Rectangle(0, 0, LOADDELAY, LOADDELAY), Color.White, 0, new Vector2(), SpriteEffects.None, 0);
				batch.Draw(UIData.MENU_TSAEDGE, UIData.TSAEDGE_REC_LB, new Rectangle(LOADDELAY, 0, LOADDELAY, LOADDELAY), Color.White, 0, new Vector2(), SpriteEffects.FlipVertically, 0);
				batch.Draw(UIData.MENU_TSAEDGE, UIData.TSAEDGE_REC_RB, new Rectangle(0, 0, LOADDELAY, LOADDELAY), Color.White, 0, new Vector2(), SpriteEffects.FlipVertically, 0);
			}

			string selectedItem;
			string selectedOption = "";
			string str = "";
			Vector2 sSize;
			switch (name_)
			{
				// These two menus show only the selected key, large, in the bottom-right corner
				// inside the safe area.
				case "Credits":
				case "Final":
					selectedItem = menuOptions_.Keys.ElementAt(selectedItem_);
					size = FontsResource.MenuFontLarge.MeasureString(selectedItem);
					selItemPos = GlobalData.ScreenSize - UIData.SAFEAREA - size / 2 - new Vector2(30, 30);
					batch.DrawString(FontsResource.MenuFontLarge, selectedItem, selItemPos, Color.White, 0.0f, size / 2, SELECTED_SIZE, SpriteEffects.None, 0.5f);
					break;
				default:
					// In single-player one name and controller index are drawn; otherwise two rows
					// 30 pixels apart, with the second controller shown as "Unassigned" until it
					// is assigned.
					if (GlobalData.GameType == GameType.Single)
					{
						size = FontsResource.MenuFontSmall.MeasureString(UIData.MAINPLAYERNAMES[0]);
						batch.Draw(UIData.MENU_P1ICO, new Rectangle((int)(UIData.MAINPLAYERNAMEPOSITION.X - 20.0f), (int)(UIData.MAINPLAYERNAMEPOSITION.Y), 26, 26), null, Color.LightBlue, 0f, new Vector2(UIData.MENU_P1ICO.Width / 2, UIData.MENU_P1ICO.Height / 2), SpriteEffects.None, 0f);
						batch.DrawString(FontsResource.MenuFontSmall, UIData.MAINPLAYERNAMES[0], UIData.MAINPLAYERNAMEPOSITION, Color.LightBlue, 0.0f, new Vector2(0, size.Y / 2), 1.0f, SpriteEffects.None, 0f);
						batch.Draw(UIData.MENU_CONTROLLER, new Rectangle((int)(UIData.MAINPLAYERNAMEPOSITION.X + size.X + 20.0f), (int)(UIData.MAINPLAYERNAMEPOSITION.Y), 26, 26), null, Color.LightBlue, 0f, new Vector2(UIData.MENU_CONTROLLER.Width / 2, UIData.MENU_CONTROLLER.Height / 2), SpriteEffects.None, 0f);
						str = GlobalData.Input[0].Index.ToString();
						batch.DrawString(FontsResource.MenuFontSmall, string.Format("#{0}", str), UIData.MAINPLAYERNAMEPOSITION + new Vector2(size.X + 45, 0), Color.LightBlue, 0.0f, new Vector2(0, 13), 1.0f, SpriteEffects.None, 0f);
					}
					else
					{
						size = FontsResource.MenuFontSmall.MeasureString(UIData.MAINPLAYERNAMES[0]);
						Vector2 size1 = FontsResource.MenuFontSmall.MeasureString(UIData.MAINPLAYERNAMES[1]);
						batch.Draw(UIData.MENU_P1ICO, new Rectangle((int)(UIData.MAINPLAYERNAMEPOSITION.X - 30.0f), (int)(UIData.MAINPLAYERNAMEPOSITION.Y), (int)size.Y, (int)size.Y), null, Color.LightBlue, 0f, new Vector2(UIData.MENU_P1ICO.Width / 2, UIData.MENU_P1ICO.Height / 2), SpriteEffects.None, 0f);
						batch.DrawString(FontsResource.MenuFontSmall, UIData.MAINPLAYERNAMES[0], UIData.MAINPLAYERNAMEPOSITION, Color.LightBlue, 0.0f, new Vector2(0, size.Y / 2), 1.0f, SpriteEffects.None, 0f);
						batch.Draw(UIData.MENU_P2ICO, new Rectangle((int)(UIData.MAINPLAYERNAMEPOSITION.X - 30.0f), (int)(UIData.MAINPLAYERNAMEPOSITION.Y + 30), (int)size1.Y, (int)size1.Y), null, Color.LightBlue, 0f, new Vector2(UIData.MENU_P1ICO.Width / 2, UIData.MENU_P2ICO.Height / 2), SpriteEffects.None, 0f);
						batch.DrawString(FontsResource.MenuFontSmall, UIData.MAINPLAYERNAMES[1], UIData.MAINPLAYERNAMEPOSITION + new Vector2(0, 30), Color.LightBlue, 0.0f, new Vector2(0, size1.Y / 2), 1.0f, SpriteEffects.None, 0f);
						float mSize = Math.Max(size.X, size1.X);
						batch.Draw(UIData.MENU_CONTROLLER, new Rectangle((int)(UIData.MAINPLAYERNAMEPOSITION.X + mSize + 20.0f), (int)(UIData.MAINPLAYERNAMEPOSITION.Y), 26, 26), null, Color.LightBlue, 0f, new Vector2(UIData.MENU_CONTROLLER.Width / 2, UIData.MENU_CONTROLLER.Height / 2), SpriteEffects.None, 0f);
						batch.Draw(UIData.MENU_CONTROLLER, new Rectangle((int)(UIData.MAINPLAYERNAMEPOSITION.X + mSize + 20.0f), (int)(UIData.MAINPLAYERNAMEPOSITION.Y) + 30, 26, 26), null, Color.LightBlue, 0f, new Vector2(UIData.MENU_CONTROLLER.Width / 2, UIData.MENU_CONTROLLER.Height / 2), SpriteEffects.None, 0f);
						str = GlobalData.Input[0].Index.ToString();
						batch.DrawString(FontsResource.MenuFontSmall, string.Format("#{0}", str), UIData.MAINPLAYERNAMEPOSITION + new Vector2(mSize + 45, 0), Color.LightBlue, 0.0f, new Vector2(0, 13), 1.0f, SpriteEffects.None, 0f);
						str = GlobalData.Input[1].Assigned ? GlobalData.Input[1].Index.ToString() : "Unassigned";
						batch.DrawString(FontsResource.MenuFontSmall, string.Format("#{0}", str), UIData.MAINPLAYERNAMEPOSITION + new Vector2(mSize + 45, 30), Color.LightBlue, 0.0f, new Vector2(0, 13), 1.0f, SpriteEffects.None, 0f);
					}
					break;
			}

			if (name_ != "Credits" && name_ != "Final")
			{
				// The window is refit on every draw so it stays within range if the option count
				// has changed.
				maximumOption_ = Math.Min(menuOptions_.Count, minimumOption_ + maxItems_);
				minimumOption_ = Math.Max(0, maximumOption_ - maxItems_);

				if (!loading_)
				{
					for (int i = minimumOption_; i < maximumOption_; i++)
					{
						// The selected row is left out here and drawn below with a larger bar,
						// then again as glowing text.
						if (i != selectedItem_)
						{
							batch.Draw(UIData.MENU_BAR, new Vector2(UIData.ITEMSPOSITION.X - 25, UIData.ITEMSPOSITION.Y + (i - minimumOption_) * UIData.LINESPACING - 20), (menuOptions_.ElementAt(i).Value.MState == MenuOptionState.Normal ? Color.White : Color.Gray));
							selectedItem = menuOptions_.Keys.ElementAt(i);
							// For these four settings the current value in Args[1] is appended to
							// the label; every option must have at least one entry in Args.
							if (menuOptions_[selectedItem].Args[0] == "MUSIC_VOLUME" || menuOptions_[selectedItem].Args[0] == "SOUND_VOLUME" || menuOptions_[selectedItem].Args[0] == "SAFE_AREA_X" || menuOptions_[selectedItem].Args[0] == "SAFE_AREA_Y")
								selectedItem += menuOptions_[selectedItem].Args[1];
							size = FontsResource.MenuFontLarge.MeasureString(selectedItem);
							batch.DrawString(FontsResource.MenuFontLarge, selectedItem, new Vector2(UIData.ITEMSPOSITION.X, UIData.ITEMSPOSITION.Y + (i - minimumOption_) * UIData.LINESPACING), (menuOptions_.ElementAt(i).Value.MState == MenuOptionState.Normal ? Color.LightBlue : Color.Gray), 0.0f, new Vector2(0, size.Y / 2), 1.0f, SpriteEffects.None, 0.5f);
						}
					}

					selItemPos = new Vector2(UIData.ITEMSPOSITION.X, UIData.ITEMSPOSITION.Y + (selectedItem_ - minimumOption_) * UIData.LINESPACING);
					batch.Draw(UIData.MENU_BARSELECT, new Rectangle((int)(selItemPos.X - 25 + UIData.MENU_BARSELECT.Width / 2), (int)(selItemPos.Y - 20 + UIData.MENU_BARSELECT.Height / 2), (int)(UIData.MENU_BARSELECT.Width * SELECTED_SIZE), (int)(UIData.MENU_BARSELECT.Height * SELECTED_SIZE)), null, (menuOptions_.ElementAt(selectedItem_).Value.MState == MenuOptionState.Normal ? Color.White : Color.Gray), 0f, new Vector2(UIData.MENU_BARSELECT.Width / 2, UIData.MENU_BARSELECT.Height / 2), SpriteEffects.None, 0f);
					selectedItem = menuOptions_.Keys.ElementAt(selectedItem_);
					// The tip is drawn four times in black, offset by one pixel diagonally, then
					// once in light blue on top, which gives an outline. The origin's Y is the tip
					// height measured in the large font, so the text sits above TIPPOSITION.
					if (menuOptions_[selectedItem].Tip != null)
					{
						size.Y = FontsResource.MenuFontLarge.MeasureString(menuOptions_[selectedItem].Tip).Y;
						size.X = 0;
						batch.DrawString(FontsResource.MenuFontSmall, menuOptions_[selectedItem].Tip, new Vector2(UIData.TIPPOSITION.X - 1, UIData.TIPPOSITION.Y - 1), Color.Black, 0.0f, size, 1.0f, SpriteEffects.None, 0f);
						batch.DrawString(FontsResource.MenuFontSmall, menuOptions_[selectedItem].Tip, new Vector2(UIData.TIPPOSITION.X + 1, UIData.TIPPOSITION.Y - 1), Color.Black, 0.0f, size, 1.0f, SpriteEffects.None, 0f);
						batch.DrawString(FontsResource.MenuFontSmall, menuOptions_[selectedItem].Tip, new Vector2(UIData.TIPPOSITION.X - 1, UIData.TIPPOSITION.Y + 1), Color.Black, 0.0f, size, 1.0f, SpriteEffects.None, 0f);
						batch.DrawString(FontsResource.MenuFontSmall, menuOptions_[selectedItem].Tip, new Vector2(UIData.TIPPOSITION.X + 1, UIData.TIPPOSITION.Y + 1), Color.Black, 0.0f, size, 1.0f, SpriteEffects.None, 0f);
						batch.DrawString(FontsResource.MenuFontSmall, menuOptions_[selectedItem].Tip, UIData.TIPPOSITION, Color.LightBlue, 0.0f, size, 1.0f, SpriteEffects.None, 0f);
					}
					if (menuOptions_[selectedItem].Args[0] == "MUSIC_VOLUME" || menuOptions_[selectedItem].Args[0] == "SOUND_VOLUME" || menuOptions_[selectedItem].Args[0] == "SAFE_AREA_X" || menuOptions_[selectedItem].Args[0] == "SAFE_AREA_Y")
						selectedItem += menuOptions_[selectedItem].Args[1];
					// Passes the label to the glow pass; it stays empty for Credits and Final and
					// while loading, so the glow pass draws no label then.
					selectedOption = selectedItem;
					if (name_ != "Credits" && name_ != "Final")
					{
						// Arrows show only when rows are hidden above or below the window.
						if (minimumOption_ > 0)
							arrowUp_.Draw(batch);
						if (maximumOption_ < menuOptions_.Count)
							arrowDown_.Draw(batch);
					}
				}
				else
				{
					// Rows that have already appeared are drawn in full; the row at
					// currentLoading_ fades in by loadCtr_ / LOADDELAY, for example half opacity
					// 100 ms into its step.
					for (int i = 0; i < currentLoading_; i++)
					{
						batch.Draw(UIData.MENU_BAR, new Vector2(UIData.ITEMSPOSITION.X - 25, UIData.ITEMSPOSITION.Y + (i - minimumOption_) * UIData.LINESPACING - 20), Color.White);
						selectedItem = menuOptions_.Keys.ElementAt(i);
						size = FontsResource.MenuFontLarge.MeasureString(selectedItem);
						batch.DrawString(FontsResource.MenuFontLarge, selectedItem, new Vector2(UIData.ITEMSPOSITION.X, UIData.ITEMSPOSITION.Y + (i - minimumOption_) * UIData.LINESPACING), Color.LightBlue, 0.0f, new Vector2(0, size.Y / 2), 1.0f, SpriteEffects.None, 0.5f);
					}
					batch.Draw(UIData.MENU_BAR, new Vector2(UIData.ITEMSPOSITION.X - 25, UIData.ITEMSPOSITION.Y + (currentLoading_ - minimumOption_) * UIData.LINESPACING - 20), Color.White * ((float)loadCtr_ / LOADDELAY));
				}
			}
			batch.End();
			g.SetRenderTarget(null);
			// The second pass puts the title image and the selected label into LIGHTING_RT, which
			// is the only target the glow is applied to.
			g.SetRenderTarget(GraphicsData.LIGHTING_RT);
			g.Clear(ClearOptions.Target, Color.Black, 1.0f, 0);
			batch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
			batch.Draw(UIData.MENU_TITLE, UIData.TITLE_REC, Color.White);
			sSize = FontsResource.MenuFontLarge.MeasureString(selectedOption);
			batch.DrawString(FontsResource.MenuFontLarge, selectedOption, selItemPos - new Vector2(50, 0), (menuOptions_.ElementAt(selectedItem_).Value.MState == MenuOptionState.Normal ? Color.White : Color.Gray), 0.0f, new Vector2(0, sSize.Y / 2), SELECTED_SIZE, SpriteEffects.None, 0.5f);
			batch.End();
			g.SetRenderTarget(null);

			// Glow strength swings between 0.7 and 1.3 as fxCtr_ goes round.
			GraphicsData.PPGLOW.ApplyEffect(GraphicsData.LIGHTING_RT, GraphicsData.LIGHTING_RT, 1 + 0.3f * (float)Math.Sin(fxCtr_));

			g.BlendState = BlendState.Additive;
			Rectangle scaledResolution = new Rectangle(0, 0, GlobalData.GraphicsDevice.Viewport.Width, GlobalData.GraphicsDevice.Viewport.Height);

			// The list is copied opaquely to the back buffer, then the glowing layer is added on
			// top.
			batch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
			g.Clear(ClearOptions.Target, Color.Black, 1.0f, 0);
			batch.Draw(GraphicsData.FINAL_RT, scaledResolution, Color.White);
			batch.End();

			batch.Begin(SpriteSortMode.Immediate, BlendState.Additive);
			batch.Draw(GraphicsData.LIGHTING_RT, scaledResolution, Color.White);
			batch.End();

			// Drawn last so the back hint sits over everything.
			if (drawBackButton)
				DrawBackButton(batch);
		}

		/// <summary>
		/// Raises the choice event for the option with the given key; the dictionary indexer throws
		/// if the key is missing.
		/// </summary>
		protected void SelectMenuOption(string option, int playerID)
		{
			OnChooseMenuOption(menuOptions_[option], playerID);
		}

		protected void UpdateChoice(GameTime time)
		{
			// No navigation while the system guide overlay is open.
			if (Guide.IsVisible)
				return;
			// The starting index is kept so the change sound plays only when the selection
			// actually moves.
			int selectedItem = selectedItem_;

			if (menuOptions_ == null)
				return;
			bool scrolling = false;

			// The second player is polled only in multiplayer with an assigned controller.
			for (int playerIndex = 0; playerIndex < ((GlobalData.GameType == GameType.Multiplayer && GlobalData.Input[1].Assigned) ? 2 : 1); playerIndex++)
			{
				// Vertical navigation is ignored while the X axis is held.
				if (!GlobalData.Input[playerIndex].Is_X_Axis_Down())
				{
					// Negative stick Y moves up. The first frame of a tilt steps once at once;
					// later frames add Y / (24 / divisor). After an idle reset the divisor is 1,
					// so full tilt adds 1/24 per frame and repeats after 24 frames; after each
					// repeat the divisor is 3, which adds 1/8 per frame and repeats every 8
					// frames.
					if (GlobalData.Input[playerIndex].LeftStickPosition.Y < -.1f || 
						GlobalData.Input[playerIndex].RightStickPosition.Y < -0.1f)
					{
						tsCtr_ += Math.Min(GlobalData.Input[playerIndex].LeftStickPosition.Y, GlobalData.Input[playerIndex].RightStickPosition.Y) / (24 / tsCtr_Divisor);
						if (tsCtr_ <= -1f)
						{
							// The cast truncates toward zero, so -1.04 moves by exactly one row.
							selectedItem_ += (int)tsCtr_;
							tsCtr_ = 0f;
							tsCtr_Divisor = 3;
						}
						if (!tsSingleScroll_)
						{
							--selectedItem_;
							tsCtr_ = 0f;
							tsSingleScroll_ = true;
						}
						ctr_ = 0;
						scrolling = true;
					}
					else if (GlobalData.Input[playerIndex].LeftStickPosition.Y > 0.1f ||
						GlobalData.Input[playerIndex].RightStickPosition.Y > 0.1f)
					{
						tsCtr_ += Math.Max(GlobalData.Input[playerIndex].LeftStickPosition.Y, GlobalData.Input[playerIndex].RightStickPosition.Y) / (24 / tsCtr_Divisor);
						if (tsCtr_ >= 1f)
						{
							selectedItem_ += (int)tsCtr_;
							tsCtr_ = 0f;
							tsCtr_Divisor = 3;
						}
						if (!tsSingleScroll_)
						{
							++selectedItem_;
							tsCtr_ = 0f;
							tsSingleScroll_ = true;
						}
						ctr_ = 0;
						scrolling = true;
					}
					else if (GlobalData.Input[playerIndex].CurrentGamepadState.DPad.Up == ButtonState.Pressed &&
						GlobalData.Input[playerIndex].LastGamepadState.DPad.Up == ButtonState.Released)
					{
						--selectedItem_;
						scrolling = true;
					}
					else if (GlobalData.Input[playerIndex].CurrentGamepadState.DPad.Down == ButtonState.Pressed &&
						GlobalData.Input[playerIndex].LastGamepadState.DPad.Down == ButtonState.Released)
					{
						++selectedItem_;
						scrolling = true;
					}
				}
				// A chooses the current selection; B sends a BACK option straight to MenuManager,
				// whatever this menu contains.
				if (GlobalData.Input[playerIndex].IsNewPress(Buttons.A))
				{
					OnChooseMenuOption(menuOptions_.Values.ElementAt(selectedItem_), playerIndex);
					SoundsResource.Play(SoundsList.OPTION_SELECT, Vector2.Zero, UIData.MENUCHANGE_GAIN);
				}
				if (GlobalData.Input[playerIndex].IsNewPress(Buttons.B))
				{
					GlobalData.MenuManager.menu_OnChooseMenuOption(new MenuOption(new string[] { "BACK" }), playerIndex);
					SoundsResource.Play(SoundsList.OPTION_SELECT, Vector2.Zero, UIData.MENUCHANGE_GAIN);
				}
			}
			// With no movement input from any player the repeat state is reset, so the next tilt
			// steps immediately.
			if (!scrolling)
			{
				scrolling_ = false;
				ctr_ = 0;
				tsCtr_ = 0f;
				tsCtr_Divisor = 1;
				tsSingleScroll_ = false;
			}
			if (!scrolling_)
			{
				// Wraps around: -1 becomes the last index and Count becomes 0; the else branch
				// clamps instead.
				if (selectedItem_ < 0)
					selectedItem_ = menuOptions_.Count - 1;
				if (selectedItem_ > menuOptions_.Count - 1)
					selectedItem_ = 0;
			}
			else
			{
				selectedItem_ = (int)MathHelper.Clamp(selectedItem_, 0.0f, menuOptions_.Count - 1);
			}

			// Moving below the window shifts it down: with maxItems_ 8 and selection 9,
			// minimumOption_ becomes 2; maximumOption_ is refit in Draw.
			if (selectedItem_ >= maximumOption_)
			{
				minimumOption_ = Math.Max(0, selectedItem_ - maxItems_ + 1);
			}
			// Moving above the window: with selection 1, maximumOption_ becomes min(Count, 9) and
			// minimumOption_ becomes 1.
			if (selectedItem_ < minimumOption_)
			{
				maximumOption_ = Math.Min(menuOptions_.Count, selectedItem_ + maxItems_);
				minimumOption_ = Math.Max(0, maximumOption_ - maxItems_);
			}

			if (selectedItem != selectedItem_)
				SoundsResource.Play(SoundsList.MENU_CHANGE, Vector2.Zero, UIData.MENUCHANGE_GAIN);
		}

		public virtual void Update(GameTime time)
		{
			// fxCtr_ is static, so each menu updated in a frame advances the shared pulse.
			fxCtr_ += 0.02f;
			fxCtr_ %= MathHelper.TwoPi;
			// Cycles through 0 to 499 milliseconds.
			eLCtr_ = (eLCtr_ + time.ElapsedGameTime.Milliseconds) % 500;
			// Input and arrow animation run only when input is not locked and no reveal is in
			// progress.
			if (!IsInputLocked && !loading_)
			{
				UpdateChoice(time);

				if (minimumOption_ > 0)
					arrowUp_.Update(time);
				if (maximumOption_ < menuOptions_.Count)
					arrowDown_.Update(time);
			}
			else if (loading_)
			{
				// Each row takes LOADDELAY milliseconds, so eight rows take about 1.6 seconds;
				// once currentLoading_ reaches maximumOption_ the reveal ends and input resumes on
				// the next update.
				if (currentLoading_ < maximumOption_)
				{
					if (loadCtr_ < LOADDELAY)
						loadCtr_ = Math.Min(LOADDELAY, loadCtr_ + time.ElapsedGameTime.Milliseconds);
					else
					{
						loadCtr_ = 0;
						currentLoading_++;
					}
				}
				else
					loading_ = false;
			}
		}

		/// <summary>
		/// Uses its own Begin/End after the composite. The leading spaces in the label leave room
		/// for the B button icon drawn at the same x; both positions are fractions of the screen
		/// size minus the safe area.
		/// </summary>
		protected virtual void DrawBackButton(SpriteBatch batch)
		{
			batch.Begin();
			batch.DrawString(FontsResource.TitleFont, "    : Back", new Vector2((GlobalData.ScreenSize.X - UIData.SAFEAREA.X) * 0.81f, (GlobalData.ScreenSize.Y - UIData.SAFEAREA.Y) * 0.87f), Color.DarkRed, 0f, new Vector2(), 0.8f, SpriteEffects.None, 0);
			batch.Draw(UIData.B_BUTTON, new Rectangle((int)((GlobalData.ScreenSize.X - UIData.SAFEAREA.X) * 0.81f), (int)((GlobalData.ScreenSize.Y - UIData.SAFEAREA.Y) * 0.88f), 40, 40), Color.White);

			batch.End();
		}

		/// <summary>
		/// Draw compares it with "Credits" and "Final" to pick the single-item layout.
		/// </summary>
		public string Name
		{
			get { return name_; }
		}

		/// <summary>
		/// Returns the live dictionary, so changes made by callers show on the next Draw.
		/// </summary>
		public Dictionary<string, MenuOption> MenuOptions
		{
			get { return menuOptions_; }
		}
	}
}
