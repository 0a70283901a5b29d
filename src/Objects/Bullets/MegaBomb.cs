/*
 * A red or blue bomb that arms, waits for a player, then detonates. Update steps through three
 * phases: p1 counts ARM_TIME milliseconds, and p2 scans live players for one inside ARM_RADIUS. In
 * p3 it shows the spike sprite and counts EXPLOSION_DELAY before Explode calls Kill. The death
 * handler plays the blast: camera shake, particles, pooled explosion and ring effects, a sound,
 * and KillPlayerOnContact with a 300 radius. Initialize must run before each use to reset health,
 * timer, phase and the sprite colors.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ThirtySevenDaysToDie.Graphics;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Camera;

using ThirtySevenDaysToDie.Objects.Effect_Objects;


namespace ThirtySevenDaysToDie.Objects.Bullets
{
    public class MegaBomb : GameObject
    {
        const int EXPLOSION_RADIUS = 300;
        const int EXPLOSION_DELAY = 500;

        const int ARM_RADIUS = 300;
        const int ARM_TIME = 1000;

        /// <summary>
        /// Milliseconds gathered in the current timed phase. It is reset to zero when p1 ends and
        /// in Initialize, so p3 counts its delay from zero.
        /// </summary>
        int curTmr_ = 0;

        /// <summary>
        /// Kept out of Components, so Update and Draw advance and draw it directly.
        /// </summary>
        GraphicsComponent spike_;
 
        public MegaBomb()
            : base("MBOMB", BulletsResource.getInstance, 2)
        {
            hpMax_ = 5;
            SCORE = 100;
            Texture2D t = res_.LoadAsset(objectName_, null);
            GraphicsComponent g = new GraphicsComponent(objectName_, this, t, t, new Vector2(96, 96));
            Animation rAnim = new Animation(96, 96, 1, 0, 0, 1, 1);
            Animation bAnim = new Animation(96, 96, 1, 0, 96, 1, 1);
            g.AnimatingSprite.Animations.Add("red", rAnim);
            g.AnimatingSprite.Animations.Add("blue", bAnim);
            g.AnimatingSprite.StartAnimation();
            Components.Add(g);

            Texture2D t2 = res_.LoadAsset(objectName_, "MBOMBS");
            spike_ = new GraphicsComponent("MBOMBS", this, t2, t2, new Vector2(96, 96));
            rAnim = new Animation(96, 96, 1, 0, 0, 1, 1);
            bAnim = new Animation(96, 96, 1, 0, 96, 1, 1);
            spike_.AnimatingSprite.Animations.Add("red", rAnim);
            spike_.AnimatingSprite.Animations.Add("blue", bAnim);
            spike_.AnimatingSprite.StartAnimation();   
            
            OnDeath += new DeathHandler(MegaBomb_OnDeath);
        }

        void MegaBomb_OnDeath(GameObject me, GameObject source)
        {
            Camera2D.ScreenShake(30, 15);

            // Any color other than red, including none, gives blue.
            Color c = ((ObjectColor.red == ObjectColor) ? Color.Red : Color.Blue);

            GameData.LEVEL.LevelData.ParticleSystems[1].AddParticles(position_, 2, c);
            GameData.LEVEL.LevelData.ParticleSystems[2].AddParticles(position_, 2, null);
            GameData.LEVEL.LevelData.ParticleSystems[9].AddParticles(position_, 4, null);

            ExplosionB explosion = GameData.LEVEL.LevelData.ExplosionsB.AddObject();

            // AddObject may return null, so the explosion and the ring below are each skipped when
            // no object comes back, while the other effects still play.
            if (explosion != null)
            {
                explosion.Initialize(Position, ObjectColor.none, 1.2f);
            }

            ExplosionRing ring = GameData.LEVEL.LevelData.ExplosionRings.AddObject();
            if (ring != null)
            {
                ring.Initialize(2f, .1f, position_, ObjectColor == ObjectColor.red ? Color.Red : Color.Blue);
            }
            GameData.LEVEL.LevelData.ParticleSystems[4].AddParticles(position_, 1, c);
            SoundsResource.Play(SoundsList.BOMB, position_);

            KillPlayerOnContact(300);
        }

        public void Initialize(ObjectColor color, Vector2 position)
        {
            color_ = color;
            hp_ = hpMax_;
            position_ = position;
            curTmr_ = 0;

            this.Components.GraphicsComponent.SetTransform(position, 0);
            this.Components.GraphicsComponent.AnimatingSprite.StartAnimation();
            this.Components.GraphicsComponent.ObjectColor = color_;

            isAlive_ = true;
            spike_.ObjectColor = color_;
            // Stays hidden until a player comes in range during phase p2.
            spike_.Enabled = false;
            phase_ = GameObjectPhase.p1;

            if (color == ObjectColor.red)
            {
                this.Components.GraphicsComponent.AnimatingSprite.CurrentAnimation = "red";
                spike_.AnimatingSprite.CurrentAnimation = "red";
            }
            else
            {
                this.Components.GraphicsComponent.AnimatingSprite.CurrentAnimation = "blue";
                spike_.AnimatingSprite.CurrentAnimation = "blue";
            }


        }

        public override void Delete()
        {
            base.Delete();
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            switch (phase_)
            {
                case GameObjectPhase.p1:
                    // The timer grows until it reaches the limit, and the switch happens on the
                    // following update. With 16 ms steps, 63 steps reach 1008 ms and the 64th
                    // moves to p2.
                    if (curTmr_ < ARM_TIME)
                    {
                        curTmr_ += time.ElapsedGameTime.Milliseconds;
                    }
                    else
                    {
                        curTmr_ = 0;
                        phase_ = GameObjectPhase.p2;
                    }
                    break;
                // There is no timer in p2; the bomb stays here for as long as no live player is
                // within 300 units.
                case GameObjectPhase.p2:

                    foreach (Player_Object.Player p in GameData.LEVEL.LevelData.Players.GameObjects)
                    {
                        if (Vector2.Distance(p.Position, position_) < ARM_RADIUS && p.isAlive)
                        {
                            phase_ = GameObjectPhase.p3;
                            spike_.Enabled = true;
                            spike_.SetTransform(position_, 0);
                            // This break leaves only the foreach, and the outer break then ends
                            // the case, so one player in range is enough to start the fuse.
                            break;
                        }
                    }
                    break;
                case GameObjectPhase.p3:
                    if (curTmr_ < EXPLOSION_DELAY)
                    {
                        curTmr_ += time.ElapsedGameTime.Milliseconds;
                    }
                    else
                    {
                        Explode();
                    }
                    break;
            }
            spike_.Update(time);
        }

        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
            spike_.Draw(batch);
        }

        public void Explode()
        {
            Kill();
        }
    }
}
