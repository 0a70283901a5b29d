using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ThirtySevenDaysToDie.Camera
{
    /// <summary>
    /// LogicalGamer is a simple static class that can be used to return 
    /// a logical PlayerIndex that is remappable by the developer.
    /// </summary>
    public static class LogicalGamer
    {
        /// <summary>
        /// Logical-to-physical pad map. The static array is shared by every caller and changed by
        /// SetPlayerIndex.
        /// </summary>
        private static readonly PlayerIndex[] playerIndices = { PlayerIndex.One, PlayerIndex.Two, PlayerIndex.Three, PlayerIndex.Four };
        /// <summary>
        /// Flags are set only by SetPlayerIndex and never cleared in this class.
        /// </summary>
        public static bool[] PlayerAssigned = new bool[4] {false,false,false,false};

        public static PlayerIndex GetPlayerIndex(LogicalGamerIndex index)
        {
            return playerIndices[(int)index];
        }

        public static int GetLogicIndex(PlayerIndex index)
        {
            for (int i = 0; i < global::ThirtySevenDaysToDie.Camera.LogicalGamer.playerIndices.Length; i++)
            {
                if (playerIndices[i] == index)
                {
                    return i;
                }
            }
            
            // Returns -1 when no logical slot maps to the pad. If two slots share a pad, the lower
            // slot wins.
            return -1;
        }

        public static void SetPlayerIndex(LogicalGamerIndex gamerIndex, PlayerIndex playerIndex)
        {
            // InputHelpers already built keep the PlayerIndex they read at construction; use their
            // Index setter to follow a remap.
            PlayerAssigned[(int)gamerIndex] = true;
            playerIndices[(int)gamerIndex] = playerIndex;
        }
    }

    /// <summary>
    /// InputHelper is a simple class that contains convenience Properties used to determine
    /// most of the Input devices hooked to the PC.
    /// </summary>
    public class InputHelper
    {
        public bool Assigned { get; set; }
        
        // GamePad
        private GamePadState _lastGamepadState;
        private GamePadState _currentGamepadState;

        private PlayerIndex _index;

        private bool refreshData;

        /// <summary>
        /// Create an input-object assigned to a specified gamerIndex
        /// </summary>
        /// <param name="index">A Logical gamer index, normally 0 - 3 (4 posible players)</param>
        public InputHelper(LogicalGamerIndex index)
        {
            // The pad is resolved once here, not on every Update.
            _index = LogicalGamer.GetPlayerIndex(index);
        }

        /// <summary>
        /// Method tells us if the X-Axis is down.
        /// </summary>
        /// <returns>The result of the is-down test</returns>
        public bool Is_X_Axis_Down()
        {
            // A stick counts as centred within ±0.2 (exclusive). Either stick past that, or a held
            // D-pad left/right, counts as down.
            if (LeftStickPosition.X > -0.2f && LeftStickPosition.X < 0.2f && RightStickPosition.X > -0.2f && RightStickPosition.X < 0.2f)
            {
                if (CurrentGamepadState.DPad.Left == ButtonState.Released && CurrentGamepadState.DPad.Right == ButtonState.Released)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Method tells us if the Y-Axis is down.
        /// </summary>
        /// <returns>The result of the is-down test</returns>
        public bool Is_Y_Axis_Down()
        {
            if (LeftStickPosition.Y > -0.2f && LeftStickPosition.Y < 0.2f && RightStickPosition.Y > -0.2f && RightStickPosition.Y < 0.2f)
            {
                if (CurrentGamepadState.DPad.Up == ButtonState.Released && CurrentGamepadState.DPad.Down == ButtonState.Released)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Unique update method that takes advantage of all the Properties we
        /// created in the Helper.
        /// Call this at the beginning of your Update() function.
        /// </summary>
        public void Update()
        {
            // Enables the double poll in the Index setter only after the first regular Update.
            if (!refreshData) { refreshData = true; }
            // Shift before polling so last and current stay one update apart, which the press
            // helpers rely on.
            _lastGamepadState = _currentGamepadState;

            _currentGamepadState = GamePad.GetState(_index);
        }

        #region Set-Get Properties

        public GamePadState LastGamepadState { get { return _lastGamepadState; } }

        public GamePadState CurrentGamepadState { get { return _currentGamepadState; } }

        #endregion

        #region Gamepad Utility Properties

        /// <summary>
        /// Change the Player number of the _gamePadState.
        /// </summary>
        public PlayerIndex Index
        {
            get { return _index; }
            set
            {
                _index = value;
                if (refreshData)
                {
                    // Polling twice makes both states come from the new pad. Otherwise the press
                    // helpers would compare the old pad with the new one and could report presses
                    // that never happened.
                    Update(); Update();
                }
            }
        }
        /// <summary>
        /// Get the current Left Stick position as a Vector2.
        /// This stops you from having to deal with a stupid struct when all
        /// you really need are the X & Y values.
        /// </summary>
        public Vector2 LeftStickPosition
        {
            // Y is negated so pushing up gives a negative value, matching screen coordinates. For
            // example, stick fully up reads -1.
            get { return new Vector2(_currentGamepadState.ThumbSticks.Left.X, -CurrentGamepadState.ThumbSticks.Left.Y); }
        }

        /// <summary>
        /// Get the current Right Stick position as a Vector2.
        /// This stops you from having to deal with a stupid struct when all
        /// you really need are the X & Y values.
        /// </summary>
        public Vector2 RightStickPosition
        {
            get { return new Vector2(_currentGamepadState.ThumbSticks.Right.X, -_currentGamepadState.ThumbSticks.Right.Y); }
        }

        /// <summary>
        /// Get the current Left Stick velocity as a Vector2.
        /// This stops you from having to deal with a stupid struct when all
        /// you really need are the X & Y values.
        /// </summary>
        public Vector2 LeftStickVelocity
        {
            get
            {
                // This is the change per update, not per second. For example, Y going from 0.2 to
                // 0.7 gives -0.5 after the flip.
                Vector2 v = _currentGamepadState.ThumbSticks.Left - _lastGamepadState.ThumbSticks.Left;
                return new Vector2(v.X, -v.Y);
            }
        }

        /// <summary>
        /// Get the current Right Stick velocity as a Vector2.
        /// This stops you from having to deal with a stupid struct when all
        /// you really need are the X & Y values.
        /// </summary>
        public Vector2 RightStickVelocity
        {
            get
            {
                Vector2 v = _currentGamepadState.ThumbSticks.Right - _lastGamepadState.ThumbSticks.Right;
                return new Vector2(v.X, -v.Y);
            }
        }

        /// <summary>
        /// Get the current Left Trigger position.
        /// This stops you from having to deal with a stupid struct when all
        /// you really need is a float.
        /// </summary>
        public float LeftTriggerPosition
        {
            get { return _currentGamepadState.Triggers.Left; }
        }

        /// <summary>
        /// Get the current Right Trigger position.
        /// This stops you from having to deal with a stupid struct when all
        /// you really need is a float.
        /// </summary>
        public float RightTriggerPosition
        {
            get { return _currentGamepadState.Triggers.Right; }
        }

        /// <summary>
        /// Get the current Left Trigger velocity.
        /// This stops you from having to deal with a stupid struct when all
        /// you really need is a float.
        /// </summary>
        public float LeftTriggerVelocity
        {
            // Triggers range 0 to 1, so the change lies between -1 and 1.
            get { return _currentGamepadState.Triggers.Left - _lastGamepadState.Triggers.Left; }
        }

        /// <summary>
        /// Get the current Right Trigger velocity.
        /// This stops you from having to deal with a stupid struct when all
        /// you really need is a float.
        /// </summary>
        public float RightTriggerVelocity
        {
            get { return _currentGamepadState.Triggers.Right - _lastGamepadState.Triggers.Right; }
        }

        #endregion

        #region Multiple Input Utility Properties

        /// <summary>
        /// Shortcut for Exit Push
        /// </summary>
        public Boolean ExitRequested
        {
            // Both buttons must be held on two consecutive updates.
            get { return IsCurPress(Buttons.Start) && IsCurPress(Buttons.Back); }
        }

        /// <summary>
        /// This generic helper command will tell us if the Button is a "new" press
        /// Meaning it wasn't pressed in the previous update but is down on the current update
        /// </summary>
        /// <param name="button">The "Button" you want to check</param>
        public Boolean IsNewPress(Buttons button)
        {
            // True for exactly one update per press.
            return _lastGamepadState.IsButtonUp(button) && _currentGamepadState.IsButtonDown(button);
        }

        public Boolean IsCurPress(Buttons button)
        {
            // Needs the button down in both states, so it is false on the first update of a press.
            return (_lastGamepadState.IsButtonDown(button)) && (_currentGamepadState.IsButtonDown(button));
        }
        /// <summary>
        /// Method that tells if the argument was pressed but is no longer pressed.
        /// </summary>
        /// <param name="button">The button to check</param>
        /// <returns>Bool</returns>
        public Boolean IsOldPress(Buttons button)
        {
            return _lastGamepadState.IsButtonDown(button) && _currentGamepadState.IsButtonUp(button);
        }

        #endregion
    }

}
