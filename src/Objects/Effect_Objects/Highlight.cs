using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ThirtySevenDaysToDie.Objects;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Resources;


/*
 * Namespace:       global::ThirtySevenDaysToDie.Objects.Effect_Objects
 * File:            Highlight.cs
 * Classes:         Highlight - GameObject
 * Notes:           It is actually a game object.
 */
namespace ThirtySevenDaysToDie.Objects.Effect_Objects
{
    /*
     * Class:           Highlight : GameObject
     * Parent Class:    GameObject
     */
    public class Highlight : GameObject
    {
        /// <summary>
        /// Two speeds so the rings pulse out of step: ring 1 grows over about 100 frames, ring 2
        /// over about 50.
        /// </summary>
        private const float C1INCSPEED = .01f; // Used instead of a local because it is used more than once.
        private const float C2INCSPEED = .02f; // Used instead of a local because it is used more than once.

        private GraphicsComponent gC1_,
                                  gC2_;
        
        /*
         * Method:          Highlight()
         * Description:     Calls the base GameObject constructor.
         * Parameters:      None
         */
        public Highlight()
        {
        }
        
        /*
         * Method:          Initialize
         * Description:     Places the highlight and brings it to life.
         * Parameters:      Vector2 position        - Position to place the highlight at.
         */
        public void Initialize(Vector2 position)
        {
            position_ = position;
            rotation_ = 0.0f;
            isAlive_ = true;
        }
        
        /*
         * Method:          Delete
         * Description:     Deletes the object through the base class.
         * Parameters:      None
         */
        public override void Delete()
        {
            base.Delete();
        }

        /*
         * Method:          Update
         * Description:     Grows both graphics and restarts them once they reach full size.
         * Parameters:      GameTime time        - Used to keep track of seconds progressed without running the game in slow motion.
         */
        public override void Update(GameTime time)
        {
            base.Update(time);
            // Growth stops once the object is dying.
            if (dying_)
            {
                return;
            }

            // Growth is counted per frame, not per elapsed time, so the pulse rate follows the
            // frame rate.
            if (gC1_.Size < 1.0f) 
            {
                gC1_.Size += C1INCSPEED;
            }
            else
            {
                // Restarts at one step instead of zero, so the ring is never drawn at zero size.
                gC1_.Size = C1INCSPEED;
            }

            if (gC2_.Size < 1.0f)
            {
                gC2_.Size += C2INCSPEED;
            }
            else
            {
                gC2_.Size = C2INCSPEED;
            }
            gC1_.Update(time);
            gC2_.Update(time);
        }

        /*
         * Method:          Draw
         * Description:     Positions and draws both graphics.
         * Parameters:      SpriteBatch batch        - Sprite batch to draw into.
         */
        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
            
            gC1_.SetTransform(position_, 0.0f);
            gC2_.SetTransform(position_, 0.0f);
            
            gC1_.Draw(batch);
            gC2_.Draw(batch);
        }
    }
}
