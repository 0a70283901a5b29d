/*
 * A color-coded bomb that, when Explode is called, plays its effects, damages enemies and boss
 * parts around its position, then kills itself. The constructor builds a graphics component with a
 * red and a blue animation. Initialize sets color, position and health before each use and picks
 * the matching animation. Explode reads each enemy collection from GameData.LEVEL.LevelData and
 * skips any that are null. Most ordinary enemies must share the bomb's color to be hit. Bosses are
 * hit through whichever part their current state leaves exposed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Graphics;
using ThirtySevenDaysToDie.Camera;
using ThirtySevenDaysToDie.Objects.Enemies;
using ThirtySevenDaysToDie.Objects.Effect_Objects;
using ThirtySevenDaysToDie.Objects.Bosses.TankBoss;
using ThirtySevenDaysToDie.Objects.Bosses.SpiderBoss;
using ThirtySevenDaysToDie.Objects.Bosses.Mothership;
using ThirtySevenDaysToDie.GamePlay;

namespace ThirtySevenDaysToDie.Objects.Bullets
{
    public class Bomb : GameObject
    {
        /// <summary>
        /// Damage applied to each qualifying target per blast; EXPLOSION_RADIUS is compared against
        /// Vector2.Distance between positions.
        /// </summary>
        private const int DAMAGE = 10;
        private const int EXPLOSION_RADIUS = 600;
        private const int EXPLOSION_DELAY = 3000;

        public Bomb() : base("BOMB", BulletsResource.getInstance, 1)
        {
            // A single hit point; Initialize copies it into hp_.
            hpMax_ = 1;

            Texture2D texture = res_.LoadAsset("BOMB", null);

            GraphicsComponent graphics = new GraphicsComponent(objectName_, this, texture, texture, new Vector2(32f, 32f));
            // The two animations differ only in their fourth argument, 0 for red and 64 for blue;
            // StartAnimation runs here, before Initialize chooses between them.
            Animation redAnim = new Animation(64, 32, 2, 0, 0, 10, 1);
            Animation blueAnim = new Animation(64, 32, 2, 64, 0, 10, 1);
            graphics.AnimatingSprite.Animations.Add("red", redAnim);
            graphics.AnimatingSprite.Animations.Add("blue", blueAnim);
            graphics.AnimatingSprite.StartAnimation();
            // The component starts with no color; Initialize gives it the bomb's color.
            graphics.ObjectColor = ObjectColor.none;
            this.Components.Add(graphics);
        }
        /// <summary>
        /// Resets health and the alive flag as well as id, color and position, so each use starts
        /// from full state.
        /// </summary>
        public void Initialize(ObjectColor color, Vector2 position, int id)
        {
            id_ = id;
            color_ = color;
            position_ = position;
            this.Components.GraphicsComponent.SetTransform(position, 0f);
            this.Components.GraphicsComponent.ObjectColor = color;
            // Any color other than red, including none, selects the blue animation.
            if (color == ObjectColor.red) this.Components.GraphicsComponent.AnimatingSprite.CurrentAnimation = "red";
            else this.Components.GraphicsComponent.AnimatingSprite.CurrentAnimation = "blue";
            hp_ = hpMax_;
            isAlive_ = true;
        }
        /// <summary>
        /// Delete, Update and Draw only forward to GameObject.
        /// </summary>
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

        public void Explode()
        {
            Camera2D.ScreenShake(50, 20);
            // Red tints the effects red; every other color tints them blue, the same rule
            // Initialize uses for the animation.
            Color color = ((ObjectColor == ObjectColor.red) ? Color.Red : Color.Blue);

            // Particle systems are picked by fixed index from the level data; systems 1 and 4 take
            // the tint, while 2 and 9 do not.
            GameData.LEVEL.LevelData.ParticleSystems[1].AddParticles(position_, 2f, color);
            GameData.LEVEL.LevelData.ParticleSystems[2].AddParticles(position_, 2f);
            GameData.LEVEL.LevelData.ParticleSystems[9].AddParticles(position_, 4f);

            // AddObject can return null; in that case that effect is skipped and the rest of the
            // explosion still runs.
            ExplosionB bomb_core = GameData.LEVEL.LevelData.ExplosionsB.AddObject();
            if (bomb_core != null)
            {
                bomb_core.Initialize(Position, ObjectColor.none, 1.5f);
            }

            ExplosionRing bomb_ring = GameData.LEVEL.LevelData.ExplosionRings.AddObject();
            if (bomb_ring != null)
            {
                // 100 / 1000f is float division and gives 0.1, not the integer 0.
                bomb_ring.Initialize(2.0f, 100 / 1000f, position_, ((ObjectColor == ObjectColor.red) ? Color.Red : Color.Blue));
            }

            GameData.LEVEL.LevelData.ParticleSystems[4].AddParticles(position_, 1f, color);
            SoundsResource.Play(SoundsList.BOMB, position_, 1.0f);

            // Each ordinary collection below uses the same test: not Indestructable, same
            // ObjectColor as color_, and nearer than EXPLOSION_RADIUS. A red bomb hits a red UFO
            // 599 units away but leaves a blue UFO 100 units away untouched.
            if (GameData.LEVEL.LevelData.TankChicks != null)
            {
                foreach (GameObject obj in GameData.LEVEL.LevelData.TankChicks.GameObjects)
                {
                    if (!obj.Indestructable && obj.ObjectColor == this.color_ && Vector2.Distance(obj.Position, position_) < EXPLOSION_RADIUS)
                        obj.TakeDamage((int)DAMAGE, this);
                }
            }
            if (GameData.LEVEL.LevelData.Balls != null)
            {
                foreach (GameObject obj in GameData.LEVEL.LevelData.Balls.GameObjects)
                {
                    if (!obj.Indestructable && obj.ObjectColor == this.color_ && Vector2.Distance(obj.Position, position_) < EXPLOSION_RADIUS)
                        obj.TakeDamage((int)DAMAGE, this);
                }
            }
            if (GameData.LEVEL.LevelData.UFOs != null)
            {
                foreach (GameObject obj in GameData.LEVEL.LevelData.UFOs.GameObjects)
                {
                    if (!obj.Indestructable && obj.ObjectColor == this.color_ && Vector2.Distance(obj.Position, position_) < EXPLOSION_RADIUS)
                        obj.TakeDamage((int)DAMAGE, this);
                }
            }
            if (GameData.LEVEL.LevelData.Blobs != null)
            {
                foreach (GameObject obj in GameData.LEVEL.LevelData.Blobs.GameObjects)
                {
                    if (!obj.Indestructable && obj.ObjectColor == this.color_ && Vector2.Distance(obj.Position, position_) < EXPLOSION_RADIUS)
                        obj.TakeDamage((int)DAMAGE, this);
                }
            }
            if (GameData.LEVEL.LevelData.Eyes != null)
            {
                foreach (GameObject obj in GameData.LEVEL.LevelData.Eyes.GameObjects)
                {
                    if (!obj.Indestructable && obj.ObjectColor == this.color_ && Vector2.Distance(obj.Position, position_) < EXPLOSION_RADIUS)
                        obj.TakeDamage((int)DAMAGE, this);
                }
            }
            if (GameData.LEVEL.LevelData.EliteEyes != null)
            {
                foreach (GameObject obj in GameData.LEVEL.LevelData.EliteEyes.GameObjects)
                {
                    if (!obj.Indestructable && obj.ObjectColor == this.color_ && Vector2.Distance(obj.Position, position_) < EXPLOSION_RADIUS)
                        obj.TakeDamage((int)DAMAGE, this);
                }
            }
            if (GameData.LEVEL.LevelData.Carriers != null)
            {
                foreach (GameObject obj in GameData.LEVEL.LevelData.Carriers.GameObjects)
                {
                    if (!obj.Indestructable && obj.ObjectColor == this.color_ && Vector2.Distance(obj.Position, position_) < EXPLOSION_RADIUS)
                        obj.TakeDamage((int)DAMAGE, this);
                }
            }
            if (GameData.LEVEL.LevelData.Spawns != null)
            {
                foreach (GameObject obj in GameData.LEVEL.LevelData.Spawns.GameObjects)
                {
                    if (!obj.Indestructable && obj.ObjectColor == this.color_ && Vector2.Distance(obj.Position, position_) < EXPLOSION_RADIUS)
                        obj.TakeDamage((int)DAMAGE, this);
                }
            }
            if (GameData.LEVEL.LevelData.Zoomers != null)
            {
                foreach (GameObject obj in GameData.LEVEL.LevelData.Zoomers.GameObjects)
                {
                    if (!obj.Indestructable && obj.ObjectColor == this.color_ && Vector2.Distance(obj.Position, position_) < EXPLOSION_RADIUS)
                        obj.TakeDamage((int)DAMAGE, this);
                }
            }
            if (GameData.LEVEL.LevelData.Blades != null)
            {
                foreach (GameObject obj in GameData.LEVEL.LevelData.Blades.GameObjects)
                {
                    if (!obj.Indestructable && obj.ObjectColor == this.color_ && Vector2.Distance(obj.Position, position_) < EXPLOSION_RADIUS)
                        obj.TakeDamage((int)DAMAGE, this);
                }
            }
            // Every object here is cast to Pincher. The outer object only has to be destructible;
            // Head and Body are then each checked for being alive, color and range, so one blast
            // can hit both.
            if (GameData.LEVEL.LevelData.Pinchers != null)
            {
                foreach (GameObject obj in GameData.LEVEL.LevelData.Pinchers.GameObjects)
                {                    
                    if (!obj.Indestructable)
                    {
                        Pincher chock = (Pincher)obj;
                        if (chock.Head.isAlive && chock.Head.ObjectColor == this.color_ && Vector2.Distance(chock.Head.Position, position_) < EXPLOSION_RADIUS)
                            chock.Head.TakeDamage((int)DAMAGE, this);
                        if (chock.Body.isAlive && chock.Body.ObjectColor == this.color_ && Vector2.Distance(chock.Body.Position, position_) < EXPLOSION_RADIUS)
                            chock.Body.TakeDamage((int)DAMAGE, this);
                    }
                }
            }
            // Elites, Torpedos and Webs skip the color test and are hit by a bomb of either color.
            if (GameData.LEVEL.LevelData.Elites != null)
            {
                foreach (GameObject obj in GameData.LEVEL.LevelData.Elites.GameObjects)
                {
                    if (!obj.Indestructable && Vector2.Distance(obj.Position, position_) < EXPLOSION_RADIUS)
                        obj.TakeDamage((int)DAMAGE, this);
                }
            }
            if (GameData.LEVEL.LevelData.Torpedos != null)
            {
                foreach (GameObject obj in GameData.LEVEL.LevelData.Torpedos.GameObjects)
                {
                    if (!obj.Indestructable && Vector2.Distance(obj.Position, position_) < EXPLOSION_RADIUS)
                        obj.TakeDamage((int)DAMAGE, this);
                }
            }
            if (GameData.LEVEL.LevelData.Webs != null)
            {
                foreach (GameObject obj in GameData.LEVEL.LevelData.Webs.GameObjects)
                {
                    if (!obj.Indestructable && Vector2.Distance(obj.Position, position_) < EXPLOSION_RADIUS)
                        obj.TakeDamage((int)DAMAGE, this);
                }
            }
            // Tank bosses first pass a wider check of EXPLOSION_RADIUS + 200 * Size, so with Size
            // 2 a boss up to 1000 units away qualifies. Only one layer is then exposed: shields
            // while any remain, else guns, else the hull, which must also be within the plain
            // radius.
            if (GameData.LEVEL.LevelData.TankBosses != null)
            {
                float dist;
                foreach (TankBoss boss in GameData.LEVEL.LevelData.TankBosses.GameObjects)
                {
                    dist = Vector2.Distance(position_, boss.Position);
                    if (dist < (EXPLOSION_RADIUS + 200f * boss.Size))
                    {
                        if (boss.Shields.Count > 0)
                        {
                            foreach (GameObject obj in boss.Shields.GameObjects)
                            {
                                // Shield and gun parts use their own positions, the color test and
                                // the plain radius; the boss Size does not widen their range.
                                if (obj.isAlive &&  obj.ObjectColor == this.color_ && Vector2.Distance(obj.Position, position_) < EXPLOSION_RADIUS)
                                    obj.TakeDamage((int)DAMAGE, this);
                            }
                        }
                        else if (boss.Guns.Count > 0)
                        {
                            foreach (GameObject obj in boss.Guns.GameObjects)
                            {
                                if (obj.isAlive && obj.ObjectColor == this.color_ && Vector2.Distance(obj.Position, position_) < EXPLOSION_RADIUS)
                                    obj.TakeDamage((int)DAMAGE, this);
                            }
                        }
                        else if (dist < EXPLOSION_RADIUS)
                        {
                            boss.TakeDamage((int)DAMAGE, this);
                        }
                    }
                }
            }
            if (GameData.LEVEL.LevelData.SpiderBoss != null)
            {
                float dist;
                foreach (SpiderBoss boss in GameData.LEVEL.LevelData.SpiderBoss.GameObjects)
                {
                    dist = Vector2.Distance(position_, boss.Position);
                    // The spider boss first check is a flat 800 units. A live shield takes the hit
                    // with no color or per-part distance test. Otherwise phase p2 exposes
                    // color-matched eyeballs and horns in range, and any other phase hits the boss
                    // itself anywhere inside 800 units.
                    if (dist < (EXPLOSION_RADIUS + 200f))
                    {
                        if (boss.Shield.isAlive)
                        {
                            boss.Shield.TakeDamage((int)DAMAGE, this);                            
                        }
                        else if (boss.BossPhase == GameObjectPhase.p2)
                        {
                            foreach (SpiderEyeBall eye in boss.Eyeballs.GameObjects)
                            {
                                if (eye.isAlive && eye.ObjectColor == this.color_ && Vector2.Distance(eye.Position, position_) < EXPLOSION_RADIUS)
                                    eye.TakeDamage((int)DAMAGE, this);
                            }
                            foreach (SpiderHorn horn in boss.Horns.GameObjects)
                            {
                                if (horn.isAlive && horn.ObjectColor == this.color_ && Vector2.Distance(horn.Position, position_) < EXPLOSION_RADIUS)
                                    horn.TakeDamage((int)DAMAGE, this);
                            }
                        }
                        else
                        {
                            boss.TakeDamage((int)DAMAGE, this);
                        }
                    }
                }
            }

            if (GameData.LEVEL.LevelData.Mothership != null)
            {
                int wings_alive;
                float dist;
                foreach (Mothership boss in GameData.LEVEL.LevelData.Mothership.GameObjects)
                {
                    dist = Vector2.Distance(position_, boss.Position);
                    // Same 800-unit first check; only phases p2 and p3 take damage, and other
                    // phases are left untouched.
                    if (dist < (EXPLOSION_RADIUS + 200f))
                    {
                        if (boss.BossPhase == GameObjectPhase.p2)
                        {
                            // In p2 the hull guns and every wing's guns are hit first, each
                            // needing the bomb's color and the plain radius.
                            foreach (GameObject obj in boss.Guns)
                            {
                                if (obj.isAlive && obj.ObjectColor == this.color_ && Vector2.Distance(obj.Position, position_) < EXPLOSION_RADIUS)
                                    obj.TakeDamage((int)DAMAGE, this);
                            }
                            foreach(MothershipWing wing in boss.Wings.GameObjects)
                            {
                                foreach (GameObject obj in wing.Guns)
                                {
                                    if (obj.isAlive && obj.ObjectColor == this.color_ && Vector2.Distance(obj.Position, position_) < EXPLOSION_RADIUS)
                                        obj.TakeDamage((int)DAMAGE, this);
                                }
                            }
                            // Counts down from 2 for each dead wing found; alive wings in range
                            // are hit whatever their color. With one wing dead and one alive the
                            // count is 1 and the body is spared; with two dead wings it reaches 0.
                            wings_alive = 2;
                            foreach (MothershipWing wing in boss.Wings.GameObjects)
                            {
                                if (wing.isAlive)
                                {
                                    if (Vector2.Distance(wing.Position, position_) < EXPLOSION_RADIUS)
                                        wing.TakeDamage((int)DAMAGE, this);
                                }
                                else
                                {
                                    wings_alive--;
                                }
                            }
                            // The body then needs no color or per-part distance test, only the
                            // 800-unit check above.
                            if (boss.Body.isAlive && wings_alive == 0)
                            {
                                boss.Body.TakeDamage((int)DAMAGE, this);
                            }
                        }
                        else if (boss.BossPhase == GameObjectPhase.p3)
                        {
                           // In p3 the boss object itself takes the damage, with no color test.
                           boss.TakeDamage((int)DAMAGE, this);
                        }
                    }
                }
            }
            
            // The bomb kills itself after dealing damage, whether or not anything was hit.
            Kill();
        }
    }
}
