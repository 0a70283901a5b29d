/*
 * A game object made only of a physics component over a given rectangle. It has no graphics or AI,
 * so it takes part only through physics and collision; the overrides pass straight to the base
 * class.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Objects;
using ThirtySevenDaysToDie.Objects.Components;

namespace ThirtySevenDaysToDie.Objects.Effect_Objects
{
    public class Border : GameObject
    {
        public Border() : base()
        {
        }

        public void Initialize(string name, Rectangle boundingbox)
        {
            PhysicsComponent p = new PhysicsComponent(boundingbox,true, this);
            // The physics position is the rectangle's centre: a rectangle at (0,0) sized 100×40
            // gives (50,20).
            p.Position = new Vector2(boundingbox.Center.X, boundingbox.Center.Y);
            p.Initialize();
            Components.Add(p);
            isAlive_ = true;
        }

        public override void Delete()
        {
            base.Delete();
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
        }

        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
        }
    }
}
