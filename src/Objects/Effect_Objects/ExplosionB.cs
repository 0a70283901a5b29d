using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ThirtySevenDaysToDie.Objects;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Graphics;
using ThirtySevenDaysToDie.Resources;


/*
 * Namespace:       global::ThirtySevenDaysToDie.Objects.Effect_Objects
 * File:            BombExplosion.cs
 * Classes:         ExplosionB - Explosion
 * Description:     Handles the bomb explosion effect.
 */
namespace ThirtySevenDaysToDie.Objects.Effect_Objects
{
    /*
     * Class:           ExplosionB : Explosion
     * Parent Class:    Explosion
     * Description:     Bomb explosion effect.
     */
    public class ExplosionB : Explosion
    {
        /*
         * Method:          ExplosionB() (The class constructor)
         * Description:     Sets the animation for this class.
         * Parameters:      None
         */
        public ExplosionB() : base("BOMBEXPLOSION", 1, new Vector4(1.0f, 1.0f, 1.0f, 0.0f), 10)
        {
            // Both colour slots get the same texture, so the explosion looks the same for either
            // colour.
            Texture2D texture = res_.LoadAsset(objectName_, null);
            GraphicsComponent gC = new GraphicsComponent(objectName_, this, texture, texture, new Vector2(500f, 500f));
            // Frames are 1500 pixels square while the component size given above is 500, so the
            // base setup has to scale the sprite down when drawn.
            Animation tmpA = new Animation(1500, 1500, 9, 0, 0, 15, 3);
            gC.AnimatingSprite.Animations.Add("Anim", tmpA);
            gC.AnimatingSprite.CurrentAnimation = "Anim";
            gC.AnimatingSprite.StartAnimation();
            Components.Add(gC);
        }
    }
}
