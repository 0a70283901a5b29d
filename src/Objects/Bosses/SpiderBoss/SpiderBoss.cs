/*
 * Runs a three-phase spider boss made of a head body, two leg sprites, a shield, four eyeballs and
 * two horns, and drives its movement, web attacks and death effects from Update. Phase 1 lasts
 * while the shield lives. The shield's death handler switches to phase 2, which fires webs faster
 * and gives every horn the phase-2 missile delay. When no eyeball or horn is left alive, the boss
 * enters phase 3, a timed loop: return to the start point, pause with the shield back up, spin
 * while spraying webs, then bounce toward random players. Counters fed by each frame's elapsed
 * milliseconds pace every stage, and Path must hold at least one route before Initialize runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Objects.Bullets;
using ThirtySevenDaysToDie.Graphics;
using ThirtySevenDaysToDie.AI;
using ThirtySevenDaysToDie.Objects.Player_Object;
using ThirtySevenDaysToDie.Objects.Effect_Objects;

namespace ThirtySevenDaysToDie.Objects.Bosses.SpiderBoss
{
    public class SpiderBoss : GameObject
    {
        /// <summary>
        /// Milliseconds between the extra explosions spawned while the boss is dying.
        /// </summary>
        private const int EXPLOSIONCD = 100;
        /// <summary>
        /// Longest time in milliseconds that phase 3 spends steering back to the start point before
        /// it moves on to preparing the web, whether or not the point was reached.
        /// </summary>
        private const int MOVE_TO_POINT_CTR = 1000;
        /// <summary>
        /// Milliseconds between smoke plumes emitted at the boss position.
        /// </summary>
        private const int SMOKECD = 10;

        /// <summary>
        /// Set when the physics component reports arrival before the phase 3 move timer has run
        /// out, and cleared when bouncing ends.
        /// </summary>
        bool moveComp_;
        /// <summary>
        /// Phases 1 and 2 alternate between following an AI route (patrol) and a timed chase. The
        /// AI path-complete event starts a chase and CHASECD ends it.
        /// </summary>
        private enum ActionPhase 
        { 
            patrol, 
            chase 
        }
        /// <summary>
        /// These write-only tuning properties push a value into the head, the shield or each child.
        /// The child ones iterate the lists' current GameObjects, so what they reach depends on
        /// what the lists hold when they are set.
        /// </summary>
        public int HEAD_HP
        {
            // Initialize copies hpMax_ into hp_, so a new value takes full effect at the next
            // Initialize.
            set { this.HPMax = value; }
        }
        public int SHIELD_HP
        {
            set { this.shield_.HPMax = value; }
        }
        /// <summary>
        /// Initialize loads webDelay_ from this, so changing it later has no effect until the next
        /// Initialize.
        /// </summary>
        public int WEBSHOOTDELAY_PHASE1 = 3000;
        /// <summary>
        /// Copied into webDelay_ when the shield dies, so with the defaults the web interval drops
        /// from 3000 to 500 ms in phase 2.
        /// </summary>
        public int WEBSHOOTDELAY_PHASE2 = 500;
        public int EYE_COOLDOWN
        {
            set 
            {
                foreach (SpiderEyeBall eb in eyeBalls_.GameObjects)
                {
                    eb.COOLDOWN = value;
                }
            }
        }
        public int EYE_FIRETIME
        {
            set
            {
                foreach (SpiderEyeBall eb in eyeBalls_.GameObjects)
                {
                    eb.FIRETIME = value;
                }
            }
        }
        public int EYE_SHOOTDELAY
        {
            set
            {
                foreach (SpiderEyeBall eb in eyeBalls_.GameObjects)
                {
                    eb.SHOOTDELAY = value;
                }
            }
        }
        public int EYE_HP
        {
            set
            {
                foreach (SpiderEyeBall eb in eyeBalls_.GameObjects)
                {
                    eb.HPMax = value;
                }
            }
        }
        public int EYE_BULLETLIFE
        {
            set
            {
                foreach (SpiderEyeBall eb in eyeBalls_.GameObjects)
                {
                    eb.BULLETLIFE = value;
                }
            }
        }
        public int EYE_BULLETSPEED
        {
            set
            {
                foreach (SpiderEyeBall eb in eyeBalls_.GameObjects)
                {
                    eb.BULLETSPEED = value;
                }
            }
        }
        /// <summary>
        /// Only the phase 1 delay is pushed at set time. The shield-death handler overwrites each
        /// horn's delay with HORN_MISSILEDELAY_PHASE2.
        /// </summary>
        public int HORN_MISSILEDELAY_PHASE1
        {
            set
            {
                foreach (SpiderHorn h in horns_.GameObjects)
                {
                    h.MISSILEDELAY = value;
                }
            }
        }
        /// <summary>
        /// Milliseconds a chase lasts before the boss goes back to patrolling.
        /// </summary>
        public int CHASECD = 20000;
        public int HORN_MISSILEDELAY_PHASE2 = 1500;
        /// <summary>
        /// Milliseconds that phase 3 holds still with the shield restored before the spinning web
        /// attack begins.
        /// </summary>
        public int PREFIREWEBCD = 1000;
        public int HORN_HP
        {
            set
            {
                foreach (SpiderHorn h in horns_.GameObjects)
                {
                    h.HPMax = value;
                }
            }
        }
        public int TORPEDO_DAMAGE
        {
            set
            {
                foreach (SpiderHorn h in horns_.GameObjects)
                {
                    h.TORPEDO_DAMAGE = value;
                }
            }
        }
        public int TORPEDO_ACTIVATIONDELAY
        {
            set
            {
                foreach (SpiderHorn h in horns_.GameObjects)
                {
                    h.TORPEDO_ACTIVATIONDELAY = value;
                }
            }
        }
        
        /// <summary>
        /// Length in milliseconds of the phase 3 spin. During it a web is fired every
        /// WEBSHOOTINTERVAL_PHASE3 ms.
        /// </summary>
        public int SPINFIREWEBDURATION_PHASE3 = 5000;
        public int WEBSHOOTINTERVAL_PHASE3 = 10;
        /// <summary>
        /// Used both as the bounce speed cap and, divided by 50, as the length of the launch vector
        /// toward a player (300 / 50 = 6).
        /// </summary>
        public int BOUNCEVELOCITY = 300;
        /// <summary>
        /// Milliseconds spent bouncing before phase 3 loops back to moving to the start point.
        /// </summary>
        public int BOUNCEDURATION = 10000;

        /// <summary>
        /// Phase 3 cycles MovingToPoint, PreparingWeb, FiringWeb, Bouncing and back to
        /// MovingToPoint.
        /// </summary>
        private enum Phase3Behaviour
        {
            MovingToPoint,
            FiringWeb,
            Bouncing,
            PreparingWeb
        }
        /// <summary>
        /// expCtr_ paces death explosions and shootCtr_ paces phase 3 web shots. ctr_ is shared: it
        /// is the web timer in phases 1 and 2 and the stage timer in phase 3, and it is reset to 0
        /// on each stage change.
        /// </summary>
        private int expCtr_;
        /// <summary>
        /// Milliseconds between aimed webs in phases 1 and 2.
        /// </summary>
        private int webDelay_;
        private int shootCtr_;
        private int ctr_;

        private Shield shield_;

        /// <summary>
        /// Both lists are constructed with 4; Initialize adds four eyeballs and two horns.
        /// </summary>
        private GameObjectList<SpiderEyeBall> eyeBalls_ = new GameObjectList<SpiderEyeBall>(4);
        private GameObjectList<SpiderHorn> horns_ = new GameObjectList<SpiderHorn>(4);
        private GraphicsComponent legsLeft_;
        private GraphicsComponent legsRight_;
        private ActionPhase aPhase_;
        /// <summary>
        /// Milliseconds spent in the current chase, compared against CHASECD.
        /// </summary>
        private int actionCtr_;

        /// <summary>
        /// Patrol routes indexed by the numeric value of the current phase. Initialize reads entry
        /// 0, so the list must be filled through Path beforehand.
        /// </summary>
        List<PathTracing> path_ = new List<PathTracing>();
        private Phase3Behaviour p3behav_;
        /// <summary>
        /// Start position saved by Initialize; phase 3 steers back here on each cycle.
        /// </summary>
        private Vector2 centerPos_;
        /// <summary>
        /// Player picked at random for the latest aimed web or bounce launch.
        /// </summary>
        private Player target_;
        private int smokeCtr_;
        /// <summary>
        /// Builds the components once: a leg sprite on each side offset 150 horizontally, the head
        /// sprite, a physics component, and an AI component whose path-complete event starts a
        /// chase. The physics component's movement-complete and collision events feed the phase 3
        /// logic. Positions and children are set later by Initialize.
        /// </summary>
        public SpiderBoss() : base("SPIDERBOSS", BossesResource.getInstance, 3)
        {
            this.SCORE = 50000;
            this.hpMax_ = 200;
            this.deathCD_ = 3000;
            this.aPhase_ = ActionPhase.patrol;

            this.shield_ = new Shield();
            // The shield's death is what moves the boss from phase 1 to phase 2.
            this.shield_.OnDeath += new DeathHandler(shield__OnDeath);

            this.eyeBalls_.Initialize();
            this.horns_.Initialize();

            Texture2D tex = res_.LoadAsset(this.objectName_, "SB_LEGSL");
            legsLeft_ = new GraphicsComponent("SB_LEGSL", this, tex, tex, new Vector2(191, 392));
            legsLeft_.ObjectColor = ObjectColor.red;
            legsLeft_.PositionOffset = new Vector2(-150, 50);
            Animation moveR = new Animation(573, 392, 3, 0, 0, SMOKECD, 1);
            legsLeft_.AnimatingSprite.Animations.Add("move", moveR);
            legsLeft_.AnimatingSprite.StartAnimation();
            this.Components.Add(legsLeft_);

            Texture2D texR = res_.LoadAsset(this.objectName_, "SB_LEGSR");
            legsRight_ = new GraphicsComponent("SB_LEGSR", this, texR, texR, new Vector2(191, 392));
            legsRight_.ObjectColor = ObjectColor.red;
            legsRight_.PositionOffset = new Vector2(150, 50);
            Animation moveL = new Animation(573, 392, 3, 0, 0, SMOKECD, 1);
            legsRight_.AnimatingSprite.Animations.Add("move", moveL);
            legsRight_.AnimatingSprite.StartAnimation();
            this.Components.Add(legsRight_);

            Texture2D tex3 = res_.LoadAsset(this.objectName_, "SB_HEAD");
            GraphicsComponent gc = new GraphicsComponent("SB_HEAD", this, tex3, tex3);
            gc.ObjectColor = ObjectColor.red;
            gc.isRotating = false;
            this.Components.Add(gc);

            PhysicsComponent pc = new PhysicsComponent(50.0f, false, this);
            pc.OnMovComplete += new PhysicsComponent.MovementCompleteHandler(pC_OnMovComplete);
            pc.OnCollision += this.OnCollision;
            this.Components.Add(pc);

            AIComponent<GameObject> ac = new AIComponent<GameObject>(EXPLOSIONCD, this);
            ac.isChasingPlayer = true;
            ac.OnPathComplete += new AIComponent<GameObject>.PathTraceHandler(aC_OnPathComplete);
            this.Components.Add(ac);

            this.ObjectColor = ObjectColor.none;
            // Both child lists report deaths to one handler, which counts survivors in both to
            // decide when phase 3 begins.
            this.eyeBalls_.OnDeath += new GameObjectList<SpiderEyeBall>.DeathHandler(this.eyeBallsHorns__OnDeath);
            this.horns_.OnDeath += new GameObjectList<SpiderHorn>.DeathHandler(eyeBallsHorns__OnDeath);
            this.OnDying += new DeathHandler(SpiderBoss_OnDying);
            this.OnDeath += new DeathHandler(SpiderBoss_OnDeath);
            this.OnDamage += new DamageHandler(SpiderBoss_OnDamage);
            moveComp_ = false;
            
        }

        /// <summary>
        /// Each hit sprays green blood particles and, if the BloodPops pool hands out an object,
        /// shows a green pop at the hit point.
        /// </summary>
        private void SpiderBoss_OnDamage(Vector2 position)
        {
            GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.Blood].AddParticles(
                position, 3.0f, Color.Green);

            BloodPop obj = GameData.LEVEL.LevelData.BloodPops.AddObject();
            // A null from the pool means no pop is shown for this hit.
            if (obj != null)
            {
                obj.Initialize(position, this.ObjectColor);
                obj.Components.GraphicsComponent.Color = Color.Green;
            }
        }

        /// <summary>
        /// Places the boss and its children at position and resets it to phase 1, patrolling the
        /// first route. Path must already hold an entry, or the list indexer for path_[0] throws.
        /// </summary>
        public void Initialize(Vector2 position)
        {
            position_ = position;
            centerPos_ = position;
            SpiderEyeBall eyeBallObj;
            eyeBallObj = eyeBalls_.AddObject();
            // Each child starts at the boss position with its own color. The offsets arrange the
            // children around the head, and Draw keeps their base positions on the boss
            // afterwards.
            eyeBallObj.Initialize(ObjectColor.red, position, 0.0f, 0, -MathHelper.PiOver2);
            eyeBallObj.Components.GraphicsComponent.PositionOffset = new Vector2(-90, -60);
            eyeBallObj = eyeBalls_.AddObject();
            eyeBallObj.Initialize(ObjectColor.blue, position, 0.0f, 0, MathHelper.PiOver2);
            eyeBallObj.Components.GraphicsComponent.PositionOffset = new Vector2(90, -60);
            eyeBallObj = eyeBalls_.AddObject();
            eyeBallObj.Initialize(ObjectColor.red, position, 0.0f, 1, MathHelper.PiOver2);
            eyeBallObj.Components.GraphicsComponent.PositionOffset = new Vector2(100, -10);
            eyeBallObj = eyeBalls_.AddObject();
            eyeBallObj.Initialize(ObjectColor.blue, position, 0.0f, 1, -MathHelper.PiOver2);
            eyeBallObj.Components.GraphicsComponent.PositionOffset = new Vector2(-100, -10);
            SpiderHorn hornObj;
            hornObj = horns_.AddObject();
            hornObj.Initialize(ObjectColor.blue, this.position_, 0, 0);
            hornObj.Components.GraphicsComponent.PositionOffset = new Vector2(-55, -150);
            hornObj = horns_.AddObject();
            hornObj.Initialize(ObjectColor.red, this.position_, 0, 2500);
            hornObj.Components.GraphicsComponent.PositionOffset = new Vector2(55, -150);
            this.shield_.Initialize(position);
            this.legsLeft_.SetTransform(position, 0.0f);
            this.legsRight_.SetTransform(position, 0.0f);
            this.Components.PhysicsComponent.Position = position;
            this.Components.PhysicsComponent.Rotation = 0.0f;
            this.Components.GraphicsComponent.SetTransform(position, 0.0f);
            this.Components.PhysicsComponent.Initialize();
            this.Components.PhysicsComponent.MaxVelocity = 200.0f;
            this.Components.PhysicsComponent.AI = true;
            Components.PhysicsComponent.FollowRotation = true;
            // Phase 1 web interval; the shield-death handler later swaps in the phase 2 value.
            this.webDelay_ = (int)this.WEBSHOOTDELAY_PHASE1;
            // The AI steers along the first route while patrolling; phase 3 pauses it and clears
            // its path.
            this.Components.AIComponent.Initialize(true, TargetSelection.Random);
            this.Components.AIComponent.AddPath(this.path_[0]);
            this.phase_ = GameObjectPhase.p1;
            this.p3behav_ = Phase3Behaviour.MovingToPoint;
            this.aPhase_ = ActionPhase.patrol;
            // Restores health to hpMax_, which HEAD_HP may have changed since construction.
            this.hp_ = this.hpMax_;
            this.isAlive_ = true;
            base.Initialize();
        }

        /// <summary>
        /// Death effects: a screen shake, a bomb sound, and particle bursts at the bounding box's
        /// top-left corner and at the boss position. Ring and explosion objects are shown only when
        /// their pools return one.
        /// </summary>
        private void SpiderBoss_OnDeath(GameObject me, GameObject source)
        {
            Camera.Camera2D.ScreenShake(50, 30);
            SoundsResource.Play(SoundsList.BOMB, position_, 1.0f);

            Vector2 pos = new Vector2(components_.GraphicsComponent.BoundingBox.X,
                components_.GraphicsComponent.BoundingBox.Y);
            GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.Explosion].AddParticles(
                pos, 3.0f);
            GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.Blood].AddParticles(
                pos, 3.0f);
            GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.ClusterExplosion].AddParticles(
                position_, 1.5f, Color.Green);
            ExplosionRing exr = GameData.LEVEL.LevelData.ExplosionRings.AddObject();
            if (exr != null)
            {
                exr.Initialize(3.0f, 0.075f, this.position_, Color.Green);
            }
            ExplosionB expl = GameData.LEVEL.LevelData.ExplosionsB.AddObject();
            if (expl != null)
            {
                expl.Initialize(this.Position, ObjectColor.none, 2.0f);
            }
            GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.SmokePlume].AddParticles(position_, 4.0f);
        }

        public override void Delete()
        {
            base.Delete();
        }

        /// <summary>
        /// Releases the shield and both child lists before the base object.
        /// </summary>
        public override void Release()
        {
            this.shield_.Release();
            this.eyeBalls_.Release();
            this.horns_.Release();
            base.Release();
        }

        private void SpiderBoss_OnDying(GameObject me, GameObject source)
        {
        }

        /// <summary>
        /// While bouncing in phase 3, each physics collision re-aims the boss at a randomly picked
        /// player. Its linear velocity becomes the unit direction times BOUNCEVELOCITY / 50.
        /// </summary>
        private void OnCollision()
        {
            if (phase_ == GameObjectPhase.p3 && p3behav_ == Phase3Behaviour.Bouncing)
            {
                target_ = GlobalFunctions.SelectRandomPlayer();
                components_.PhysicsComponent.LinearVelocity = (Vector2.Normalize(target_.Position - position_) *
                    BOUNCEVELOCITY) / 50f;
            }
        }

        /// <summary>
        /// Called both by the physics movement-complete event and by Update when the move timer
        /// runs out. In phase 3, once ctr_ has reached MOVE_TO_POINT_CTR, it resets the timer and
        /// stops the boss for PreparingWeb. An earlier arrival only sets moveComp_, so the stage
        /// still lasts the full timer. Outside phase 3 nothing happens.
        /// </summary>
        private void pC_OnMovComplete()
        {
            if (phase_ == GameObjectPhase.p3 && ctr_ >= MOVE_TO_POINT_CTR)
            {
                ctr_ = 0;
                p3behav_ = Phase3Behaviour.PreparingWeb;
                components_.PhysicsComponent.Velocity = 0.0f;
                components_.PhysicsComponent.MaxVelocity = 0.0f;
                components_.PhysicsComponent.IsAccelerating = false;
                return;
            }
            else if (phase_ == GameObjectPhase.p3 && ctr_ < MOVE_TO_POINT_CTR)
            {
                moveComp_ = true;
            }

        }
        /// <summary>
        /// After any eyeball or horn dies, counts the ones still alive in both lists. When none
        /// remain, it changes to phase 3, zeroes ctr_ for the first stage, and pauses the AI with
        /// its path cleared so MoveToPoint does the steering. With one horn left alive, ctr is 1
        /// and nothing changes.
        /// </summary>
        private void eyeBallsHorns__OnDeath(GameObject obj, GameObject source)
        {
            int ctr = 0;
            foreach (GameObject go in this.eyeBalls_.GameObjects)
            {
                if (go.isAlive)
                {
                    ctr++;
                }
            }
            foreach (GameObject sh in this.horns_.GameObjects)
            {
                if (sh.isAlive)
                {
                    ctr++;
                }
            }
            if (ctr == 0)
            {
                this.ChangePhase(GameObjectPhase.p3);
                this.ctr_ = 0;
                this.Components.AIComponent.isPaused = true;
                this.Components.AIComponent.ClearPath();
            }
        }

        /// <summary>
        /// Reaching the end of a patrol route starts a chase; Update returns to patrol after
        /// CHASECD.
        /// </summary>
        private void aC_OnPathComplete()
        {
            aPhase_ = ActionPhase.chase;
        }

        /// <summary>
        /// Acts only in phase 1, so later shield deaths, such as after phase 3 revives the shield,
        /// return early.
        /// </summary>
        private void shield__OnDeath(GameObject me, GameObject source)
        {
            if (this.phase_ != GameObjectPhase.p1)
            {
                return;
            }
            this.ChangePhase(GameObjectPhase.p2);
            this.aPhase_ = ActionPhase.chase;
            // With the defaults the web interval goes from 3000 to 500 ms.
            this.webDelay_ = (int)this.WEBSHOOTDELAY_PHASE2;
            this.Components.AIComponent.ClearPath();
            // Each eyeball is told the boss is now in phase 2.
            foreach (SpiderEyeBall mg in this.eyeBalls_.GameObjects)
            {
                mg.BossPhase = GameObjectPhase.p2;
            }
            foreach (SpiderHorn mg2 in this.horns_.GameObjects)
            {
                mg2.MISSILEDELAY = this.HORN_MISSILEDELAY_PHASE2;
            }
        }

        /// <summary>
        /// Order per frame: dying explosions, base and child updates, smoke, the chase timer, then
        /// either the phase 1 and 2 web timer or the phase 3 stage machine, and finally contact
        /// damage and the shield follow-up.
        /// </summary>
        public override void Update(GameTime time)
        {
            if (this.dying_)
            {
                // While dying, a burst fires every EXPLOSIONCD ms, with a 20% chance of a bomb
                // sound.
                if (expCtr_ >= EXPLOSIONCD)
                {
                    if (GlobalData.RND.NextDouble() < 0.2)
                    {
                        SoundsResource.Play(SoundsList.BOMB, position_, 1f);
                    }

                    // Random offsets of -100 to 99 pixels on each axis around the bounding box's
                    // top-left corner, since Next excludes its upper bound.
                    Vector2 dist = new Vector2(this.components_.GraphicsComponent.BoundingBox.X + 
                        GlobalData.RND.Next(-100, 100),
                        this.components_.GraphicsComponent.BoundingBox.Y + GlobalData.RND.Next(-100, 100));

                    GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.Explosion].AddParticles(
                        dist, 1f);
                    GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.Blood].AddParticles(
                        dist, 1f);
                    GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.ClusterExplosion].AddParticles(
                        dist, 1f);
                    expCtr_ = 0;
                }
                else
                {
                    // ElapsedGameTime.Milliseconds is only the milliseconds component of the frame
                    // time, which matches the full frame time for frames under one second.
                    expCtr_ += time.ElapsedGameTime.Milliseconds;   
                }
            }
            base.Update(time);
            this.eyeBalls_.Update(time);
            this.horns_.Update(time); 

            //smoke add
            if (this.smokeCtr_ > SMOKECD)
            {
                // The plume fires on the first frame the counter passes SMOKECD. That frame adds
                // no time, so the counter restarts from 0.
                smokeCtr_ = 0;
                GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.SmokePlume].AddParticles(
                    position_, 3f, Color.Yellow);
            }
            else
            {
                smokeCtr_ += time.ElapsedGameTime.Milliseconds;
            }

            // Only chase is timed here; patrol ends through the AI path-complete event.
            switch (aPhase_)
            {
                case ActionPhase.chase:
                    {
                        if (actionCtr_ < CHASECD)
                        {
                            actionCtr_ += time.ElapsedGameTime.Milliseconds;
                        }
                        else
                        {
                            actionCtr_ = 0;
                            aPhase_ = ActionPhase.patrol;
                            // The route for the current phase is queued only if Path has enough
                            // entries. With one route and a phase whose value is 1, the boss
                            // returns to patrol with no route added.
                            if (this.path_.Count > (int)this.phase_)
                            {
                                components_.AIComponent.AddPath(this.path_[(int)phase_]);
                            }
                        }
                    }
                    break;
            }
            // In phases 1 and 2, an aimed web is fired every webDelay_ ms at a randomly picked
            // player.
            if (phase_ != GameObjectPhase.p3)
            {
                
                if (this.ctr_ < this.webDelay_)
                {
                    this.ctr_ += time.ElapsedGameTime.Milliseconds;
                }
                else
                {
                    this.ctr_ = 0;
                    target_ = GlobalFunctions.SelectRandomPlayer();
                    // Unit vector from the target to the boss.
                    Vector2 distance = Vector2.Normalize(this.position_ - target_.Position);
                    float offset;
                    Vector2 v3;
                    // The Y sign picks the reference axis and offset, so that acos's 0 to π range
                    // covers both halves. Target straight left: distance (1,0), Y = 0 picks UnitX,
                    // acos(1) = 0, angle -π/2. Target straight right: distance (-1,0), acos(-1) =
                    // π, angle π/2.
                    if (distance.Y >= 0)
                    {
                        offset = -MathHelper.PiOver2;
                        v3 = Vector2.UnitX;
                    }
                    else
                    {
                        v3 = -Vector2.UnitX;
                        offset = MathHelper.PiOver2;
                    }
                    float angle = (float)Math.Acos((double)Vector2.Dot(distance, v3)) + offset;

                    // If the Webs pool returns null, no web is fired this time, but the timer has
                    // already reset.
                    Web web = GameData.LEVEL.LevelData.Webs.AddObject();
                    if (web != null)
                    {
                        web.Initialize(ObjectColor.none, this.position_, 
                            target_.Position, angle);
                    }
                }
                
            }
            else
            {
                // Each phase 3 stage times itself with ctr_ and zeroes it when handing over.
                switch (p3behav_)
                {
                    case Phase3Behaviour.MovingToPoint:
                        // MoveToPoint is issued on each frame of this stage. Leaving is done by
                        // pC_OnMovComplete once ctr_ reaches MOVE_TO_POINT_CTR.
                        components_.PhysicsComponent.MoveToPoint(centerPos_);
                        if (ctr_ < MOVE_TO_POINT_CTR)
                        {
                            ctr_ += time.ElapsedGameTime.Milliseconds;
                        }
                        else
                        {
                            pC_OnMovComplete();
                        }
                        break;
                    case Phase3Behaviour.PreparingWeb:
                        // Revives the shield on each frame of this stage. The shield is updated
                        // and moved onto the boss only while isAlive is true.
                        shield_.isAlive = true;
                        shield_.isDying = false;
                        if (ctr_ < PREFIREWEBCD)
                        {
                            ctr_ += time.ElapsedGameTime.Milliseconds;
                        }
                        else
                        {
                            ctr_ = 0;
                            this.p3behav_ = Phase3Behaviour.FiringWeb;
                        }
                        break;
                    case Phase3Behaviour.FiringWeb:
                        {
                            // Head and legs turn 0.1 radians per frame, not per millisecond. The
                            // webs fired below point along the head rotation plus π/2.
                            components_.GraphicsComponent.Rotation_Offset += 0.1f;
                            this.legsLeft_.SetTransform(this.position_, this.legsLeft_.Rotation + 0.1f);
                            this.legsRight_.SetTransform(this.position_, this.legsRight_.Rotation + 0.1f);
                            if (ctr_ < SPINFIREWEBDURATION_PHASE3)
                            {
                                ctr_ += time.ElapsedGameTime.Milliseconds;
                            }
                            else
                            {
                                // At the end of the spin the shield drops, the rotation is undone,
                                // and physics leaves AI steering to launch toward a random player
                                // at BOUNCEVELOCITY / 50. For example, a player straight to the
                                // right gives (6,0).
                                shield_.isAlive = false;
                                ctr_ = 0;
                                this.p3behav_ = Phase3Behaviour.Bouncing;
                                components_.PhysicsComponent.AI = false;
                                components_.GraphicsComponent.Rotation_Offset = 0f;
                                this.legsLeft_.SetTransform(this.position_, 0f);
                                this.legsRight_.SetTransform(this.position_, 0f);
                                components_.PhysicsComponent.FollowRotation = false;
                                components_.PhysicsComponent.MaxVelocity = BOUNCEVELOCITY;
                                components_.PhysicsComponent.Velocity = BOUNCEVELOCITY;

                                target_ = GlobalFunctions.SelectRandomPlayer();
                                components_.PhysicsComponent.LinearVelocity = (Vector2.Normalize(target_.Position - position_) *
                                    BOUNCEVELOCITY)/50f;
                                components_.PhysicsComponent.IsAccelerating = true;
                            }

                            // This still runs on the frame the spin ends, so one more web can fire
                            // using the reset rotation, pointing at π/2.
                            if (shootCtr_ < WEBSHOOTINTERVAL_PHASE3)
                            {
                                shootCtr_ += time.ElapsedGameTime.Milliseconds;
                            }
                            else
                            {
                                shootCtr_ = 0;
                                // Next(200, 3000) yields 200 to 2999. Next(0, 3) below yields 0, 1
                                // or 2, cast to ObjectColor.
                                int dur = GlobalData.RND.Next(200, 3000);
                                Web web = GameData.LEVEL.LevelData.Webs.AddObject();
                                if (web != null)
                                {
                                    web.Initialize((ObjectColor)GlobalData.RND.Next(0, 3), this.position_,
                                        dur, components_.GraphicsComponent.Rotation_Offset + MathHelper.PiOver2);
                                }
                            }
                        }
                        break;
                    case Phase3Behaviour.Bouncing:
                        {
                            // When the bounce time runs out, physics returns to AI steering with a
                            // cap of 200 and zero speed, so the next MovingToPoint stage starts
                            // from rest.
                            if (ctr_ < BOUNCEDURATION)
                            {
                                ctr_ += time.ElapsedGameTime.Milliseconds;
                            }
                            else
                            {
                                ctr_ = 0;
                                this.p3behav_ = Phase3Behaviour.MovingToPoint;
                                components_.PhysicsComponent.LinearVelocity = Vector2.Zero;
                                components_.PhysicsComponent.AI = true;
                                components_.PhysicsComponent.isPaused = false;
                                components_.PhysicsComponent.MaxVelocity = 200f;
                                components_.PhysicsComponent.Velocity = 0.0f;
                                components_.PhysicsComponent.IsAccelerating = false;
                                components_.PhysicsComponent.FollowRotation = true;
                                moveComp_ = false;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            // Runs in every phase and also while dying.
            this.KillPlayerOnContact(200);
            if (this.shield_.isAlive)
            {
                this.shield_.Update(time);
                this.shield_.Position = position_;
            }
        }

        /// <summary>
        /// Before drawing, snaps the legs, horns and eyeballs onto the boss position, since this is
        /// where their base positions follow the boss each frame. Eyeballs and horns are drawn
        /// after the body.
        /// </summary>
        public override void Draw(SpriteBatch batch)
        {
            legsLeft_.SetTransform(position_, legsLeft_.Rotation);
            legsRight_.SetTransform(position_, legsRight_.Rotation);

            foreach (SpiderHorn sh in this.horns_.GameObjects)
            {
                sh.Position = position_;
            }
            foreach (SpiderEyeBall eb in this.eyeBalls_.GameObjects)
            {
                eb.Position = this.position_;
            }
            base.Draw(batch);            
            this.eyeBalls_.Draw(batch);
            this.horns_.Draw(batch);
        }
        /// <summary>
        /// Hit test for a projectile against the boss's parts. Eyeballs are checked first with
        /// their own color-aware test. Then come living horns whose color matches the projectile
        /// and whose bounding box contains the projectile position truncated to whole pixels.
        /// Returns the first part hit or null; the head and shield are not tested here.
        /// </summary>
        public GameObject IntersectObjects(ProjectileA proj)
        {
            
            foreach (SpiderEyeBall eb in this.eyeBalls_.GameObjects)
            {
                if (eb.IntersectObjects(proj, proj.ObjectColor))
                {
                    return eb;
                }
            }
            foreach (SpiderHorn sh in this.horns_.GameObjects)
            {
                if (sh.isAlive && 
                    sh.ObjectColor == proj.ObjectColor &&
                    sh.Components.GraphicsComponent.BoundingBox.Contains(
                        (int)proj.Position.X, (int)proj.Position.Y))
                {
                    return sh;
                }
            }
            return null;
        }
        public Shield Shield
        {
            get { return shield_; }
        }
        public GameObjectList<SpiderEyeBall> Eyeballs
        {
            get { return this.eyeBalls_; }
        }
        public GameObjectList<SpiderHorn> Horns
        {
            get { return this.horns_; }
        }
        /// <summary>
        /// Returns the route list itself, so callers add routes to it before Initialize.
        /// </summary>
        public List<PathTracing> Path
        {
            get { return this.path_;}
        }
    }
}
