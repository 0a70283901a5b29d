/*
 * Builds a one-off explosion effect. The constructor loads the texture stored under the object
 * name from the shared effects resource and wraps it in a graphics component. It registers one
 * animation and starts it right away, so the object is animated as soon as it is drawn.
 */
using Microsoft.Xna.Framework;
using ThirtySevenDaysToDie.Objects;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Graphics;

namespace ThirtySevenDaysToDie.Objects.Effect_Objects
{
    public class ExplosionC : Explosion
    {
        public ExplosionC()
            : base("PLAYEREXPLOSION", 1, new Vector4(1, 1, 1, 0), 8)
        {
            //load resource
            res_ = GEffectsResource.getInstance;
            // objectName_ is already set by the base constructor, so the asset is looked up under
            // that name.
            Microsoft.Xna.Framework.Graphics.Texture2D texture
                = res_.LoadAsset(objectName_, null);

            //add graphics
            GraphicsComponent graphics = new GraphicsComponent(objectName_,
                this, texture, texture,
                new Vector2(128, 128));//relative origin

            //add animation
            Animation anim = new Animation(512, 256, 8, 0, 0, 15, 2);
            //add sprite
            graphics.AnimatingSprite.Animations.Add("Anim", anim);
            // The key must match the one passed to Animations.Add above, or there is no current
            // animation to start.
            graphics.AnimatingSprite.CurrentAnimation = "Anim";
            graphics.AnimatingSprite.StartAnimation();

            // Until the component is added, Components.GraphicsComponent has nothing for
            // GameObjectList.Draw to read.
            Components.Add(graphics);
        }
    }
}
