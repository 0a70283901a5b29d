/*
 * Background objects that drift across and around the level. FlyingObjectSettings carries the
 * ranges, and the constructor loads the texture named there. Initialize rolls size, spin and speed
 * and places the object just outside one edge. Update moves it by a fixed step each call and kills
 * it once it passes beyond the spawn margin. Initialize must run before Update, since it sets
 * speed, spin and the alive flag.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Objects.Components;
using Microsoft.Xna.Framework.Content;

namespace ThirtySevenDaysToDie.Objects.Effect_Objects
{
    /// <summary>
    /// This will hold the data for setting up flying objects like the satellite and asteroids.
    /// </summary>
    public struct FlyingObjectSettings
    {

        public int MAX;
        public float SPAWN_CHANCE;
        /// <summary>
        /// SIZE_RANGE and ROTATION_SPEED_RANGE use X as the lower and Y as the upper bound;
        /// SPEED_MIN, SPEED_MAX and SPEED_THRESHOLD instead hold one value per axis.
        /// </summary>
        public Vector2 SCROLL_SPEED, SPEED_MIN, SPEED_MAX, SPEED_THRESHOLD, SIZE_RANGE, ROTATION_SPEED_RANGE;
        public string ASSET_NAME, OBJECT_NAME;

        public FlyingObjectSettings(int max, float spawnChance, Vector2 scrollSpeed, Vector2 speed_min, Vector2 speed_max, Vector2 speed_threshold, Vector2 size_range, Vector2 rotation_speed_range, string assetName, string objectName)
        {
            MAX = max;
            SPAWN_CHANCE = spawnChance;
            SCROLL_SPEED = scrollSpeed;
            SPEED_MIN = speed_min;
            SPEED_MAX = speed_max;
            SPEED_THRESHOLD = speed_threshold;
            SIZE_RANGE = size_range;
            ROTATION_SPEED_RANGE = rotation_speed_range;
            ASSET_NAME = assetName;
            OBJECT_NAME = objectName;
        }
    }

    /// <summary>
    /// Object that simply floats or flies around aimlessly off screen.
    /// </summary>
    public class FlyingObject : GameObject
    {
        #region Constants
        /// <summary>
        /// Distance outside the level bounds where objects appear and beyond which they are killed.
        /// </summary>
        public const int SPAWN_OFFSET = 100;
        #endregion

        #region Variables
        private float rotationSpeed_;
        private Vector2 speed_;

        private FlyingObjectSettings settings_;
        #endregion

        public FlyingObject(FlyingObjectSettings settings)
            : base(settings.OBJECT_NAME, GEffectsResource.getInstance, 1)
        {
            settings_ = settings;

            Texture2D txt = res_.LoadAsset(objectName_, settings.ASSET_NAME);
            GraphicsComponent gfx = new GraphicsComponent(objectName_, this, txt, txt);

            components_.Add(gfx);
        }

        public override void Initialize()
        {
            // Size and spin are each drawn from their range.
            float size = GlobalFunctions.RandomBetween(settings_.SIZE_RANGE.X, settings_.SIZE_RANGE.Y);

            rotationSpeed_ = GlobalFunctions.RandomBetween(settings_.ROTATION_SPEED_RANGE.X, settings_.ROTATION_SPEED_RANGE.Y);

            // Each axis speed is drawn on its own between SPEED_MIN and SPEED_MAX.
            speed_ = new Vector2(GlobalFunctions.RandomBetween(settings_.SPEED_MIN.X, settings_.SPEED_MAX.X), GlobalFunctions.RandomBetween(settings_.SPEED_MIN.Y, settings_.SPEED_MAX.Y));

            // Make sure the speed is not 0, 0 - or small... this way, nothing appears to move
            if ((speed_.X == speed_.Y && speed_.X == 0) || (Math.Abs(speed_.X) < settings_.SPEED_THRESHOLD.X && Math.Abs(speed_.Y) < settings_.SPEED_THRESHOLD.Y))
            {
                // When both axes are under the threshold, each axis becomes the threshold, signed
                // toward whichever of SPEED_MAX or SPEED_MIN is larger in magnitude. Example: min
                // (-1, -1), max (2, 0.5) and threshold (0.5, 0.5) give direction (1, -1) and speed
                // (0.5, -0.5).
                Vector2 dir = new Vector2(Math.Abs(settings_.SPEED_MAX.X) > Math.Abs(settings_.SPEED_MIN.X) ? 1 : -1, Math.Abs(settings_.SPEED_MAX.Y) > Math.Abs(settings_.SPEED_MIN.Y) ? 1 : -1);

                speed_ = settings_.SPEED_THRESHOLD * dir;
            }

            // Randomize the location of spawning on a single set axis
            int axis = GlobalData.RND.Next(0, 2);

            // Axis 0 puts X on the left or right spawn line and Y anywhere along the widened
            // range; axis 1 does the same with the top or bottom line. The spawn point lies
            // exactly on the kill limit, so an object heading outward is killed on its first
            // update.
            Vector2[] bounds = GameData.LEVEL.LevelData.Bounds;
            position_ = new Vector2(axis == 0 ? (GlobalData.RND.Next(0, 2) == 0 ? bounds[0].X - SPAWN_OFFSET : bounds[1].X + SPAWN_OFFSET) : GlobalFunctions.RandomBetween(bounds[0].X - SPAWN_OFFSET, bounds[1].X + SPAWN_OFFSET), axis == 1 ? (GlobalData.RND.Next(0, 2) == 0 ? bounds[0].Y - SPAWN_OFFSET : bounds[1].Y + SPAWN_OFFSET) : GlobalFunctions.RandomBetween(bounds[0].Y - SPAWN_OFFSET, bounds[1].Y + SPAWN_OFFSET));

            rotation_ = 0;

            components_.GraphicsComponent.SetTransform(position_, rotation_);
            components_.GraphicsComponent.Size = size;
            isAlive_ = true;
        }

        public override void Delete()
        {
            base.Delete();
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            // Movement is one speed step per Update call, not scaled by elapsed time.
            position_ += speed_;

            // The modulo keeps rotation within one full turn.
            rotation_ = (rotation_ + rotationSpeed_) % MathHelper.TwoPi;

            components_.GraphicsComponent.SetTransform(position_, rotation_);

            // Strict comparisons mean an object exactly on the margin survives; only passing
            // beyond it kills the object.
            Vector2[] b = GameData.LEVEL.LevelData.Bounds;
            // Off screen we go... mark target for removal.
            if (position_.X < b[0].X - SPAWN_OFFSET || position_.Y < b[0].Y - SPAWN_OFFSET || position_.X > b[1].X + SPAWN_OFFSET || position_.Y > b[1].Y + SPAWN_OFFSET)
                Kill();
        }

        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
        }
    }
}
