/*
 * A collectable worth SCORE points that pulses in size, stays for a time set by its value, then
 * blinks before it disappears, raising OnPickup when a player touches it. The constructor
 * subscribes the level's Credit_OnPickup handler once per instance, so pooled reuse through
 * Initialize keeps the same subscriber. Initialize picks a value tier that sets the visible time,
 * the blink time and the scale, and resets all counters. Update first tests for player contact
 * within 50 units, then moves from phase p1 (shown) to p2 (blinking) and kills the object at the
 * end of p2, while always swinging the size by one eighth above and below the scale.
 */
using ThirtySevenDaysToDie.Objects.Components;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Graphics;
using ThirtySevenDaysToDie.Objects.Effect_Objects;

namespace ThirtySevenDaysToDie.Objects.Collectables
{
    public class Credit : GameObject
    {
        
        /// <summary>
        /// id tells which player collected it: Update raises 0 for the first player and 1 for the
        /// second.
        /// </summary>
        public delegate void PickupHandler(GameObject me, int id);

        #region globalProperties

        /// <summary>
        /// Kept so that Size and Enabled can be changed each frame without looking it up through
        /// Components.
        /// </summary>
        private GraphicsComponent gC_;

        //the duration pickup wisibility in ms
        private int durationLife_;

        //the becoming transparent duration of pickup in ms
        private int durationExp_;

        //the time counter of pickup in ms
        private int durationCtr_;

        //the flashing counter in ms
        private int flashCtr_;
        //duration of flashing in ms
        private const int FLASH_DELAY = 100;

        //condition if pickup is bulging or thinning during 'make yourself pickup'
        private bool growing_;

        //the value which defines thinning/bulging of pickpu during ME!
        private float growthStep_;
        /// <summary>
        /// Pulse bounds, set in Initialize to scale plus or minus one eighth of scale.
        /// </summary>
        private float growthMax_;
        private float growthMin_;

        #endregion

        #region Constructors
        public Credit() : base("CREDIT", EnemiesResource.getInstance, 1)
        {
            //graphics render
            Texture2D texture = res_.LoadAsset(objectName_, null);

            //components initialization
            gC_ = new GraphicsComponent(objectName_, this, texture, texture);
            gC_.isRotating = false;
            this.Components.Add(gC_);;
            // Subscribed here and not in Initialize, so reusing the object does not add the
            // handler again.
            OnPickup += new PickupHandler(GameData.LEVEL.Credit_OnPickup);
        }
        #endregion

        public event PickupHandler OnPickup;
        public void Initialize(Vector2 position, int value)
        {
            SCORE = value;
            position_ = position;
            components_.GraphicsComponent.SetTransform(position, 0f);
            isAlive_ = true;
            phase_ = GameObjectPhase.p1;

            float scale = 1f;
            // Tiers are tested in order, so a value of exactly 10 takes this first branch, as do
            // zero and negative values. Example: a value of 75 gives 6000 ms shown, 3000 ms
            // blinking and scale 0.6.
            if (value <= 10)
            {
                durationLife_ = 3000;
                durationExp_ = 1000;
                scale = 0.2f;
            }
            else if (value >= 10 && value < 30)
            {
                durationLife_ = 4000;
                durationExp_ = 1500;
                scale = 0.35f;
            }
            else if (value >= 30 && value < 50)
            {
                durationLife_ = 5000;
                durationExp_ = 2000;
                scale = 0.5f;
            }
            else if (value >= 50 && value < 100)
            {
                durationLife_ = 6000;
                durationExp_ = 3000;
                scale = 0.6f;
            }
            else if (value >= 100 && value < 200)
            {
                durationLife_ = 8000;
                durationExp_ = 4000;
                scale = 0.7f;
            }
            else if (value >= 200 && value < 300)
            {
                durationLife_ = 10000;
                durationExp_ = 5000;
                scale = 0.8f;
            }
            else if (value >= 300 && value < 400)
            {
                durationLife_ = 10000;
                durationExp_ = 5000;
                scale = 0.9f;
            }
            else
            {
                // Values of 400 and above.
                durationLife_ = 15000;
                durationExp_ = 7000;
                scale = 1f;
            }

            // Example with scale 0.6: max 0.675, min 0.525, step 0.00675, so one sweep between the
            // bounds takes about 22 updates.
            growthMax_ = (scale + scale / 8f);
            growthMin_ = (scale - scale / 8f);
            growthStep_ = growthMax_ / 100f;
            gC_.Size = scale;
            durationCtr_ = 0;
            flashCtr_ = 0;
            // Re-enabled because blinking may have left a reused credit hidden.
            gC_.Enabled = true;
            growing_ = true;
        }

        public override void Delete()
        {
            base.Delete();
        }


        public override void Update(GameTime time)
        {
            // A dying credit returns before the contact checks, so it cannot be picked up twice.
            base.Update(time);
            if (dying_)
                return;

            // The first player is checked first, so if both players overlap in the same frame,
            // player 0 gets the credit.
            if (GameObject.SimpleIntersect(GameData.LEVEL.LevelData.Players.GameObjects[0], this, 50f))
            {
                OnPickup(this, 0);
                SoundsResource.Play(SoundsList.CREDITS_PICKUP, Vector2.Zero, 1f);
                Kill();
                return;
            }
            // GameObjects[1] is read only in multiplayer, where a second player exists.
            if (GlobalData.GameType == GameType.Multiplayer && GameObject.SimpleIntersect(GameData.LEVEL.LevelData.Players.GameObjects[1], this, 50f))
            {
                OnPickup(this, 1);
                Kill();
                return;
            }
            //life within the 'pick me' duration
            switch (phase_)
            {
                #region phase 1
                case GameObjectPhase.p1:
                    // The phase changes on the update after the counter passes durationLife_, and
                    // the counter is zeroed so p2 times from its own start.
                    if (durationCtr_ < durationLife_)
                    {
                        durationCtr_ += time.ElapsedGameTime.Milliseconds;
                    }
                    else
                    {
                        durationCtr_ = 0;
                        phase_ = GameObjectPhase.p2;
                    }
                    break;
                #endregion

                #region phase 2
                //life within the 'blink' duration - becoming transparent while blinking
                case GameObjectPhase.p2:
                    if (durationCtr_ < durationExp_)
                    {
                        durationCtr_ += time.ElapsedGameTime.Milliseconds;

                    }
                    else
                    {
                        durationCtr_ = 0;
                        Kill();
                    }

                    // Visibility flips each time flashCtr_ reaches FLASH_DELAY; with 16 ms frames
                    // that is every eighth update, about every 128 ms.
                    if (flashCtr_ < FLASH_DELAY)
                    {
                        flashCtr_ += time.ElapsedGameTime.Milliseconds;
                    }
                    else
                    {
                        flashCtr_ = 0;
                        gC_.Enabled = !gC_.Enabled;
                    }
                    break;
                #endregion
            }

            if (growing_)
            {
                // The step is added before the limit is checked, so the size can overshoot a bound
                // by up to one step before it turns around.
                if (gC_.Size < growthMax_)
                {
                    gC_.Size += growthStep_;
                }
                else
                {
                    growing_ = false;
                }

            }
            else
            {
                if (gC_.Size > growthMin_)
                {
                    gC_.Size -= growthStep_;
                }
                else
                {
                    growing_ = true;
                }
            }
        }

        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
        }




    }
}
