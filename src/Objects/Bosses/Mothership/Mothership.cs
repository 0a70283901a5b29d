/*
 * Runs a three-phase boss built from a central eye, a body, two wings, four guns and a shield, and
 * moves every part to the ship's own position and rotation on each Update. Phase 1 sweeps a
 * lightning beam from the ship, pulses the shield and links discharges to four gates. The level
 * goal's "1" and "2" messages spawn elites and, after the fourth elite, switch to phase 2. Phase 2
 * alternates between returning to the origin, spinning with armed guns and following path_[0]. The
 * body's death starts phase 3, which adds two mirrored colour-filtered beams, ring volleys and
 * random spawns at gates. Call the constructor, Initialize and Ini in that order before the first
 * Update or Draw, and put at least two paths into Path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Objects;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.AI;
using ThirtySevenDaysToDie.Objects.Bullets;
using ThirtySevenDaysToDie.Objects.Bosses.SpiderBoss;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Camera;
using ThirtySevenDaysToDie.Graphics;
using ThirtySevenDaysToDie.GamePlay;
using ThirtySevenDaysToDie.Objects.Enemies;
using ThirtySevenDaysToDie.Objects.Gates;
using ThirtySevenDaysToDie.Objects.Effect_Objects;
using Range = ThirtySevenDaysToDie.Graphics.Range;

namespace ThirtySevenDaysToDie.Objects.Bosses.Mothership
{
    public class Mothership:GameObject {
        
        /// <summary>
        /// Paths handed to the AI component: entry 0 after each phase 2 spin and entry 1 after each
        /// phase 3 spin. Both must be added through Path before the first spin of those phases
        /// ends.
        /// </summary>
        private List<PathTracing> path_=new List<PathTracing>();
      
        #region CONSTS
        /// <summary>
        /// Milliseconds between small explosions while dying. The same value is passed to the AI
        /// component and used as the phase 3 contact-kill radius.
        /// </summary>
        private const int EXPLOSIONCD = 100;
        private const int LASER_LENGTH = 500;
        private const int LASER_DISCHARGELENGTH2 = LASER_LENGTH;
        /// <summary>
        /// Length of the short spark that SetupLaser gives laser 2, pointing in a random direction
        /// from the ship.
        /// </summary>
        private const int LASER_DISCHARGELENGTH = 3;
        /// <summary>
        /// Milliseconds that a phase 3 gate discharge is shown before SpawnRandom fires. Also the
        /// value given to deathCD_ in the constructor.
        /// </summary>
        private const int SPAWNDELAY = 3000;
        /// <summary>
        /// Change in shield size for each Update call while it grows or shrinks. It is not scaled
        /// by elapsed time, so the total change depends on the frame count. Ini also uses it as the
        /// discharge fork length.
        /// </summary>
        private const float SHIELDGROWSPEED = 0.01f;
        #endregion
        #region PRIVATE VARS

        /// <summary>
        /// Milliseconds gathered toward the next small explosion during the dying sequence.
        /// </summary>
        private int expCtr_;
        
        /// <summary>
        /// Prep is the enum's default, so behaviour_ starts there. It lasts one Update: phase 1
        /// lights all four discharges, and then the check at the end of Update calls
        /// TransitionPhase, which sets Pathing.
        /// </summary>
        private enum Behaviour { Prep, Pathing, MovingToOrigin,Rotating }
        private enum ShieldState { stable, growing, diminishing }
        private enum SpawningPhase { Delay, Spawning}


        /// <summary>
        /// The ship's own four guns, in the order Gun1, Gun1, Gun2, Gun2. These are the same
        /// objects held in msGun1_ to msCanon2_.
        /// </summary>
        private GameObject[] guns_ = new GameObject[4];    
        private GameObjectList<MothershipWing> wings_=new GameObjectList<MothershipWing>(2);

        public int LASERDELAY_PHASE3;
        private bool gunsPrepared_;
        /// <summary>
        /// Milliseconds counter shared by the delay, preparation and sweep stages of the beam.
        /// DisableLaser, path completion in phase 3 and phase changes reset it to zero.
        /// </summary>
        private int laserCtr_;
        /// <summary>
        /// Three groups of three lasers, built in Ini. Lasers 0, 3 and 6 carry the beam from ship
        /// to wall, 1, 4 and 7 the small spark at the impact point, and 2 the short spark at the
        /// ship.
        /// </summary>
        private Laser[] laser_ = new Laser[9];
        /// <summary>
        /// One discharge per gate, indexed like Gates.GameObjects and drawn from the ship to that
        /// gate.
        /// </summary>
        private Laser[] discharge_ = new Laser[4];
        /// <summary>
        /// Milliseconds spent in the current shield state. It is reset whenever shieldState_
        /// changes.
        /// </summary>
        private int shieldCtr_;
        /// <summary>
        /// Milliseconds spent in the current phase 3 spawning step, either Delay or Spawning.
        /// </summary>
        private int spawnCtr_;
        private GateSpawn spawn_;
        private GunPhase gunPhase_;
        private MothershipBody body_;
        /// <summary>
        /// Beam angle in radians. The second phase 3 beam uses its reflection, 2π minus this value.
        /// </summary>
        private float laserRotation_;
        /// <summary>
        /// Gate chosen for the current phase 3 spawn, from 0 to 3. It indexes both
        /// Gates.GameObjects and discharge_.
        /// </summary>
        private int gateId_;
        private GlowyShield gshield_;
        private Shield shield_;
        private ShieldState shieldState_;
        private MothershipGun1 msGun1_;
        private MothershipGun1 msGun2_;
        private MothershipGun2 msCanon1_;
        private MothershipGun2 msCanon2_;
        /// <summary>
        /// Milliseconds spent in the current Rotating stretch of phases 2 and 3.
        /// </summary>
        private int behaviourCtr_;
        private int fireCycleCtr_;
        private int fireCtr_;
        /// <summary>
        /// Milliseconds spent in the current gun phase, either cooldown or firing.
        /// </summary>
        private int tmrAction_;
        /// <summary>
        /// Milliseconds since the last ring volley while firing.
        /// </summary>
        private int tmrFire_;
        /// <summary>
        /// Milliseconds counted toward GUNPREPARATION at the start of a phase 2 spin.
        /// </summary>
        private int gunPrepCtr_;
        /// <summary>
        /// Number of "1" messages handled so far. It picks the gate for the next elite, and
        /// eliteCtr_ - 1 picks the discharge that a "2" message turns off.
        /// </summary>
        private int eliteCtr_;
        /// <summary>
        /// Two-point segments reused from frame to frame. SetupLaser and ShootLaser both write
        /// segment1, so each Setup call sees whatever was written last before it.
        /// </summary>
        private Vector2[] segment1 = new Vector2[2];
        private Vector2[] segment2 = new Vector2[2];
        private Vector2[] line1 = new Vector2[2];
        private Vector2[] line2 = new Vector2[2];
        /// <summary>
        /// Holds up to five border hits per ray. Any hits beyond that are ignored.
        /// </summary>
        private Vector2[] intersections = new Vector2[5];
        /// <summary>
        /// Position given to Initialize. Phases 2 and 3 return here before each spin.
        /// </summary>
        private Vector2 origin_;
        private Behaviour behaviour_;
        private SpawningPhase spawningPhase_;
        /// <summary>
        /// Phase entered when leaving Prep. Ini sets it to p1.
        /// </summary>
        private GameObjectPhase transitionPhase_;
        private int intersectionsLen; 
        /// <summary>
        /// Set by Update and consumed by Draw, which runs ShootLaser once and clears the flag
        /// there.
        /// </summary>
        private bool shootLaser_;
        #endregion
        #region CONFIG
        /// <summary>
        /// Public tuning values that the level can change. Times are in milliseconds and rotation
        /// speeds are radians per Update call. HITPOINTS is only read in Initialize, so it must be
        /// set before that call.
        /// </summary>
        public int HITPOINTS = 150;
        public int BULLETSPEED = 800;
        public int BULLETLIFE = 2000;

        public int LASERDELAY_PHASE1 = 1000;
        /// <summary>
        /// Longest time a phase 1 sweep lasts before DisableLaser restarts the beam cycle.
        /// </summary>
        public int LASERFIRETIME_PHASE1 = 150000;
        public int LASERPREPARE_PHASE1 = 2000;
        public int LASERPREPARE_PHASE3 = 2000;
        /// <summary>
        /// The beam turns by this amount on every Update call. For example, 200 calls move it 1
        /// radian.
        /// </summary>
        public float LASERROTATIONSPEED_PHASE1 = 0.005f;
        public float LASERROTATIONSPEED_PHASE3 = 0.01f;
        public int SHIELDGROWDELAY = 10000;
        public int SHIELDGROWTIME = 500;
        public int SHIELDDIMINISHTIME = 2000;
        public int P3_SPAWNINTERVAL = 3000;

        /// <summary>
        /// Spin per Update call during the Rotating behaviour. The phase 3 spin also reads this
        /// field and P2_ROTATIONTIME.
        /// </summary>
        public float P2_ROTATIONSPEED = 0.01f;
        public int P2_ROTATIONTIME = 15000;
        public float P3_ROTATIONSPEED = 0.025f;
        public int P3_ROTATIONTIME = 15000;
        /// <summary>
        /// Angle between neighbouring bullets in one Shoot ring.
        /// </summary>
        public float P3_FIREROTINT = MathHelper.PiOver4;
        public int P3_FIRECYCLETIME = 1000;
        public int P3_FIREDELAY = 100;
        /// <summary>
        /// Milliseconds into a phase 2 spin before the guns are switched to their phase 2
        /// behaviour.
        /// </summary>
        public int GUNPREPARATION = 2000;
        public int COOLDOWN = 100;
        public int FIRETIME = 1000;
        public int SHOOTDELAY = 100;

        #endregion
   
        /// <summary>
        /// Builds the eye, the parts and the components and wires their events. The level goal
        /// handler is attached here, so GameData.LEVEL must already hold level data. All positions
        /// come later from Initialize.
        /// </summary>
        public Mothership()
            : base("MOTHERSHIP",BossesResource.getInstance, 1)
        {
            SCORE = 100000;
            this.deathCD_ = SPAWNDELAY;

            // The wing list has to be initialised here, before Initialize adds the two wings.
            this.wings_.Initialize();
            this.body_ = new MothershipBody();
            // Body events drive the move into phase 3: readiness to die and actual death are
            // handled by body__OnRTD and body__OnDeath.
            this.body_.OnRTD += new MothershipBody.ReadyToDieHandler(body__OnRTD);
            this.body_.OnDeath += new DeathHandler(body__OnDeath);
            // A wing death may kill the body if the body is already ready to die, as handled in
            // wings__OnDeath.
            this.wings_.OnDeath += new GameObjectList<MothershipWing>.DeathHandler(wings__OnDeath);

            shield_ = new Shield();
            // 1.7 is the starting shield size and also the floor that the diminishing state clamps
            // to.
            shield_.Components.GraphicsComponent.Size = 1.7f;
            this.gshield_ = new GlowyShield(5.0f);
            this.msGun1_ = new MothershipGun1();
            this.msGun1_.Components.GraphicsComponent.Rotation_Offset = 2.3561945f; // 3pi/4 = 2.3561945
            this.guns_[0] = msGun1_;

            this.msGun2_ = new MothershipGun1();
            this.msGun2_.Components.GraphicsComponent.Rotation_Offset = 3.926991f; //5pi/4= 3.926991
            this.guns_[1] = msGun2_;

            this.msCanon1_ = new MothershipGun2();
            this.msCanon1_.Components.GraphicsComponent.Rotation_Offset = MathHelper.Pi;
            this.guns_[2] = msCanon1_;

            this.msCanon2_ = new MothershipGun2();
            this.msCanon2_.Components.GraphicsComponent.Rotation_Offset = MathHelper.Pi;
            this.guns_[3] = msCanon2_;

            // Spawner object passed to each spawn helper in SpawnRandom.
            this.spawn_ = new GateSpawn();
            
            Texture2D eyeRed = res_.LoadAsset(objectName_, "MS_EYE");
            GraphicsComponent gC = new GraphicsComponent(objectName_, this, eyeRed, eyeRed);
            gC.ObjectColor = ObjectColor.red;
            // This offset is added to rotation_ for every part in Update, so the eye and its parts
            // turn together.
            gC.Rotation_Offset = MathHelper.Pi;
            this.Components.Add(gC);

            // Physics body of the ship. It is not collidable, MaxVelocity starts at 125 and phase
            // 3 raises it to 300.
            PhysicsComponent pC = new PhysicsComponent(50, false, this);
            pC.MaxVelocity = 125;
            pC.AI = true;
            pC.Collidable = false;
            pC.weight4 = 4;
            // Movement completion ends the MovingToOrigin behaviour.
            pC.OnMovComplete += new PhysicsComponent.MovementCompleteHandler(pC_OnMovComplete);
            this.Components.Add(pC);

            AIComponent<GameObject> aIC = new AIComponent<GameObject>(EXPLOSIONCD, this);
          
            // Path completion ends the Pathing behaviour.
            aIC.OnPathComplete += new AIComponent<GameObject>.PathTraceHandler(aC_OnPathComplete);
            this.Components.Add(aIC);        

            this.ObjectColor = ObjectColor.none;
            // Level goal messages are handled by ConditionUpdate.
            GameData.LEVEL.LevelData.LevelGoal.OnUpdate += new LevelGoal.UpdateHandler(this.ConditionUpdate);
            this.OnDying += new DeathHandler(Mothership_OnDying);
            this.OnDeath += new DeathHandler(Mothership_OnDeath);
        }

        /// <summary>
        /// Places the ship and every part at position, each part with its own offset and colour,
        /// and remembers position as origin_ for later returns. For example, the wings sit 100
        /// units left (blue) and right (red), and the four guns sit 60 units down.
        /// </summary>
        public void Initialize(Vector2 position)
        {
            this.origin_ = position;
            this.position_ = position;
            // HPMax is copied from HITPOINTS here, so HITPOINTS must be tuned before this call.
            this.HPMax = this.HITPOINTS;                      
            this.phase_ = GameObjectPhase.p1;
            this.body_.Initialize(position, new Vector2(0,-150));

            // Adds exactly two wings. GUN_HITPOINTS later reads them as entries 0 and 1.
            var wobj = wings_.AddObject();
            wobj.Initialize(position, new Vector2(-100,0), ObjectColor.blue);
            wobj = wings_.AddObject();
            wobj.Initialize(position, new Vector2(100,0),ObjectColor.red);
            shield_.Initialize(position);
            gshield_.Initialize(position);
       
            this.msGun1_.Initialize(position,new Vector2(30,60), ObjectColor.red);
            this.msGun2_.Initialize(position,new Vector2(-30,60), ObjectColor.blue);
            this.msCanon1_.Initialize(position, new Vector2(-10,60), ObjectColor.red);
            this.msCanon2_.Initialize(position, new Vector2(10, 60), ObjectColor.blue);
            this.Components.GraphicsComponent.SetTransform(position, 0);
            this.Components.PhysicsComponent.Position = position;
            this.isAlive_ = true;
            base.Initialize();
        }

        /// <summary>
        /// Final burst when the ship dies: screen shake, a bomb sound, particles, a green ring and
        /// an explosion. If a pool's AddObject returns null, that effect is skipped.
        /// </summary>
        void Mothership_OnDeath(GameObject me, GameObject source)
        {
            Camera2D.ScreenShake(50, 30);
            SoundsResource.Play(SoundsList.BOMB, position_, 1);


            // Dust and smoke start at the X and Y of the eye's bounding box, while the explosion
            // and ring use position_.
            Vector2 pos = new Vector2(Components.GraphicsComponent.BoundingBox.X, Components.GraphicsComponent.BoundingBox.Y);
            
            GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.PixelDust].AddParticles(pos,3);
            GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.ExplosionSmoke].AddParticles(pos, 3);            
            GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.SmallExplosion].AddParticles(position_, 1.5f, Color.Yellow);

            var expRing = GameData.LEVEL.LevelData.ExplosionRings.AddObject();
            if (null != expRing)
            {
                expRing.Initialize(3, 0.075f, position_, Color.Green);
            }

            ExplosionB explosion = GameData.LEVEL.LevelData.ExplosionsB.AddObject();
            if (null != explosion)
            {
                explosion.Initialize(Position, ObjectColor.none,2f);
            }
        }

        /// <summary>
        /// At the start of dying, stops every beam and discharge. It then deals each living,
        /// destructible enemy in the listed pools damage equal to its HPMax, credited to the ship.
        /// </summary>
        void Mothership_OnDying(GameObject me, GameObject source)
        {
            this.DisableLaser();
            foreach (Laser l in discharge_)
            {
                l.Enabled = false;
            }

            foreach (GameObject obj in GameData.LEVEL.LevelData.Eyes.GameObjects)
            {
                if (!obj.Indestructable && obj.isAlive)
                {
                    obj.TakeDamage(obj.HPMax, this);
                }
            }

            foreach (Elite obj in GameData.LEVEL.LevelData.Elites.GameObjects)
            {
                if (!obj.Indestructable && obj.isAlive)
                {
                    obj.TakeDamage(obj.HPMax, this);
                }
            }

            foreach (GameObject obj in GameData.LEVEL.LevelData.TankChicks.GameObjects)
            {
                if (!obj.Indestructable && obj.isAlive)
                {
                    obj.TakeDamage(obj.HPMax, this);
                }
            }

            foreach (GameObject obj in GameData.LEVEL.LevelData.Balls.GameObjects)
            {
                if (!obj.Indestructable && obj.isAlive)
                {
                    obj.TakeDamage(obj.HPMax, this);
                }
            }

            foreach (GameObject obj in GameData.LEVEL.LevelData.UFOs.GameObjects)
            {
                if (!obj.Indestructable && obj.isAlive)
                {
                    obj.TakeDamage(obj.HPMax, this);
                }
            }

            foreach (GameObject obj in GameData.LEVEL.LevelData.Blades.GameObjects)
            {
                if (!obj.Indestructable && obj.isAlive)
                {
                    obj.TakeDamage(obj.HPMax, this);
                }
            }

            // For a pincher, the head and the body are checked separately. A pincher with both
            // parts alive takes two full-HPMax hits.
            foreach (Pincher obj in GameData.LEVEL.LevelData.Pinchers.GameObjects)
            {
                if (!obj.Indestructable && obj.isAlive)
                {
                    if (obj.Head.isAlive)
                    {
                        obj.TakeDamage(obj.HPMax, this);                       
                    }
                    if (obj.Body.isAlive)
                    {
                        obj.TakeDamage(obj.HPMax, this);                        
                    }                    
                }
            }            
        }    

        /// <summary>
        /// Creates the nine beam descriptors and lasers and the four gate discharges, adds all of
        /// them to the level's laser list and sets the camera zoom. It must run once after
        /// Initialize and before Update or Draw, since laser_ and discharge_ hold only nulls until
        /// then.
        /// </summary>
        public void Ini()
        {
            LightningDescriptor[] LD = new LightningDescriptor[9];
            LightningBolt[] LB = new LightningBolt[9];
            LD[0] = new LightningDescriptor();

            // The base beam descriptor uses a single jitter pass, with no width decrease and with
            // glow.
            LD[(int)LIGHTNINGENUM.YELLOW].Topology.Clear();
            LD[(int)LIGHTNINGENUM.YELLOW].Topology.Add(LightningSubdivisionOp.Jitter);

            LD[(int)LIGHTNINGENUM.YELLOW].IsWidthDecreasing = false;
            LD[(int)LIGHTNINGENUM.YELLOW].ForkForwardDeviation = new Range(-1.0f, 1.0f);
            LD[(int)LIGHTNINGENUM.YELLOW].ForkLengthPercentage = 0.1f;
            LD[(int)LIGHTNINGENUM.YELLOW].ForkLeftDeviation = new Range(-1.0f, 1.0f);
            LD[(int)LIGHTNINGENUM.YELLOW].ExteriorColor = Color.Yellow;
            LD[(int)LIGHTNINGENUM.YELLOW].BaseWidth=(10.0f);
            LD[(int)LIGHTNINGENUM.YELLOW].JitterDeviationRadius =0.1f;
            LD[(int)LIGHTNINGENUM.YELLOW].IsGlowEnabled = (true);
            LD[(int)LIGHTNINGENUM.YELLOW].GlowIntensity =2.0f;
            LD[(int)LIGHTNINGENUM.YELLOW].AnimationFramerate = 30.0f;
            // The impact-spark descriptor uses three jitter-and-fork passes and a wide jitter
            // radius.
            LD[(int)LIGHTNINGENUM.YELLOW + 1] = new LightningDescriptor();

            LD[(int)LIGHTNINGENUM.YELLOW + 1].Topology.Clear();
            LD[(int)LIGHTNINGENUM.YELLOW + 1].Topology.Add(LightningSubdivisionOp.JitterAndFork);
            LD[(int)LIGHTNINGENUM.YELLOW + 1].Topology.Add(LightningSubdivisionOp.JitterAndFork);
            LD[(int)LIGHTNINGENUM.YELLOW + 1].Topology.Add(LightningSubdivisionOp.JitterAndFork);
            LD[(int)LIGHTNINGENUM.YELLOW + 1].BaseWidth=(10.0f);            
            LD[(int)LIGHTNINGENUM.YELLOW + 1].JitterDeviationRadius =(10.0f);
            LD[(int)LIGHTNINGENUM.YELLOW + 1].ExteriorColor=(Color.Yellow);
            LD[(int)LIGHTNINGENUM.YELLOW + 1].ForkForwardDeviation = new Range(-1.0f, 1.0f);
            LD[(int)LIGHTNINGENUM.YELLOW + 1].ForkLeftDeviation = new Range(-1.0f, 1.0f);
            LD[(int)LIGHTNINGENUM.YELLOW + 1].ForkLengthPercentage = 10f;
            LD[(int)LIGHTNINGENUM.YELLOW + 1].AnimationFramerate = 30.0f;

            LD[(int)LIGHTNINGENUM.YELLOW + 2] = new LightningDescriptor();

            // Takes the Topology of the +1 descriptor by assignment instead of building its own
            // list.
            LD[(int)LIGHTNINGENUM.YELLOW + 2].Topology = LD[(int)LIGHTNINGENUM.YELLOW + 1].Topology;
            LD[(int)LIGHTNINGENUM.YELLOW + 2].BaseWidth = (10.0f);
            LD[(int)LIGHTNINGENUM.YELLOW + 2].JitterDeviationRadius = (30.0f);
            LD[(int)LIGHTNINGENUM.YELLOW + 2].ForkForwardDeviation = new Range(-1.0f, 1.0f);
            LD[(int)LIGHTNINGENUM.YELLOW + 2].ForkLeftDeviation = new Range(-1.0f, 1.0f);
            LD[(int)LIGHTNINGENUM.YELLOW + 2].ForkLengthPercentage = 30.0f;
            LD[(int)LIGHTNINGENUM.YELLOW + 2].AnimationFramerate = 30.0f;

            LD[(int)LIGHTNINGENUM.YELLOW + 2].ExteriorColor = Color.Yellow;
            // Red and blue descriptors are copies of the yellow ones, and only their exterior
            // colour is changed.
            LD[(int)LIGHTNINGENUM.RED] = new LightningDescriptor(LD[(int)LIGHTNINGENUM.YELLOW]);
            LD[(int)LIGHTNINGENUM.RED].ExteriorColor = Color.Red;
            LD[(int)LIGHTNINGENUM.RED + 1] = new LightningDescriptor(LD[(int)LIGHTNINGENUM.YELLOW + 1]);
            LD[(int)LIGHTNINGENUM.RED + 1].ExteriorColor = Color.Red;
            LD[(int)LIGHTNINGENUM.RED + 2] = new LightningDescriptor(LD[(int)LIGHTNINGENUM.YELLOW + 2]);
            LD[(int)LIGHTNINGENUM.RED + 2].ExteriorColor = Color.Red;

            LD[(int)LIGHTNINGENUM.BLUE] = new LightningDescriptor(LD[(int)LIGHTNINGENUM.YELLOW]);
            LD[(int)LIGHTNINGENUM.BLUE].ExteriorColor = Color.Blue;
            LD[(int)LIGHTNINGENUM.BLUE + 1] = new LightningDescriptor(LD[(int)LIGHTNINGENUM.YELLOW + 1]);
            LD[(int)LIGHTNINGENUM.BLUE + 1].ExteriorColor = Color.Blue;
            LD[(int)LIGHTNINGENUM.BLUE + 2] = new LightningDescriptor(LD[(int)LIGHTNINGENUM.YELLOW + 2]);   
            LD[(int)LIGHTNINGENUM.BLUE + 2].ExteriorColor = Color.Blue;

            // Reads LD at i*3, i*3+1 and i*3+2 for i from 0 to 2. This needs each colour's three
            // descriptors in consecutive slots covering 0 to 8. The starting endpoints are
            // replaced whenever Setup is called.
            int i = 0;
            for (i = 0; i < 3; i++)
            {
                LB[i * 3] = new LightningBolt(new Vector3(0f, 0f, 0f), new Vector3(500f, 500f, 0f), LD[i * 3]);
                this.laser_[i * 3] = new Laser(LB[i * 3]);
                GameData.LEVEL.LevelData.Lasers.Add(laser_[i * 3]);
                LB[i * 3 + 1] = new LightningBolt(new Vector3(0f, 0f, 0f), new Vector3(3f, 3f, 0f), LD[i * 3 + 1]);
                this.laser_[i * 3 + 1] = new Laser(LB[i * 3 + 1]);
                // Spark lasers are smoothed. The impact spark uses step 5 and the ship spark uses
                // step 2.
                this.laser_[i * 3 + 1].Smooth = true;
                this.laser_[i * 3 + 1].Step = 5;
                GameData.LEVEL.LevelData.Lasers.Add(laser_[i * 3 + 1]);
                LB[i * 3 + 2] = new LightningBolt(new Vector3(0f, 0f, 0f), new Vector3(3f, 3f, 0f), LD[i * 3 + 2]);
                
                this.laser_[i * 3 + 2] = new Laser(LB[i * 3 + 2]);
                this.laser_[i * 3 + 2].Smooth = true;
                this.laser_[i * 3 + 2].Step = 2;
                GameData.LEVEL.LevelData.Lasers.Add(laser_[i * 3 + 2]);
            }

            // A single descriptor is shared by all four gate discharges. They differ only by the
            // segment that ShootDischarge gives them.
            LightningDescriptor descriptor_discharge = new LightningDescriptor();

            descriptor_discharge.Topology.Add(LightningSubdivisionOp.JitterAndFork);
            descriptor_discharge.Topology.Add(LightningSubdivisionOp.JitterAndFork);
            descriptor_discharge.Topology.Add(LightningSubdivisionOp.Jitter);
            
            descriptor_discharge.SubdivisionFraction = new Range(0.45f, 0.55f);
            descriptor_discharge.BaseWidth = (3.0f);
            descriptor_discharge.GlowIntensity = (1.5f);
            descriptor_discharge.JitterDeviationRadius = (30.0f);
            descriptor_discharge.ForkForwardDeviation = new Range(-1.0f, 1.0f);
            descriptor_discharge.ForkLeftDeviation = new Range(-1.0f, 1.0f);
            descriptor_discharge.ForkLengthPercentage = (SHIELDGROWSPEED);
            descriptor_discharge.JitterDecayRate = (0.5f);
            descriptor_discharge.ExteriorColor = (Color.Blue);
            descriptor_discharge.ForkDecayRate = (1.0f);

            LightningBolt bolt_discharge_1 = new LightningBolt(new Vector3(0f, 0f, 0f), new Vector3(500f, 500f, 0f), descriptor_discharge);
            LightningBolt bolt_discharge_2 = new LightningBolt(new Vector3(0f, 0f, 0f), new Vector3(500f, 500f, 0f), descriptor_discharge);
            LightningBolt bolt_discharge_3 = new LightningBolt(new Vector3(0f, 0f, 0f), new Vector3(500f, 500f, 0f), descriptor_discharge);
            LightningBolt bolt_discharge_4 = new LightningBolt(new Vector3(0f, 0f, 0f), new Vector3(500.0f, 500f, 0f), descriptor_discharge);

            this.discharge_[0] = new Laser(bolt_discharge_1);
            this.discharge_[1] = new Laser(bolt_discharge_2);
            this.discharge_[2] = new Laser(bolt_discharge_3);
            this.discharge_[3] = new Laser(bolt_discharge_4);


            foreach (Laser l in discharge_)
            {
                GameData.LEVEL.LevelData.Lasers.Add(l);
            }



            // Zooms camera 2 out for the boss fight.
            GlobalData.Camera[2].Zoom = (0.8f);

            // The first Update leaves Prep by calling TransitionPhase with this value.
            transitionPhase_ = GameObjectPhase.p1;
        }

        /// <summary>
        /// Acts only while MovingToOrigin: it stops the ship and starts the Rotating spin. Arrivals
        /// during other behaviours are ignored.
        /// </summary>
        void pC_OnMovComplete()
        {
            if (behaviour_ == Behaviour.MovingToOrigin)
            {
                this.components_.PhysicsComponent.Velocity = 0;
                this.components_.PhysicsComponent.IsAccelerating = false;
                this.behaviour_ = Behaviour.Rotating;

            }
        }

        /// <summary>
        /// At the end of a path the ship heads back to origin_. In phase 3 it also turns off all
        /// nine lasers and resets laserCtr_, so the next Pathing stretch starts again from the ship
        /// spark.
        /// </summary>
        void aC_OnPathComplete()
        {
            this.behaviour_ = Behaviour.MovingToOrigin;
            if (this.phase_ == GameObjectPhase.p3)
            {
                this.laserCtr_ = 0;
                foreach (Laser l in laser_)
                {
                    l.Enabled = false;
                }                
            }
        }
        /// <summary>
        /// Losing the body moves the boss into phase 3.
        /// </summary>
        void body__OnDeath(GameObject me, GameObject source)
        {
            this.TransitionPhase(GameObjectPhase.p3);
        }

        /// <summary>
        /// When the body becomes ready to die, it is killed at once only if no wings remain.
        /// Otherwise wings__OnDeath kills it later.
        /// </summary>
        void body__OnRTD()
        {

            if (this.wings_.Count == 0)
            {
                body_.Kill();
            }
        }

        /// <summary>
        /// Kills the body once the list counts at most one wing and the body is already ready to
        /// die. This covers the case where the body became ready before the wings were gone.
        /// </summary>
        void wings__OnDeath(GameObject obj, GameObject src)
        {
            if (this.wings_.Count <= 1 && this.body_.ReadyToDie)
            {
                body_.Kill();
            }
        }
        /// <summary>
        /// Calls ChangePhase and sets Pathing as the default behaviour. Phases 2 and 3 override it
        /// with MovingToOrigin. For p1, entered from Prep, the behaviour stays Pathing and nothing
        /// else changes.
        /// </summary>
        private void TransitionPhase(GameObjectPhase phase)
        {
            this.ChangePhase(phase);                
            this.behaviour_ = Behaviour.Pathing;
            switch (phase)
            {
                // Phase 2 drops the beams, discharges and shield, switches the body guns to phase
                // 2 and sets every gate's Chance to 0.2.
                case GameObjectPhase.p2:
                    this.gunsPrepared_ = false;
                    this.gunPrepCtr_ = 0;
                    this.behaviour_ = Behaviour.MovingToOrigin;
                    this.DisableLaser();
                    foreach (Laser l in this.discharge_)
                    {
                        l.Enabled = false;
                    }
                    this.shield_.Kill();
                    foreach(GameObject g in this.body_.Guns)
                    {
                        g.BossPhase = GameObjectPhase.p2;
                    }
                    foreach (Gates.Gate gate in GameData.LEVEL.LevelData.Gates.GameObjects)
                    {
                        gate.Chance = 0.2f;
                    }   
                    break;
                // Phase 3 also drops any path in progress, raises MaxVelocity to 300, sets every
                // gate's Chance to 0, and kills the wings and the body.
                case GameObjectPhase.p3:
                    this.gunsPrepared_ = false;
                    this.gunPrepCtr_ = 0;
                    this.behaviour_ = Behaviour.MovingToOrigin;
                    this.shield_.Kill();
                    this.DisableLaser();
                    foreach (Laser l in this.discharge_)
                    {
                        l.Enabled = false;
                    }        
                 
                    this.components_.AIComponent.ClearPath();
                    this.components_.PhysicsComponent.MaxVelocity = 300;
                    this.laserCtr_ = 0;
                    foreach (Gate gate in GameData.LEVEL.LevelData.Gates.GameObjects)
                    {
                        gate.Chance = 0f;
                    }   
                    foreach (MothershipWing o in this.wings_.GameObjects)
                    {
                        o.Kill();
                    }
                    body_.Kill();
                    break;
            }    
        }

        /// <summary>
        /// Handles level goal messages; any message other than "1" or "2" is ignored. For example,
        /// four "1" messages spawn elites at gates 0 to 3 and leave eliteCtr_ at 4, and a "2" then
        /// turns off discharge_[3] and starts phase 2. A "2" after only the first elite turns off
        /// discharge_[0] and shrinks the shield instead.
        /// </summary>
        public void ConditionUpdate(string message)
        {
            if (message == "1")
            {
                Elite eliteObj = GameData.LEVEL.LevelData.Elites.AddObject();
                // The gate index equals the number of elites already spawned, so Gates must hold
                // more entries than the number of "1" messages.
                eliteObj.Initialize(GameData.LEVEL.LevelData.Gates.GameObjects[eliteCtr_].Position, 0);
                eliteCtr_++;
            }
            else if (message == "2")
            {
                this.discharge_[eliteCtr_-1].Enabled = false;
                if (eliteCtr_ < 4)
                {                    
                    shieldCtr_ = 0;
                    shieldState_ = ShieldState.diminishing;
                }
                else
                {
                    this.TransitionPhase(GameObjectPhase.p2);
                }
            }
        }
        /// <summary>
        /// Casts the beam from the ship to the nearest live border and lights the beam and spark
        /// lasers for the current phase. It then kills players who touch the beam. It runs from
        /// Draw, once for each time Update sets shootLaser_.
        /// </summary>
        private void ShootLaser()
        {
            this.shootLaser_=false;
            this.intersectionsLen = 0;            
            // The ray is 2000 units long at laserRotation_. For example, at -π/2 the end is
            // position_ + (0, -2000), straight up in screen coordinates.
            Vector2 rayEnd = this.position_ + Vector2.Transform(new Vector2(2000, 0), Matrix.CreateRotationZ(this.laserRotation_));
            this.line1[0] = this.position_;
            this.line1[1] = rayEnd;            
            Vector2 hitPoint = rayEnd;

            foreach (GameObject obj in GameData.LEVEL.LevelData.Borders.GameObjects)
            {
                // Each live border the ray crosses adds its hit point. Checking the count first
                // keeps the array within its five slots.
                if (obj.isAlive && this.intersectionsLen < this.intersections.Length && GlobalFunctions.FindIntersectionLineAABB(obj.Components.PhysicsComponent.BoundingBox, this.line1, ref hitPoint))
                {
                    this.intersections[intersectionsLen++] = hitPoint;
                }
            }
            // With no hit, hitPoint keeps the ray end, so the beam runs the full 2000 units.
            if (this.intersectionsLen > 0)
            {
                hitPoint = GlobalFunctions.FindClosestPoint(this.position_, this.intersections, this.intersectionsLen);
            }

            segment1[0] = this.position_;
            segment1[1] = hitPoint;

            if (this.phase_ == GameObjectPhase.p3)
            {
                this.intersectionsLen = 0;
                // Using 2π − θ reflects the first beam about the horizontal axis. At θ = -π/2 the
                // two beams point up and down, and as θ grows they turn in opposite directions.
                Vector2 mirroredRayEnd = this.position_ + Vector2.Transform(new Vector2(2000, 0), Matrix.CreateRotationZ(6.283185f - this.laserRotation_));
                this.line2[0] = this.position_;
                this.line2[1] = mirroredRayEnd;
                hitPoint = mirroredRayEnd;
                foreach (GameObject obj in GameData.LEVEL.LevelData.Borders.GameObjects)
                {
                    if (obj.isAlive && this.intersectionsLen < this.intersections.Length && GlobalFunctions.FindIntersectionLineAABB(obj.Components.PhysicsComponent.BoundingBox, this.line2, ref hitPoint))
                    {
                        this.intersections[intersectionsLen++] = hitPoint;
                    }
                }
                if (this.intersectionsLen > 0)
                {
                    hitPoint = GlobalFunctions.FindClosestPoint(this.position_, this.intersections, this.intersectionsLen);                    
                }

                segment2[0] = this.position_;
                segment2[1] = hitPoint;
            }


            // Lights the beam and spark lasers for the phase and sends the beam segment to the
            // beam laser. Lasers 0 and 1 are used in phase 1; 3 and 4 plus 6 and 7 in phase 3.
            if (this.phase_ == GameObjectPhase.p1)
            {
                this.laser_[0].Enabled = true;
                this.laser_[1].Enabled = true;
                this.laser_[0].Setup(segment1);
            }
            else if (this.phase_ == GameObjectPhase.p3)
            {
                this.laser_[3].Enabled = true;
                this.laser_[4].Enabled = true;
                this.laser_[6].Enabled = true;
                this.laser_[7].Enabled = true;
                this.laser_[3].Setup(segment1);
                this.laser_[6].Setup(segment2);
            }

            // Reuses segment1 as the impact spark: it starts at the beam's end and reaches 3 units
            // further in a random direction.
            this.segment1[0].X = this.segment1[1].X;
            this.segment1[0].Y = this.segment1[1].Y;
            this.segment1[1] += Vector2.Transform(new Vector2(3, 0), Matrix.CreateRotationZ((float)GlobalData.RND.NextDouble() * MathHelper.Pi * 2));
            if (this.phase_ == GameObjectPhase.p3)
            {
                this.segment2[0].X = this.segment2[1].X;
                this.segment2[0].Y = this.segment2[1].Y;
                this.segment2[1] += Vector2.Transform(new Vector2(3, 0), Matrix.CreateRotationZ((float)GlobalData.RND.NextDouble() * MathHelper.Pi * 2));
            }

            /*!
            *	Warnlaser sind fuer den SpielerTod nicht relevant
            */
            if (this.phase_ == GameObjectPhase.p1)
            {
                this.laser_[1].Setup(segment1);
                this.line1[1] = this.segment1[0];

                // Any player touching the shortened phase 1 beam dies unless it is indestructible.
                // hitPoint only receives scratch output here.
                foreach (Player_Object.Player player in GameData.LEVEL.LevelData.Players.GameObjects)
                {
                        // The hit test uses line1 cut short at the nearest border, so a player
                        // behind a border on that line is not killed.
                        if (GlobalFunctions.FindIntersectionLineAABB(player.Components.PhysicsComponent.BoundingBox, this.line1, ref hitPoint) && !player.Indestructable)
                        {                            
                            player.Kill();
                        }
                }
            }
            else if (this.phase_ == GameObjectPhase.p3)
            {
                this.laser_[4].Setup(segment1);
                this.line1[1] = this.segment1[0];
                foreach (Player_Object.Player player in GameData.LEVEL.LevelData.Players.GameObjects)
                {
                        // In phase 3 the first beam kills only red players and the mirrored beam
                        // kills only blue players.
                        if (GlobalFunctions.FindIntersectionLineAABB(player.Components.PhysicsComponent.BoundingBox, this.line1, ref hitPoint) && !player.Indestructable && player.ObjectColor == ObjectColor.red)
                        {                            
                            player.Kill();
                        }
                }
                this.laser_[7].Setup(segment2);
                this.line2[1] = this.segment2[0];
                foreach (Player_Object.Player player in GameData.LEVEL.LevelData.Players.GameObjects)
                {
                        if (GlobalFunctions.FindIntersectionLineAABB(player.Components.PhysicsComponent.BoundingBox, this.line2, ref hitPoint) && !player.Indestructable && player.ObjectColor == ObjectColor.blue)
                        {                            
                            player.Kill();
                        }
                }
            }

        }

        /// <summary>
        /// Turns off all nine lasers and resets laserCtr_. In phase 1 the cycle then restarts with
        /// the LASERDELAY_PHASE1 wait. Discharges are not touched.
        /// </summary>
        void DisableLaser()
        {
            this.laserCtr_ = 0;
            foreach (Laser l in laser_)
            {
                l.Enabled = false;
            }
        }

        /// <summary>
        /// Lights discharge i with a new segment from the ship to gate i. i must be valid for both
        /// Gates.GameObjects and discharge_, so from 0 to 3.
        /// </summary>
        void ShootDischarge(int i)
        {
            Vector2[] segment = new Vector2[2];
            segment[0] = this.position_;
            segment[1] = GameData.LEVEL.LevelData.Gates.GameObjects[i].Position;
            discharge_[i].Enabled = true;
            discharge_[i].Setup(segment);
        }

        /// <summary>
        /// Acts only for laser 2, and only while it is enabled. Each call re-aims it as a 3-unit
        /// spark from the ship in a new random direction, and Draw calls it every frame.
        /// </summary>
        private void SetupLaser(int i)
        {
            if (i == 2 && laser_[2].Enabled)
            {
                segment1[0] = this.position_;
                segment1[1] = this.position_ + Vector2.Transform(new Vector2(LASER_DISCHARGELENGTH, 0), Matrix.CreateRotationZ((float)GlobalData.RND.NextDouble() * MathHelper.Pi * 2));
                this.laser_[i].Setup(segment1);
            }
        }


        
        /*!
        *	Random Spawing für die Phase 3 des Bosses
            */
        private void SpawnRandom()
        {
            // Picks one enemy type at random and spawns it at the gate that Update chose in
            // gateId_.
            int id = GlobalData.RND.Next(6);
            Vector2 pos = GameData.LEVEL.LevelData.Gates.GameObjects[gateId_].Position;

            switch (id)
            {
                case 0: GlobalFunctions.Spawn_Eye(this.spawn_,pos);
                    break;
                case 1: GlobalFunctions.Spawn_Brain(spawn_, pos);
                    break;
                case 2: GlobalFunctions.Spawn_Elite(spawn_, pos);
                    break;                
                case 3: GlobalFunctions.Spawn_UFO(spawn_, pos);
                    break;
                case 4: GlobalFunctions.Spawn_Blade(spawn_, pos);
                    break;
            }            
        }

        public override void Delete()
        {
            base.Delete();
        }

        /// <summary>
        /// Releases the body, the wings, the four guns and both shields before the ship itself.
        /// </summary>
        public override void Release()
        {
            this.body_.Release();
            this.wings_.Release();
            foreach (GameObject gun in guns_)
            {
                gun.Release();
            }
            shield_.Release();
            gshield_.Release();
            base.Release();
        }

        /// <summary>
        /// Fires one ring of bullets, one every P3_FIREROTINT radians starting at the ship's
        /// rotation. Each bullet begins 50 units from the centre and gets BULLETSPEED and
        /// BULLETLIFE. A sound plays for each bullet obtained from the pool.
        /// </summary>
        private void Shoot()
        {
            Vector2 pos = new Vector2(50, 0);
            float rot;
                
            for (float i = 0; i < (MathHelper.Pi * 2); i += P3_FIREROTINT)
            {
                rot = i + this.rotation_;
                ProjectileB bullet = GameData.LEVEL.LevelData.EnemyProjectiles.AddObject();
                if (null != bullet)
                {
                    bullet.Initialize(this.position_ + Vector2.Transform(pos, Matrix.CreateRotationZ(rot)), rot, this.BULLETSPEED);
                    bullet.LIFE = this.BULLETLIFE;
                    SoundsResource.Play(SoundsList.ENEMYLASER, position_, 1);
                }
            }
        }


        /// <summary>
        /// Plays dying explosions, then runs base.Update and stops there if the ship is dead or
        /// dying. Otherwise it moves the parts with the ship and runs the logic of the current
        /// phase. A Prep behaviour left after that is turned into the first phase transition.
        /// </summary>
        public override void Update(GameTime time)
        {
            if (dying_)
            {
                // Counts milliseconds up to EXPLOSIONCD between explosions. For example, with 16
                // ms frames expCtr_ reaches 112 after seven updates, so the eighth update makes an
                // explosion and resets the counter.
                if (expCtr_ < EXPLOSIONCD)
                {
                    expCtr_ += time.ElapsedGameTime.Milliseconds;
                }
                else
                {
                    if (GlobalData.RND.NextDouble() < 0.2)
                    {
                        SoundsResource.Play(SoundsList.BOMB, position_, 1);
                    }

                    // Next(-50, 50) returns -50 to 49, scattering explosions around the bounding
                    // box's X and Y.
                    Vector2 position = new Vector2(components_.GraphicsComponent.BoundingBox.X + GlobalData.RND.Next(-50, 50), components_.GraphicsComponent.BoundingBox.Y + GlobalData.RND.Next(-50, 50));

                    GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.PixelDust].AddParticles(position, 0.5f);
                    GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.ExplosionSmoke].AddParticles(position, 0.5f);
                    
                    this.expCtr_ = 0;
                }
            }
            base.Update(time);
            if (!this.isAlive_ || dying_)
            {
                return;
            }

            // Each live gun is updated first and only then given the ship's position and rotation
            // plus the eye's rotation offset.
            foreach (GameObject c in guns_)
            {

                if (c.isAlive)
                {
                    c.Update(time);
                    c.Position = this.position_;                    
                    c.Rotation = rotation_+components_.GraphicsComponent.Rotation_Offset;
                }
            }

            if (body_.isAlive)
            {
                this.body_.SetPosition(this.position_);
                this.body_.Rotation = this.rotation_ + components_.GraphicsComponent.Rotation_Offset;
                this.body_.Update(time);
            }

            // The wing list is updated as a whole, and then each live wing is placed on the ship.
            this.wings_.Update(time);
            foreach (MothershipWing c in wings_.GameObjects)
            {
                if (c.isAlive)
                {
                    c.SetPosition(this.position_);
                    c.Rotation = this.rotation_+components_.GraphicsComponent.Rotation_Offset;
                }
            }

            if (this.shield_.isAlive)
            {
                this.shield_.Update(time);
            }
            switch (phase_)
            {
                case GameObjectPhase.p1:
                    // Phase 1 beam cycle. It waits LASERDELAY_PHASE1 and lights the ship spark,
                    // waits LASERPREPARE_PHASE1 and aims the beam up, then sweeps until
                    // LASERFIRETIME_PHASE1 has passed and DisableLaser starts the cycle again.
                    if (!this.laser_[2].Enabled)
                    {
                        if (this.laserCtr_ < this.LASERDELAY_PHASE1)
                        {
                            this.laserCtr_ += time.ElapsedGameTime.Milliseconds;
                        }
                        else
                        {
                            this.laserCtr_ = 0;
                            this.laser_[2].Enabled = true;
                            SetupLaser(2);
                        }
                    }
                    else if (!this.laser_[0].Enabled)
                    {
                        if (this.laserCtr_ < LASERPREPARE_PHASE1)
                        {
                            this.laserCtr_ += time.ElapsedGameTime.Milliseconds;
                        }
                        else
                        {
                            this.laserCtr_ = 0;
                            // The sweep starts at -π/2, pointing straight up. Draw casts the first
                            // beam because shootLaser_ is set here.
                            this.laserRotation_ = -1.5707964f;
                            this.shootLaser_ = true;
                        }
                    }
                    else if (this.laserCtr_ < LASERFIRETIME_PHASE1)
                    {
                        this.laserCtr_ += time.ElapsedGameTime.Milliseconds;
                        // Turns the beam a fixed amount on each call and asks Draw to recast it.
                        // The electric sound also plays on every update of the sweep.
                        this.laserRotation_ += LASERROTATIONSPEED_PHASE1;
                        this.shootLaser_ = true;
                        SoundsResource.Play(SoundsList.MOTHERSHIP_ELECTRIC_BEAM, position_, 1);
                    }
                    else
                    {
                        this.DisableLaser();
                    }
                    // Shield cycle: it stays stable for SHIELDGROWDELAY, then grows by
                    // SHIELDGROWSPEED each update for SHIELDGROWTIME. A "2" message puts it into
                    // diminishing.
                    if (this.shield_.isAlive)
                    {
                        switch (shieldState_)
                        {
                            case ShieldState.stable:
                                if (this.shieldCtr_ < this.SHIELDGROWDELAY)
                                    this.shieldCtr_ += time.ElapsedGameTime.Milliseconds;
                                else
                                {
                                    this.shieldCtr_ = 0;
                                    this.shieldState_ = ShieldState.growing;
                                }
                                break;
                            case ShieldState.growing:
                                if (this.shieldCtr_ < SHIELDGROWTIME)
                                {
                                    this.shieldCtr_ += time.ElapsedGameTime.Milliseconds;
                                    this.shield_.Components.GraphicsComponent.Size += SHIELDGROWSPEED;
                                }
                                else
                                {
                                    this.shieldCtr_ = 0;
                                    this.shieldState_ = ShieldState.stable;
                                }
                                break;
                            case ShieldState.diminishing:
                                if (this.shieldCtr_ < SHIELDDIMINISHTIME)
                                {
                                    this.shieldCtr_ += time.ElapsedGameTime.Milliseconds;
                                    // Shrinks the shield each update for SHIELDDIMINISHTIME but
                                    // never below 1.7. From size 1.75, five updates reach the
                                    // floor.
                                    this.shield_.Components.GraphicsComponent.Size = Math.Max(shield_.Components.GraphicsComponent.Size - SHIELDGROWSPEED, 1.7f);
                                }
                                else
                                {
                                    this.shieldCtr_ = 0;
                                    this.shieldState_ = ShieldState.stable;
                                    
                                }
                                break;
                        }

                    }
                   
                    // During the single Prep update, all four gate discharges light up. They keep
                    // that segment until a "2" message turns each one off.
                    if (this.behaviour_ == Behaviour.Prep)
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            ShootDischarge(i);
                        }
                    }
                    // The contact radius follows the shield's current scale. For example, a
                    // bounding width of 100 at size 1.7 gives 100 * 1.7 / 1.9 ≈ 89.47, cut to 89.
                    KillPlayerOnContact((int)(this.shield_.Components.GraphicsComponent.BoundingBox.Width * this.shield_.Components.GraphicsComponent.Size / 1.9f));
                    break;
                case GameObjectPhase.p2:
                    // Phase 2 uses a fixed contact radius of 180.
                    KillPlayerOnContact(180);
                    switch (behaviour_)
                    {
                        case Behaviour.Rotating:
                            // Spins for P2_ROTATIONTIME, waiting GUNPREPARATION before arming the
                            // guns. After that it follows path_[0], and path completion sends the
                            // ship back to origin_.
                            if (this.behaviourCtr_ < this.P2_ROTATIONTIME)
                            {
                                if (!this.gunsPrepared_ && this.gunPrepCtr_ < GUNPREPARATION)
                                {
                                    this.gunPrepCtr_ += time.ElapsedGameTime.Milliseconds;
                                }
                                else
                                {
                                    // Once prepared, this branch runs on every later update of the
                                    // spin. It keeps setting phase 2 on the ship's guns and on the
                                    // guns of each live wing.
                                    this.gunsPrepared_ = true;
                                    this.gunPrepCtr_ = 0;
                                    foreach (GameObject g in this.guns_)
                                    {
                                        g.BossPhase = GameObjectPhase.p2;
                                    }
                                    foreach (MothershipWing w in wings_.GameObjects)
                                    {
                                        if (w.isAlive)
                                        {
                                            foreach (GameObject g in w.Guns)
                                            {
                                                g.BossPhase = GameObjectPhase.p2;
                                            }
                                        }
                                    }
                                }                              
                                this.behaviourCtr_ += time.ElapsedGameTime.Milliseconds;
                                this.components_.PhysicsComponent.Rotation += this.P2_ROTATIONSPEED;
                            }
                            else
                            {
                                this.behaviourCtr_ = 0;
                                this.behaviour_ = Behaviour.Pathing;
                                // path_ must already hold this entry when the first phase 2 spin
                                // ends.
                                this.components_.AIComponent.AddPath(path_[0]);
                            }
                            break;
                        case Behaviour.MovingToOrigin:
                            this.components_.PhysicsComponent.MoveToPoint(this.origin_);
                            break;
                    }
                    break;

                case GameObjectPhase.p3:
                    // Phase 3 contact radius is the EXPLOSIONCD value.
                    KillPlayerOnContact(EXPLOSIONCD);
                    switch (behaviour_)
                    {
                        case Behaviour.Pathing:
                            // Same stages as in phase 1 but with the phase 3 timings and no time
                            // limit. The two-beam sweep goes on until the path completes and
                            // aC_OnPathComplete turns the lasers off.
                            if (!this.laser_[2].Enabled)
                            {
                                this.laser_[2].Enabled = true;
                                SoundsResource.Play(SoundsList.MOTHERSHIP_ELECTRIC_BEAM, position_, 1);
                                SetupLaser(2);
                            }
                            else if (!this.laser_[3].Enabled)
                            {
                                if (this.laserCtr_ < LASERPREPARE_PHASE3)
                                    this.laserCtr_ += time.ElapsedGameTime.Milliseconds;
                                else
                                {
                                    this.laserCtr_ = 0;
                                    this.laserRotation_ = -1.5707964f;
                                    this.shootLaser_ = true;
                                }
                            }
                            else
                            {
                                this.laserCtr_ += time.ElapsedGameTime.Milliseconds;
                                this.laserRotation_ += LASERROTATIONSPEED_PHASE3;
                                this.shootLaser_ = true;
                            }
                            break;
                        case Behaviour.MovingToOrigin:
                            this.components_.PhysicsComponent.MoveToPoint(this.origin_);
                            break;
                        // The phase 3 spin also runs the gun cycle. It cools down for COOLDOWN,
                        // then fires for FIRETIME, with one Shoot ring each time tmrFire_ passes
                        // SHOOTDELAY.
                        case Behaviour.Rotating:
                            if (this.behaviourCtr_ < this.P2_ROTATIONTIME)
                            {
                                this.behaviourCtr_ += time.ElapsedGameTime.Milliseconds;
                                this.components_.PhysicsComponent.Rotation += this.P2_ROTATIONSPEED;
                                switch (gunPhase_)
                                {
                                    case GunPhase.onCoolDown:
                                        if (this.tmrAction_ < this.COOLDOWN)
                                        {
                                            this.tmrAction_ += time.ElapsedGameTime.Milliseconds;
                                        }
                                        else
                                        {
                                            gunPhase_ = GunPhase.firing;
                                            this.tmrAction_ = 0;
                                        }
                                        break;

                                    case GunPhase.firing:
                                        if (this.tmrAction_ < this.FIRETIME)
                                        {
                                            this.tmrAction_ += time.ElapsedGameTime.Milliseconds;
                                        }
                                        else
                                        {
                                            gunPhase_ = GunPhase.onCoolDown;
                                            this.tmrAction_ = 0;
                                        }
                                        // The volley timer keeps its own count. With the defaults,
                                        // about ten rings come out during each 1000 ms firing
                                        // window.
                                        if (this.tmrFire_ < this.SHOOTDELAY)
                                        {
                                            this.tmrFire_ += time.ElapsedGameTime.Milliseconds;
                                        }
                                        else
                                        {
                                            this.tmrFire_ = 0;
                                            this.Shoot();
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                // After the spin, the ship follows path_[1]. path_ must hold at
                                // least two entries by then.
                                this.gunsPrepared_ = false;
                                this.gunPrepCtr_ = 0;
                                this.behaviourCtr_ = 0;
                                this.behaviour_ = Behaviour.Pathing;
                                this.components_.AIComponent.AddPath(path_[1]);
                            }
                            break;
                    }

                    // The spawning cycle runs in every phase 3 behaviour, independent of the
                    // movement switch above.
                    switch (spawningPhase_)
                    {
                        case SpawningPhase.Delay:
                            if (this.spawnCtr_ < this.P3_SPAWNINTERVAL)
                            {                                
                                this.spawnCtr_ += time.ElapsedGameTime.Milliseconds;
                            }
                            else
                            {
                                this.spawnCtr_ = 0;
                                this.spawningPhase_ = SpawningPhase.Spawning;
                                // Next(4) returns 0 to 3, so Gates.GameObjects must hold at least
                                // four gates.
                                this.gateId_ = GlobalData.RND.Next(4);                                
                            }
                            break;
                        case SpawningPhase.Spawning:
                            if (this.spawnCtr_ < SPAWNDELAY)
                            {
                                this.spawnCtr_ += time.ElapsedGameTime.Milliseconds;
                                // The chosen gate's discharge is re-aimed at the ship's current
                                // position on every update while charging.
                                ShootDischarge(gateId_);
                            }
                            else
                            {
                                this.spawnCtr_ = 0;
                                this.spawningPhase_ = SpawningPhase.Delay;
                                SpawnRandom();
                                // After the spawn, that gate's discharge is turned off until the
                                // gate is picked again.
                                discharge_[gateId_].Enabled = false;
                            }
                            break;
                    }
                    break;
            }
            // Only the first Update after Ini finds Prep here. TransitionPhase then moves it to
            // Pathing in transitionPhase_.
            if (this.behaviour_ == Behaviour.Prep)
            {
                this.TransitionPhase(transitionPhase_);
            }
        }

        /// <summary>
        /// Re-aims the ship spark every frame and, when Update has asked for it, casts the beam.
        /// Beam geometry and beam kills therefore happen at draw time. Then it draws the body, the
        /// wings, the eye, the guns and the shield, with later items on top.
        /// </summary>
        public override void Draw(SpriteBatch batch)
        {
            SetupLaser(2);
            if (shootLaser_)
            {
                ShootLaser();
            }
            if (this.body_.isAlive)
            {
                this.body_.Draw(batch);
            }


            foreach (MothershipWing c in this.wings_.GameObjects)
            {
                if (c.isAlive)
                {                    
                    c.Draw(batch);
                }
            }
            base.Draw(batch);
            foreach (GameObject c in guns_)
            {                
                if (c.isAlive)
                {                   
                    c.Draw(batch);                    
                }
            }
            
            if (this.shield_.isAlive)
            {
                // The shield is moved onto the ship only here, just before it is drawn.
                this.shield_.Position = this.position_;
                this.shield_.Draw(batch);
            }
        }

        /// <summary>
        /// Returns the first live gun that the projectile hits, checking the ship's guns, then wing
        /// guns, then body guns. Returns null when none is hit. Colour is passed through to each
        /// gun's box test.
        /// </summary>
        public GameObject IntersectObjects(ProjectileA proj)
        {
            foreach (GameObject gun in guns_)
            {
                if (gun.isAlive && gun.IntersectsBB(proj, proj.ObjectColor))
                {
                    return gun;
                }
            }
            foreach (MothershipWing w in this.wings_.GameObjects)
            {
                if (w.isAlive)
                {
                    foreach (GameObject g in w.Guns)
                    {
                        if (g.isAlive && g.IntersectsBB(proj, proj.ObjectColor))
                        {
                            return g;
                        }
                    }
                }
            }
            if (this.body_.isAlive)
            {
                foreach (GameObject g in this.body_.Guns)
                {
                    if (g.isAlive && g.IntersectsBB(proj, proj.ObjectColor))
                    {
                        return g;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Returns true when the body or any wing reports a hit for g and the given colour. The
        /// body is checked first.
        /// </summary>
        public bool IntersectObjects(GameObject g, ObjectColor projColor)
        {
            if (this.body_.IntersectObjects(g, projColor))
            {
                return true;
            }
            foreach (MothershipWing w in this.wings_.GameObjects)
            {
                if (w.IntersectObjects(g, projColor))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Matches the exact runtime type of each gun, so only those three classes receive the
        /// value.
        /// </summary>
        public int GUN_BULLETSPEED 
        {
            set
            {                
                foreach (GameObject gun in this.guns_)
                {
                    if (gun.GetType() == typeof(MothershipGun1))
                    {
                        ((MothershipGun1)gun).BULLETSPEED = value;
                    }
                    else if (gun.GetType() == typeof(MothershipGun2))
                    {
                        ((MothershipGun2)gun).BULLETSPEED = value;
                    }
                    else if (gun.GetType() == typeof(MothershipGun3))
                    {
                        ((MothershipGun3)gun).BULLETSPEED = value;
                    }
                }
            }
        }

        public int GUN_BULLETLIFE 
        {
            set
            {                
                foreach (GameObject gun in this.guns_)
                {
                    if (gun.GetType() == typeof(MothershipGun1))
                    {
                        ((MothershipGun1)gun).BULLETLIFE = value;
                    }
                    else if (gun.GetType() == typeof(MothershipGun2))
                    {
                        ((MothershipGun2)gun).BULLETLIFE = value;
                    }
                    else if (gun.GetType() == typeof(MothershipGun3))
                    {
                        ((MothershipGun3)gun).BULLETLIFE = value;
                    }
                }
            }
        }

        /// <summary>
        /// Sets HPMax on the ship's guns, on both wings' guns and on the body's guns. It reads wing
        /// entries 0 and 1 directly, so it must be set after Initialize has added both wings.
        /// </summary>
        public int GUN_HITPOINTS
        {
            set
            {
                foreach (GameObject gun in this.guns_)
                {
                    gun.HPMax = value;                    
                }
                MothershipWing wing = wings_.GameObjects[0];
                foreach (GameObject gun in wing.Guns)
                {
                    gun.HPMax = value;
                }
                wing = wings_.GameObjects[1];
                foreach (GameObject gun in wing.Guns)
                {
                    gun.HPMax = value;
                }
                foreach (GameObject gun in this.body_.Guns)
                {
                    gun.HPMax = value;
                }
                
            }
        }
        public MothershipBody Body
        {
            get
            {
                return body_;
            }
        }

        /// <summary>
        /// Returns the live list itself, so callers fill it by adding paths to it.
        /// </summary>
        public List<PathTracing> Path
        {
            get
            {
                return path_;
            }
        }

        public Shield Shield
        {
            get
            {
                return shield_;
            }
        }

        public GlowyShield GShield
        {
            get
            {
                return gshield_;
            }
        }
        public GameObjectList<MothershipWing> Wings
        {
            get
            {
                return wings_;
            }
        }
        /// <summary>
        /// Returns the ship's own four-gun array itself, not a copy.
        /// </summary>
        public GameObject[] Guns
        {
            get
            {
                return guns_;
            }
        }
    }
}
