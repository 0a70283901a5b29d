using ThirtySevenDaysToDie.Graphics;
using Microsoft.Xna.Framework;

namespace ThirtySevenDaysToDie.Objects.Player_Object
{
    /// <summary>
    /// Special camera object that stays at the midpoint of the first two players.
    /// </summary>
    public class CameraDummy : GameObject
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CameraDummy()
        {
        }

        /// <summary>
        /// Requires at least two entries in the player list, otherwise indexing slot 1 throws.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // (a - b) / 2 + b is the midpoint; for players at (0,0) and (100,40) the camera sits
            // at (50,20).
            this.Position = (GameData.LEVEL.LevelData.Players.GameObjects[0].Position - GameData.LEVEL.LevelData.Players.GameObjects[1].Position) / 2
                + GameData.LEVEL.LevelData.Players.GameObjects[1].Position;
        }
    }
}
