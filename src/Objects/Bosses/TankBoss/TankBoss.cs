/*
 * Runs a two-phase boss that carries four shields and four guns as child object lists, which turn
 * around it each update. `Initialize` must follow construction: it picks the size and stats, adds
 * the modules, and only then applies the gun and shield stat setters, which reach only guns and
 * shields already in the lists. `Update` moves through a timed state machine whose one timer,
 * `bombCd_`, is shared by every state. In phase 1 the boss moves and plants bombs in turn. Once
 * both lists are empty it enters phase 2, halves its timers, draws a charge line toward its target
 * and dashes. `IntersectObjects` lets collision code test a projectile against the modules,
 * shields first.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using ThirtySevenDaysToDie.Objects.Components;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Graphics;
using ThirtySevenDaysToDie.Resources;
using Highscores2;
using ThirtySevenDaysToDie.Objects.Effect_Objects;
using ThirtySevenDaysToDie.Objects.Bullets;
using ThirtySevenDaysToDie.Camera;

namespace ThirtySevenDaysToDie.Objects.Bosses.TankBoss
{
    public class TankBoss : GameObject
    {
        /// <summary>
        /// Milliseconds between the small explosions spawned while dying. It is also the divisor
        /// that turns `CHARGESPEED` into a per-update dash speed: 1200/50 = 24 for the standard
        /// setup.
        /// </summary>
        private const int EXPLOSIONCD = 50;

        private GameObjectList<TankShield> shields_ = new GameObjectList<TankShield>(4);
        private GameObjectList<TankGun> guns_ = new GameObjectList<TankGun>(4);

        private float[] shieldOffsets_ = new float[4];
        private float[] gunOffsets_ = new float[4];

        private int expCtr_;

        private TankBossSetup setup_;

        /// <summary>
        /// Milliseconds spent moving before the boss stops to plant a bomb. Phase 2 halves it.
        /// </summary>
        public int BOMBCD = 10000;
        /// <summary>
        /// Milliseconds the boss stands still while planting, and so the length of the charge-line
        /// build-up in phase 2. Phase 2 halves it.
        /// </summary>
        public int BOMPLANTBCD = 3000;

        /// <summary>
        /// Length of a dash in milliseconds. No setup changes it.
        /// </summary>
        public int CHARGECD = 2000;
        public int CHARGESPEED = 1200;

        /// <summary>
        /// Shared millisecond counter. Every state change sets it back to zero, except the switch
        /// made when there is no target.
        /// </summary>
        private int bombCd_;
        private BossState bossState_;

        private float size_ = 1.0f;

        /// <summary>
        /// Radians added each update, not scaled by elapsed time, so the guns turn opposite to the
        /// shields.
        /// </summary>
        public float GUN_ROTATESPEED = -0.03f;
        private float gunRotation_;
        /// <summary>
        /// Write-only broadcasts. Each one copies the value into the guns present at that moment,
        /// so a gun added later keeps its own default.
        /// </summary>
        public int GUN_COOLDOWN { set { foreach (TankGun o in guns_.GameObjects) { o.COOLDOWN = value; } } }
        public int GUN_FIRETIME { set { foreach (TankGun o in guns_.GameObjects) { o.FIRETIME = value; } } }
        public int GUN_SHOOTDELAY { set { foreach (TankGun o in guns_.GameObjects) { o.SHOOTDELAY = value; } } }
        public int GUN_HP { set { foreach (TankGun o in guns_.GameObjects) { o.HPMax = value; } } }
        public int GUN_BULLETSPEED { set { foreach (TankGun o in guns_.GameObjects) { o.BULLETSPEED = value; } } }
        public int GUN_BULLETLIFE { set { foreach (TankGun o in guns_.GameObjects) { o.BULLETLIFE = value; } } }

        public float SHIELD_ROTATESPEED = 0.02f;
        private float shieldRotation_;
        public int SHIELD_HP { set { foreach (TankShield o in shields_.GameObjects) { o.HPMax = value; } } }


        private GraphicsComponent top_;
        private GraphicsComponent base_;

        /// <summary>
        /// Ten sprites that form the charge line. They are not added to `Components`, so `Update`
        /// and `DrawChargeEffect` update and draw them by hand, and only in phase 2.
        /// </summary>
        private GraphicsComponent[] chargeGC_;

        public TankBoss()
            : base("TANKBOSS", BossesResource.getInstance, 2)
        {
            this.deathCD_ = 3000;
            this.highlightOnDamage_ = false;

            this.shields_.Initialize();
            this.guns_.Initialize();

            this.shieldOffsets_[0] = (float)(Math.PI);
            this.shieldOffsets_[1] = (float)(Math.PI / 2);
            this.shieldOffsets_[2] = (float)(0);
            this.shieldOffsets_[3] = (float)(-Math.PI / 2);

            this.gunOffsets_[0] = (float)(0);
            this.gunOffsets_[1] = (float)(Math.PI);
            this.gunOffsets_[2] = (float)(-Math.PI / 2);
            this.gunOffsets_[3] = (float)(Math.PI / 2);

            // Base and top share one texture for both color states and do not rotate with
            // movement. `Draw` turns the top through `Rotation_Offset` instead.
            Texture2D tex = res_.LoadAsset(objectName_, "TB_BASE");
            this.base_ = new GraphicsComponent("TB_BASE", this, tex, tex);
            this.base_.ObjectColor = ObjectColor.red;
            this.base_.isRotating = false;
            this.Components.Add(this.base_);


            Texture2D tex2 = res_.LoadAsset(objectName_, "TB_TOP");
            this.top_ = new GraphicsComponent("TB_TOP", this, tex2, tex2);
            this.top_.ObjectColor = ObjectColor.red;
            this.top_.isRotating = false;
            this.Components.Add(this.top_);


            Texture2D tex3 = GEffectsResource.getInstance.LoadAsset("CHARGE", null);
            this.chargeGC_ = new GraphicsComponent[10];
            for (int i = 0; i < this.chargeGC_.Length; i++)
            {
                this.chargeGC_[i] = new GraphicsComponent("CHARGE" + i.ToString(), this, tex3, tex3);
                // They start hidden; planting in phase 2 turns them on one by one.
                this.chargeGC_[i].Enabled = false;

            }

            PhysicsComponent po = new PhysicsComponent(50, false, this);
            po.MaxVelocity = 125;
            po.AI = true;
            this.Components.Add(po);

            AIComponent<GameObject> ai = new AIComponent<GameObject>(100, this);
            ai.isChasingPlayer = true;
            this.Components.Add(ai);

            this.ObjectColor = ObjectColor.none;

            this.OnDying += new DeathHandler(OnDyingHandler);
            this.OnDeath += new DeathHandler(OnDeathHandler);
            this.OnDamage += new DamageHandler(OnDamageHandler);
        }

        /// <summary>
        /// Particle amount scales with boss size, so a mini boss (0.4) emits 1.6 where the standard
        /// one emits 4.
        /// </summary>
        private void OnDamageHandler(Vector2 position)
        {
            GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.SmallPixelExplosion].
                AddParticles(position, 4 * size_, Color.Blue);
            GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.ExplosionSmoke].
                AddParticles(position, 0.5f, Color.Blue);

        }

        /// <summary>
        /// Prepares a pooled boss for play. A setup other than `standard` gets size 0.4. Shields
        /// sit 100 units out and guns 80 units out, in alternating colors. The stat switch runs
        /// after the modules are added because the `GUN_*` and `SHIELD_HP` setters only touch
        /// existing list members. A setup matched by neither case keeps whatever timer and stat
        /// values the fields already hold.
        /// </summary>
        public void Initialize(String name,Vector2 position, TankBossSetup setup)
        {
            this.name_ = name;
            this.phase_ = GameObjectPhase.p1;
            this.setup_ = setup;
            switch (setup)
            {
                case TankBossSetup.standard: this.size_ = 1;
                    break;
                default: this.size_ = 0.4f;
                    break;
            }

            this.base_.Size = size_;
            this.top_.Size = size_;

            // Shields alternate blue and red around the four sides. Each one is given the boss
            // size so it can scale its own offset.
            TankShield gObj = this.shields_.AddObject();
            gObj.Initialize(ObjectColor.blue, position, new Vector2(0, -100), (float)(Math.PI),size_);

            gObj = this.shields_.AddObject();
            gObj.Initialize(ObjectColor.red, position, new Vector2(-100, 0), (float)(Math.PI / 2),size_);
            gObj = this.shields_.AddObject();
            gObj.Initialize(ObjectColor.blue, position, new Vector2(0, 100), (float)(0),size_);
            gObj = this.shields_.AddObject();
            gObj.Initialize(ObjectColor.red, position, new Vector2(100, 0), (float)(-Math.PI / 2),size_);

            // The two vertical guns are blue and the two horizontal ones red, so each color needs
            // matching projectiles from two sides.
            TankGun gun = this.guns_.AddObject();
            gun.Initialize(ObjectColor.blue, position, new Vector2(0, -80), (float)(0),size_);
            gun = this.guns_.AddObject();
            gun.Initialize(ObjectColor.blue, position, new Vector2(0, 80), (float)(Math.PI),size_);
            gun = this.guns_.AddObject();
            gun.Initialize(ObjectColor.red, position, new Vector2(-80, 0), (float)(-Math.PI / 2),size_);
            gun = this.guns_.AddObject();
            gun.Initialize(ObjectColor.red, position, new Vector2(80, 0), (float)(Math.PI / 2),size_);

            switch (setup)
            {
                case TankBossSetup.standard:
                    this.BOMBCD = 10000;
                    this.BOMPLANTBCD = 3000;
                    this.CHARGESPEED = 1200;
                    this.GUN_COOLDOWN = 5000;
                    this.GUN_FIRETIME = 6000;
                    this.GUN_SHOOTDELAY = 300;
                    this.HPMax = 50;
                    this.GUN_HP = 10;
                    this.SHIELD_HP = 15;

                    this.SCORE = 20000;
                    break;

                // The mini setup plants much faster (500 ms) and dashes slower (700/50 = 14 per
                // update), with far less health and score.
                case TankBossSetup.mini:
                    this.BOMBCD = 5000;
                    this.BOMPLANTBCD = 500;
                    this.CHARGESPEED = 700;
                    this.GUN_COOLDOWN = 5000;
                    this.GUN_FIRETIME = 1000;
                    this.GUN_SHOOTDELAY = 300;
                    this.HPMax = 20;
                    this.SHIELD_HP = 5;
                    this.GUN_HP = 3;
                    this.SCORE = 100;
                    break;

            }

            this.base_.SetTransform(position, 0);

            this.top_.SetTransform(position, 0);


            // Position must be set before the physics component initializes. The AI then picks its
            // target at random.
            this.Components.PhysicsComponent.Position = position;
            this.Components.PhysicsComponent.Initialize();
            this.Components.AIComponent.Initialize(true, TargetSelection.Random);

            this.isAlive_ = true;

            base.Initialize();
        }

        /// <summary>
        /// Runs the death effects, all scaled by size. The standard boss shakes the screen for 50
        /// with intensity 30, the mini for 20 with intensity 12. Finally it deals 1 damage to every
        /// living object in the level's `Balls` list, if that list exists.
        /// </summary>
        private void OnDeathHandler(GameObject me, GameObject source)
        {
            if (setup_ == TankBossSetup.mini)
            {
                SoundsResource.Play(SoundsList.MINI_TANK_DEATH, position_, 1);
            }

            int iShakeFrame = (int)(50 * size_);
            int iIntensity = (int)(30 * size_);
            Camera2D.ScreenShake(iShakeFrame, iIntensity);

            SoundsResource.Play(SoundsList.BOMB, position_, 1);

            // Explosion and smoke start at the bounding box's top-left corner, while the pixel
            // bursts use the boss position.
            Vector2 pos = new Vector2(this.Components.GraphicsComponent.BoundingBox.X, this.Components.GraphicsComponent.BoundingBox.Y);
            GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.Explosion].AddParticles(pos, 3 * size_);
            GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.ExplosionSmoke].AddParticles(pos, 3 * size_);
            GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.PixelExplosion].AddParticles(position_, 4 * size_, Color.White);
            ExplosionRing er = GameData.LEVEL.LevelData.ExplosionRings.AddObject();
            // `AddObject` can return null; the ring or explosion is then skipped and the rest of
            // the death still plays.
            if (er != null)
            {
                er.Initialize(3 * size_, 0.075f, position_, Color.Violet);
            }

            ExplosionB eR = GameData.LEVEL.LevelData.ExplosionsB.AddObject();
            if (eR != null)
            {
                eR.Initialize(this.Position, ObjectColor.none, 2* this.size_);
            }


            GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.PixelDust].AddParticles(position_, 4);

            if (GameData.LEVEL.LevelData.Balls != null)
            {
                foreach (GameObject o in GameData.LEVEL.LevelData.Balls.GameObjects)
                {
                    if (o.isAlive)
                        o.TakeDamage(1,this);
                }
            }
        }

        public override void Delete()
        {
            base.Delete();
        }

        /// <summary>
        /// Gives back the one `CHARGE` texture loaded in the constructor and releases both module
        /// lists before the base release.
        /// </summary>
        public override void Release()
        {
            GEffectsResource.getInstance.ReleaseObject("CHARGE", 1);
            this.guns_.Release();
            this.shields_.Release();
            base.Release();
        }

        private void OnDyingHandler(GameObject me, GameObject source)
        {

        }

        /// <summary>
        /// While dying, it spawns an explosion every `EXPLOSIONCD` ms at a random point up to 50
        /// units away (`Next`'s upper bound is exclusive, so -50..49) and plays a sound on about
        /// one in five of them. After `base.Update` a dying boss returns early, which freezes the
        /// modules, the charge line and the state machine.
        /// </summary>
        public override void Update(GameTime time)
        {
            if (this.dying_)
            {
                if (expCtr_ >= EXPLOSIONCD)
                {
                    if (GlobalData.RND.NextDouble() < 0.2f)
                    {
                        SoundsResource.Play(SoundsList.BOMB, position_, 1);
                    }

                    Color col = GlobalData.RND.Next(0, 2) == 0 ? Color.Blue : Color.White;
                    Vector2 pos = new Vector2(position_.X + GlobalData.RND.Next(-50, 50), position_.Y + GlobalData.RND.Next(-50, 50));
                    GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.Explosion].AddParticles(pos, 1,col);
                    GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.ExplosionSmoke].AddParticles(pos, 1, col);
                    GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.PixelDust].AddParticles(position_, 4,
                        new Color(GlobalData.RND.Next(0, 255), 0, GlobalData.RND.Next(0, 255)));
                    expCtr_ = 0;
                }
                else
                {
                    expCtr_ += time.ElapsedGameTime.Milliseconds;
                }
            }


            base.Update(time);

            if (dying_) return;

            // Rotation wraps at 2π so the float does not grow without bound. Modules get the angle
            // and boss position after their own `Update`, so they follow the boss on the next
            // update and draw.
            this.shieldRotation_ += this.SHIELD_ROTATESPEED;
            this.shieldRotation_ %= (float)(Math.PI * 2.0f);
            this.shields_.Update(time);

            foreach (TankShield o in this.shields_.GameObjects)
            {
                if (o.isAlive)
                {
                    o.Rotation = this.shieldRotation_;
                    o.SetPosition(this.position_);
                }
            }

            this.gunRotation_ += this.GUN_ROTATESPEED;
            this.gunRotation_ %= (float)(Math.PI * 2.0f);
            this.guns_.Update(time);

            foreach (TankGun o in this.guns_.GameObjects)
            {
                if (o.isAlive)
                {
                    o.Rotation = this.gunRotation_;
                    o.SetPosition(this.position_);
                }
            }

            // Runs once, the first time the combined `Count` of both lists is zero while in phase
            // 1. The boss stops, drops its path and goes straight into planting with its counter
            // cleared. Halving gives 1500/5000 ms for the standard boss and 250/2500 ms for the
            // mini.
            if (phase_ == GameObjectPhase.p1 && !isModulesPresent())
            {
                ChangePhase(GameObjectPhase.p2);
                bossState_ = BossState.PlantingBomb;
                this.components_.PhysicsComponent.isPaused = true;
                this.components_.AIComponent.ClearPath();
                this.components_.PhysicsComponent.MaxVelocity = 300;
                this.bombCd_ = 0;
                this.BOMPLANTBCD /= 2;
                this.BOMBCD /= 2;
            }

			if(phase_==GameObjectPhase.p2)
            {
                for (int i = 0; i < this.chargeGC_.Length; i++)
                {
                    this.chargeGC_[i].Update(time);
                    // Multiplying by 0.95 each update fades the charge sprites. After a dash they
                    // still show briefly until `Charging` ends and disables them.
                    this.chargeGC_[i].Color *= 0.95f;
                }
            }

            // The contact size scales with the boss: 160 at standard size, 64 for the mini.
            KillPlayerOnContact((int)(160 * size_));

                switch (this.bossState_)
                {
                    default: break;
                    case BossState.Moving:
                        {
                            // Moving: when `BOMBCD` ms have passed, physics pauses so the boss
                            // stands still to plant.
                            if (this.bombCd_ < this.BOMBCD)
                            {
                                this.bombCd_ += time.ElapsedGameTime.Milliseconds;
                            }
                            else
                            {
                                this.bombCd_ = 0;
                                this.bossState_ = BossState.PlantingBomb;
                                this.components_.PhysicsComponent.isPaused = true;

                            }
                            break;
                        }//moving

                    // Planting: the counter runs up to `BOMPLANTBCD`. In phase 2 the boss shakes
                    // on the spot (-3..2 by -5..4 units per update) and builds the charge line
                    // toward its AI target.
                    case BossState.PlantingBomb:
                        {
                            if (this.bombCd_ < this.BOMPLANTBCD)
                            {
                                this.bombCd_ += time.ElapsedGameTime.Milliseconds;
                                if (this.phase_ == GameObjectPhase.p2)
                                {
                                        this.position_ += new Vector2(GlobalData.RND.Next(-3, 3), GlobalData.RND.Next(-5, 5));

 
                                        // With no target it skips the line and the dash setup and
                                        // goes straight to `Charging`, keeping the current counter
                                        // value, so it waits there until the counter reaches
                                        // `CHARGECD`.
                                        if (this.components_.AIComponent.Target == null)
                                        {
                                            this.bossState_ = BossState.Charging;
                                            break;
                                        }

                                        // `dir` points from the target to the boss. The angle
                                        // turns the line's base direction (0, -1) toward the
                                        // target. A target directly above, with dir = (0, 1),
                                        // gives acos(0) - π/2 = 0. A target to the right, with dir
                                        // = (-1, 0), gives acos(-1) - π/2 = π/2, which rotates (0,
                                        // -1) to (1, 0).
                                        Vector2 dir = Vector2.Normalize(this.position_ - this.components_.AIComponent.Target.Position);
                                        float rotateAngle;
                                        Vector2 rotateVector;
                                        if (dir.Y >= 0)
                                        {
                                            rotateAngle = -(float)(Math.PI / 2f);
                                            rotateVector = Vector2.UnitX;
                                        }
                                        else
                                        {
                                            rotateVector = -Vector2.UnitX;
                                            rotateAngle = (float)(Math.PI / 2f);
                                        }

                                        float angle = (float)(Math.Acos(Vector2.Dot(dir, rotateVector))) + rotateAngle;

                                        // The index of the last lit sprite grows with planting
                                        // progress. With a 1500 ms plant and 750 ms gone: 0.5 * 10
                                        // = 5, minus 1, gives sprites 0..4. At the start the index
                                        // is -1 and nothing lights. The cap of 9 stops it from
                                        // running past the array.
                                        int col = Math.Min(((int)(((float)this.bombCd_ / (float)this.BOMPLANTBCD)*(float)this.chargeGC_.Length))-1, this.chargeGC_.Length - 1);
                                        for (int i = 0; i <= col; i++)
                                        {
                                            this.chargeGC_[i].Enabled = true;
                                            // Alpha rises along the line: with index 4, sprite 0
                                            // has 1/5 of full red and sprite 4 full red.
                                            this.chargeGC_[i].Color = new Color(1.0f, 0.0f, 0.0f, 1.0f) * ((float)(i+1)/(float)(col+1));
                                            // Spacing grows as i^1.3, so sprite 1 is 50 units out,
                                            // sprite 2 about 123, and so on. Size grows by 0.2 per
                                            // sprite, starting at 0 for sprite 0.
                                            this.chargeGC_[i].SetTransform(this.position_ + Vector2.Transform((new Vector2(0, -50f * (float)Math.Pow((double)i,1.3))), Matrix.CreateRotationZ(angle)), angle);
                                            this.chargeGC_[i].Size = (i*0.2f);

                                        }
                                   
                                }

                            }
                            else
                            {
                                // Planting done: only the standard boss drops a `MegaBomb`, in a
                                // random color. The mini drops nothing and goes straight on to its
                                // next state.
                                int ix = GlobalData.RND.Next(2);
                                if (this.setup_ == TankBossSetup.standard)
                                {

                                    MegaBomb mb = GameData.LEVEL.LevelData.MegaBombs.AddObject();
                                    if (mb != null)
                                    {
                                        mb.Initialize((ix == 0 ? ObjectColor.red : ObjectColor.blue), this.position_);
                                    }
                                }
                                this.bombCd_ = 0;
                                if (this.phase_ == GameObjectPhase.p1)
                                {
                                    this.bossState_ = BossState.Moving;
                                }
                                else
                                {
                                    // Phase 2 dash: AI steering and path following are switched
                                    // off. A fixed velocity of `CHARGESPEED`/`EXPLOSIONCD` is
                                    // aimed at a randomly chosen player, which can differ from the
                                    // AI target the line pointed at.
                                    this.bossState_ = BossState.Charging;

                                    this.components_.AIComponent.isPaused = true;
                                    this.components_.PhysicsComponent.FollowRotation = false;
                                    this.components_.PhysicsComponent.AI = false;
                                    this.components_.PhysicsComponent.MaxVelocity = (int)this.CHARGESPEED/EXPLOSIONCD;
                                    this.components_.PhysicsComponent.Velocity = (int)this.CHARGESPEED/EXPLOSIONCD;

                                    this.components_.PhysicsComponent.LinearVelocity =
                                        (Vector2.Normalize(
                                            GlobalFunctions.SelectRandomPlayer().Position - this.position_) 
                                            * (float)CHARGESPEED/(float)EXPLOSIONCD
                                           );
                                    this.components_.PhysicsComponent.IsAccelerating = true;

                                }
                                // Unpausing covers both phases, since planting always pauses
                                // physics first.
                                this.components_.PhysicsComponent.isPaused = false;
                            }
                            break;
                        }



                    // Charging lasts `CHARGECD` ms. It then hides the line and restores chasing,
                    // with the speed cap at 300 and acceleration cleared. It goes back to
                    // `Moving`, so the next plant comes after `BOMBCD` ms.
                    case BossState.Charging:
                        {
                            if (this.bombCd_ < this.CHARGECD)
                            {
                                this.bombCd_ += time.ElapsedGameTime.Milliseconds;
                            }
                            else
                            {

                                for (int i = 0; i < this.chargeGC_.Length; i++)
                                {
                                    this.chargeGC_[i].Enabled = false;

                                }
                                this.bombCd_ = 0;
                                this.components_.PhysicsComponent.isPaused = false;
                                this.components_.AIComponent.isPaused = false;
                                this.components_.PhysicsComponent.MaxVelocity = 300;
                                this.components_.PhysicsComponent.Velocity = 0;
                                this.components_.PhysicsComponent.IsAccelerating = false;
                                this.components_.PhysicsComponent.FollowRotation = true;
                                this.components_.PhysicsComponent.AI = true;
                                this.bossState_ = BossState.Moving;
                            }
                            break;
                        }

                }
        
        }
        /// <summary>
        /// Transforms are refreshed just before drawing so the top follows the gun angle. Modules
        /// are drawn after the boss body, so they appear over it.
        /// </summary>
        public override void Draw(SpriteBatch batch)
        {
            this.top_.Rotation_Offset = this.gunRotation_;
            this.top_.SetTransform(this.position_, 0);

            this.base_.SetTransform(this.position_, 0);

            base.Draw(batch);

            this.shields_.Draw(batch);
            this.guns_.Draw(batch);

        }

        /// <summary>
        /// Kept apart from `Draw` so the caller can choose when the charge line is drawn. It draws
        /// nothing in phase 1.
        /// </summary>
        public void DrawChargeEffect(SpriteBatch batch)
        {
            if (phase_ == GameObjectPhase.p2)
            {
                for (int i = 0; i < this.chargeGC_.Length; i++)
                {
                    this.chargeGC_[i].Draw(batch);

                }
            }

        }

        public GameObjectList<TankShield> Shields { get { return this.shields_; } }
        public GameObjectList<TankGun> Guns { get { return this.guns_; } }

        /// <summary>
        /// Returns the first module hit, or null. Shields are checked first and take a projectile
        /// of any color. A gun only counts as hit when the projectile's color equals the gun's
        /// color, so other colors pass through it.
        /// </summary>
        public GameObject IntersectObjects(ProjectileA proj)
        {
            foreach (TankShield o in this.shields_.GameObjects)
            {
                if (o.isAlive && o.IntersectObjects(proj, ObjectColor.none, true))
                {
                    return o;
                }
            }

            foreach (TankGun o in this.guns_.GameObjects)
            {
                if (o.isAlive && o.ObjectColor == proj.ObjectColor && o.IntersectObjects(proj, ObjectColor.none))
                {
                    return o;
                }
            }

            return null;
        }

        public bool isModulesPresent()
        {
            if ((this.shields_.Count + this.guns_.Count) > 0)
            {
                return true;
            }

            return false;
        }

        public float Size { get { return this.size_; } }

        /// <summary>
        /// States of the boss's action cycle, stepped through in `Update`.
        /// </summary>
        private enum BossState
        {
            Moving = 0,
            PlantingBomb = 1,
            Charging = 2
        }
    }
}
