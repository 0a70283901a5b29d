/*
 * Static driver for story cutscenes. Play(int) shows the loading screen and loads the comic on a
 * background thread, which reports LoadComplete. The parameterless Play then switches the global
 * state to Slideshow and starts the comic and ambient music. Update advances the comic, handles A
 * for the next frame and B to end, restarts music after a cooldown, and raises OnComplete when the
 * comic finishes or is ended. The handler attached by InitializeComics restores the earlier state.
 */
using System;
using System.Threading;
using ThirtySevenDaysToDie.UI;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Comic_Player;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace ThirtySevenDaysToDie.Storyline
{
	public static class AnimComicsPlayer
	{
		/// <summary>
		/// Milliseconds to wait with music stopped before ambient music is started again.
		/// </summary>
		const int SONG_PLAY_COOLDOWN = 5000;
		
		public static event EventHandler OnComplete;
		
		/// <summary>
		/// Must run once before a comic ends, because Update invokes OnComplete directly. Each
		/// extra call attaches the handler again.
		/// </summary>
		public static void InitializeComics()
		{
			OnComplete += AnimComicsPlayer_OnComplete;
		}
		
		private static void AnimComicsPlayer_OnComplete(object sender, EventArgs e)
		{
			if (comic_ != null) { comic_ = null; }
			
			controlsTimer = 120;
			isPlaying_ = false;
			Fader.Fade = Fader.FadeType.black;
			// Restores the state saved by Play, overriding the Game state set when B ends the
			// comic.
			GlobalData.GlobalState = oldState_;
		}
		
		public static void Play(int comicID)
		{
			global::ThirtySevenDaysToDie.UI.LoadingScreen.LoadComics();
			new Thread(new ParameterizedThreadStart(LoadingThread))
			{ IsBackground = true }.Start(comicID);
		}
		
		static void LoadingThread(object comicID)
		{
			comic_ = new global::ThirtySevenDaysToDie.Comic_Player.ComicPlayer();
			// For example, ID 3 loads Storyline/anim-scene3/scene3.xml under the content root's
			// Common_Content folder.
			comic_.LoadComic("Storyline/anim-scene" + (int)comicID + "/", "scene" + comicID.ToString(), GlobalData.ContentManager);
			global::ThirtySevenDaysToDie.UI.LoadingScreen.LoadComplete();
		}
		
		/// <summary>
		/// Starts the comic loaded by Play(int); does nothing if none has been loaded.
		/// </summary>
		public static void Play()
		{
			if (comic_ == null) { return; }
			
			oldState_ = GlobalData.GlobalState;
			GlobalData.GlobalState = GlobalState.Slideshow;
            isPlaying_ = true;
			controlsDisplayed = false;
			controlsTimer = 0;
			comic_.Play();
            SongsResource.PlayAmbient(-1);
			songCtr_ = 0;
		}
        
		public static void Update(GameTime time)
		{
			if (!isPlaying_) { return; }
			
			if (!comic_.Update(time))
			{
				OnComplete(null, null);
                SongsResource.StopImmediate();
				return;
			}
			
			// controlsTimer counts Update calls, and the button prompts hide when it reaches zero.
			if (controlsTimer > 0) { controlsTimer--; }
			if (controlsTimer == 0) { controlsDisplayed = false; }
			
			// A first press only shows the prompts; a press while they are shown skips to the next
			// frame.
			if (GlobalData.Input[0].IsNewPress(Buttons.A))
			{
				if (controlsDisplayed)
				{
					controlsTimer = 120;
					comic_.Skip();
				}
				else
				{
					controlsDisplayed = true;
					controlsTimer = 120;
				}
			}
			else if (GlobalData.Input[0].IsNewPress(Buttons.B) || GlobalData.GameManager.autoNext_)
			{
				// autoNext_ ends the comic at once, without first showing the prompts.
				if (controlsDisplayed || GlobalData.GameManager.autoNext_)
				{
					controlsTimer = 120;
					isPlaying_ = false;
					GlobalData.GlobalState = GlobalState.Game;
					OnComplete(null, null);
                    SongsResource.StopImmediate();
				}
				else
				{
					controlsDisplayed = true;
					controlsTimer = 120;
				}
			}

            // Music is restarted only after it has stayed stopped for SONG_PLAY_COOLDOWN
            // accumulated milliseconds.
            if (SongsResource.Volume > 0f && MediaPlayer.State == MediaState.Stopped)
            {
                if (songCtr_ < SONG_PLAY_COOLDOWN)
                {
                    songCtr_ += time.ElapsedGameTime.Milliseconds;
                    return;
                }
                SongsResource.PlayAmbient(-1);
                songCtr_ = 0;
            }
		}
		
		public static void Draw(SpriteBatch batch)
		{
			if (!isPlaying_) { return; }
			
			comic_.Draw(batch);
			
			if (controlsDisplayed)
			{
				batch.Begin();
				
				// Prompt alpha is controlsTimer / 30, so prompts stay opaque until the last 30
				// ticks and then fade out; a timer of 15 gives 0.5.
				batch.Draw(UIData.A_BUTTON, new Rectangle((int)(UIData.SAFEAREA.X + 10), (int)(GlobalData.ScreenSize.Y - (UIData.SAFEAREA.Y + 70)), 50, 50), Color.White * (controlsTimer / 30f));
				batch.DrawString(FontsResource.MenuFontLarge, "Next", new Vector2(UIData.SAFEAREA.X + 65, (GlobalData.ScreenSize.Y - UIData.SAFEAREA.Y) - 60), UIData.TEXTOCOLOR[0] * (controlsTimer / 30f));
				
				batch.Draw(UIData.B_BUTTON, new Rectangle((int)(GlobalData.ScreenSize.X - UIData.SAFEAREA.X - 65 - FontsResource.MenuFontLarge.MeasureString("Skip").X), (int)(GlobalData.ScreenSize.Y - (UIData.SAFEAREA.Y + 70)), 50, 50), Color.White * (controlsTimer / 30f));
				batch.DrawString(FontsResource.MenuFontLarge, "Skip", new Vector2(GlobalData.ScreenSize.X - UIData.SAFEAREA.X - 10 - FontsResource.MenuFontLarge.MeasureString("Skip").X, (GlobalData.ScreenSize.Y - UIData.SAFEAREA.Y) - 60), UIData.TEXTOCOLOR[0] * (controlsTimer / 30f));
				
				batch.End();
			}
		}
        
		private static global::ThirtySevenDaysToDie.Comic_Player.ComicPlayer comic_;
		private static int songCtr_ = 0;
        private static bool isPlaying_ = false;
        
        private static bool controlsDisplayed = false;
        private static int controlsTimer = 0;
        
        private static GlobalState oldState_;
	}
}
