/*
 * Shows a caught exception on screen as a separate XNA game. The constructor stores the exception,
 * sets an 853×480 back buffer, adds a VirtualPad component and installs a content manager over
 * three content folders. LoadContent loads the dialog font. Update turns controller 1 input into
 * the scroll offsets horzPos and vertPos. Draw writes fixed header lines plus the exception's
 * message, inner exception and stack trace, shifted by those offsets.
 */
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ThirtySevenDaysToDie
{
  public class CrashDebugger : Microsoft.Xna.Framework.Game
  {
    GraphicsDeviceManager graphics;
    SpriteBatch spriteBatch;
    SpriteFont font;
    readonly Exception exception;
    
    /// <summary>
    /// Scroll offsets in pixels, kept by Update within -5000..50 horizontally and -1000..0
    /// vertically; Draw moves the stack trace by the full amounts, but the message and
    /// inner-exception lines only by half of horzPos and not vertically.
    /// </summary>
    int horzPos = 0;
    int vertPos = 0;

    public CrashDebugger(Exception exception)
    {
      this.exception = exception;
      graphics = new GraphicsDeviceManager(this);
      Components.Add(new VirtualPad(this));
      Content.RootDirectory = "Content";

      graphics.PreferredBackBufferWidth = 853;
      graphics.PreferredBackBufferHeight = 480;

      // Initialize the content manager as Microsoft.Xna.Framework.Game is about to do
      base.Content = new multipleProfileTarget.ContentManager2(Services, "Common_Content", "HiDef_Content", "Reach_Content");
    }

    protected override void LoadContent()
    {
      font = Content.Load<SpriteFont>("Fonts/DialogFont");
      spriteBatch = new SpriteBatch(GraphicsDevice);
    }

    protected override void Update(GameTime gameTime)
    {
      if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
        Exit();

      // Each held input moves the view once per Update call, 5 pixels sideways or 2 vertically;
      // D-pad and stick are tested separately, so holding both to the right adds 10 in one frame.
      if (GamePad.GetState(PlayerIndex.One).DPad.Left == ButtonState.Pressed)
        horzPos -= 5;
      if (GamePad.GetState(PlayerIndex.One).DPad.Right == ButtonState.Pressed)
        horzPos += 5;

      if (GamePad.GetState(PlayerIndex.One).DPad.Up == ButtonState.Pressed)
        vertPos -= 2;
      if (GamePad.GetState(PlayerIndex.One).DPad.Down == ButtonState.Pressed)
        vertPos += 2;

      if (GamePad.GetState(PlayerIndex.One).ThumbSticks.Left.X < -0.5)
        horzPos -= 5;
      if (GamePad.GetState(PlayerIndex.One).ThumbSticks.Left.X > 0.5)
        horzPos += 5;

      // Stick Y is positive when pushed up, so the sign is inverted here to match the D-pad:
      // pushing up lowers vertPos just as DPad.Up does.
      if (GamePad.GetState(PlayerIndex.One).ThumbSticks.Left.Y < -0.5)
        vertPos += 2;
      if (GamePad.GetState(PlayerIndex.One).ThumbSticks.Left.Y > 0.5)
        vertPos -= 2;

      // Clamping runs after all inputs are applied, e.g. horzPos 48 plus 5 gives 53, which is cut
      // back to 50.
      if (horzPos < -5000)
        horzPos = -5000;
      if (horzPos > 50)
        horzPos = 50;

      if (vertPos < -1000)
        vertPos = -1000;
      if (vertPos > 0)
        vertPos = 0;
      
      base.Update(gameTime);
    }

    protected override void Draw(GameTime gameTime)
    {
      GraphicsDevice.Clear(Color.Black);
      spriteBatch.Begin();

      spriteBatch.DrawString(font, string.Format("37 Days to Die has encountered a problem and crashed."), new Vector2(200, 40), Color.Aquamarine, 0.0f, new Vector2(0, 0), 0.75f, SpriteEffects.None, 0.0f);
      spriteBatch.DrawString(font, string.Format("We apologize for the inconvenience!"), new Vector2(200, 60), Color.MediumTurquoise, 0.0f, new Vector2(0, 0), 0.75f, SpriteEffects.None, 0.0f);

      spriteBatch.DrawString(font, string.Format("**** CRASH LOG ****"), new Vector2(200, 100), Color.Red, 0.0f, new Vector2(0, 0), 0.75f, SpriteEffects.None, 0.0f);
      spriteBatch.DrawString(font, string.Format("On Controller 1:  Press Back to Exit;   Left/Right/Up/Down to scroll"), new Vector2(20, 120), Color.Aquamarine, 0.0f, new Vector2(0, 0), 0.75f, SpriteEffects.None, 0.0f);

      // horzPos/2 is integer division truncating toward zero, so horzPos -5 gives -2 and the line
      // starts at x 18.
      spriteBatch.DrawString(font, string.Format("Exception: {0}", exception.Message), new Vector2(20+(horzPos/2), 140), Color.White, 0.0f, new Vector2(0, 0), 0.75f, SpriteEffects.None, 0.0f);
      spriteBatch.DrawString(font, string.Format("Inner Exception: {0}", exception.InnerException), new Vector2(20 + (horzPos/2), 180), Color.White, 0.0f, new Vector2(0, 0), 0.75f, SpriteEffects.None, 0.0f);
      spriteBatch.DrawString(font, string.Format("Stack Trace:\n{0}", exception.StackTrace), new Vector2(20+horzPos, 200+vertPos), Color.White, 0.0f, new Vector2(0, 0), 0.75f, SpriteEffects.None, 0.0f);

      spriteBatch.End();

      base.Draw(gameTime);
    }
  }
}
