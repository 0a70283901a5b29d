/*
 * Holds the running state of one level: its clock and score counters, a pooled list for each kind
 * of game object, particle systems, lasers and the level goal. The constructor creates only the
 * effect, bomb, credit and player-shot pools, which Update and Draw use without null checks; every
 * other pool stays null until assigned outside this class, so each step that touches one checks
 * for null first. Reset puts counters and particle settings back to their starting values. Update
 * advances the clock, goal, players, enemies, effects and particles each frame, refreshes AI and
 * then picks the multiplayer camera. Draw renders a scene target and an additive lighting target
 * for one camera and composites them to the screen, and ReleaseResources releases and nulls each
 * pool before emptying the shared resource caches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GLEED2D;
using ThirtySevenDaysToDie.Camera;
using ThirtySevenDaysToDie.Objects;
using ThirtySevenDaysToDie.Objects.Player_Object;
using ThirtySevenDaysToDie.Objects.Bullets;
using ThirtySevenDaysToDie.Objects.Enemies;
using ThirtySevenDaysToDie.Objects.Effect_Objects;
using ThirtySevenDaysToDie.Objects.Gates;
using ThirtySevenDaysToDie.UI;
using ThirtySevenDaysToDie.GamePlay;
using ThirtySevenDaysToDie.Objects.Collectables;
using ThirtySevenDaysToDie.Objects.Bosses.TankBoss;
using ThirtySevenDaysToDie.Objects.Bosses.SpiderBoss;
using ThirtySevenDaysToDie.Objects.Bosses.Mothership;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Objects.Particles;

namespace ThirtySevenDaysToDie.Levels
{
    /// <summary>
    /// Shared container for a level's objects and statistics; the query helpers at the end test
    /// space against walls and live enemies, search pools by name and count enemies.
    /// </summary>
    public class LevelData
    {
        #region FIELDS

        // LEVEL AND TIME
        public Level LEVEL;
        /// <summary>
        /// Accumulated in Update from the millisecond part of each frame's elapsed time, and set
        /// back to zero by Reset.
        /// </summary>
        public int LevelTime; // in ms
        /// <summary>
        /// Two opposite corners of the playable area, [0] the minimum and [1] the maximum; Reset
        /// sets them to (-2000,-2000) and (2000,2000), and the multiplayer camera takes
        /// |Bounds[0].Y| + Bounds[1].Y as the level height.
        /// </summary>
        public Vector2[] Bounds = new Vector2[2];
        public Vector2[] PureBounds = new Vector2[2];

        // SCORING
        public int SCORE;
        /// <summary>
        /// Running totals for the current level; nothing in this class increments them, and Reset
        /// zeroes every one of them.
        /// </summary>
        public int KILLS;
        public int DEATHS;
        public int RESCUES;
        public int RESCUEFAILS;
        public int BOMBPLANTS;
        public int BOMBEXPLODES;

        // NEW
        public int COLORCHANGES;
        /// <summary>
        /// Per-enemy-kind kill tallies, all set back to zero by Reset together with KILLNAMES.
        /// </summary>
        public int KILLS_EYES;
        public int KILLS_EEYES;
        public int KILLS_BRAINS;
        public int KILLS_BLADES;
        public int KILLS_BALLS;
        public int KILLS_UFOS;
        public int KILLS_PINCHERS;
        public int KILLS_ELITES;
        public int KILLS_SNAKES;
        public int KILLS_TBS;
        public int KILLS_REPAS;
        public int KILLS_REPOS;
        public int KILLS_ZOOMERS;

        // NEW
        public bool AMBIENTSMOKE;

        // OBJECTS
        public GameObjectList<Player> Players;
        /// <summary>
        /// Pools from here on that the constructor does not create stay null until a level assigns
        /// them, which is why Update, Draw, UpdateAI and the queries check each of them for null.
        /// </summary>
        public GameObjectList<TankChick> TankChicks;
        public GameObjectList<Ball> Balls;
        public GameObjectList<Eye> Eyes;
        public GameObjectList<EliteEye> EliteEyes;
        public GameObjectList<Carrier> Carriers;
        public GameObjectList<Swarmer> Spawns;
        public GameObjectList<Zoomer> Zoomers;
        public GameObjectList<Blade> Blades;
        public GameObjectList<Border> Borders;
        public GameObjectList<ProjectileA> PlayerProjectiles;
        public GameObjectList<ProjectileB> EnemyProjectiles;
        public GameObjectList<BloodPop> BloodPops;
        public GameObjectList<ExplosionA> ExplosionsA;
        public GameObjectList<ExplosionB> ExplosionsB;
        public GameObjectList<ExplosionC> ExplosionsC;
        public GameObjectList<ExplosionRing> ExplosionRings;
        public GameObjectList<FloatingText> FloatingScores;
        public GameObjectList<Gate> Gates;
        public GameObjectList<UFO> UFOs;
        public GameObjectList<Blob> Blobs;
        public GameObjectList<BlobShot> BlobShots;

        // NEW
        public GameObjectList<Bomb> Bombs;
        public GameObjectList<MegaBomb> MegaBombs;

        // NEW
        public GameObjectList<TankBoss> TankBosses;

        // NEW
        public GameObjectList<SpiderBoss> SpiderBoss;

        // NEW
        public GameObjectList<Mothership> Mothership;

        // NEW
        public GameObjectList<Web> Webs;
        public GameObjectList<Torpedo> Torpedos;

        // NEW
        public GameObjectList<Pincher> Pinchers;

        // NEW
        public GameObjectList<Elite> Elites;

        // NEW
        public GameObjectList<Credit> Credits;
        /// <summary>
        /// Asteroids and DeadMen are drawn in their own batches with matrices from
        /// Asteroid.GetMatrix and DeadMan.GetMatrix instead of the camera matrix, before the main
        /// scene batch begins.
        /// </summary>
        public GameObjectList<Asteroid> Asteroids;
        public GameObjectList<DeadMan> DeadMen;

        // MULTIPLAYER
        // Dummy to use in camera2d
        public CameraDummy CameraDummy;

        // DRAW
        // so no "draw" copies are created
        private List<GameObject> damaged_ = new List<GameObject>();
        /// <summary>
        /// Filled through AddToDamaged and AddToDamagedCustom and drawn in Draw's additive lighting
        /// pass; both lists are cleared at the start of Draw only for cameras 0 and 2, so camera 1
        /// in split screen keeps what was gathered for camera 0.
        /// </summary>
        private List<GameObject> damagedCustom_ = new List<GameObject>();

        //PARTICLES
        public readonly ParticleSystem[] ParticleSystems = 
        {
            new BloodParticleSystem(50),
            new ExplosionSmokeParticleSystem(3),
            new ExplosionParticleSystem(3),
            new AmbientSmokePlumeParticleSystem(10),
            new ClusterExplosionParticleSystem(5),
            new SmokePlumeParticleSystem(50),
            new PlayerTraceParticleSystem(50),
            new SmokePlumeParticleSystem(10),
            new SmallExplosionParticleSystem(30),
            new PixelParticleSystem(10),
            new PixelParticleSystem(5),
            new PixelParticleSystem(10)
        };

        // LASERS
        public readonly List<Laser> Lasers = new List<Laser>();

        /// <summary>
        /// Cleared by Reset; no code in this class adds to it.
        /// </summary>
        public readonly List<string> KILLNAMES = new List<string>();

        /// <summary>
        /// Updated first in every Update call, before the players and enemies move.
        /// </summary>
        public readonly LevelGoal LevelGoal = new LevelGoal();

        public int MAXAIUPDATES = 3;
        /// <summary>
        /// Update calls UpdateAI only when this is zero and sets it back to zero afterwards;
        /// UpdateAI zeroes it as well.
        /// </summary>
        public int aiUpdateCtr_ = 0;

        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// Builds the pools that must exist for the whole life of the level, because Update and
        /// Draw call them without null checks, and initializes each one right after creating it.
        /// After ReleaseResources has nulled them, Update and Draw must not be called again on this
        /// instance.
        /// </summary>
        public LevelData()
        {
            this.BloodPops = new GameObjectList<BloodPop>(100);
            this.BloodPops.Initialize();
            this.ExplosionsA = new GameObjectList<ExplosionA>(10);
            this.ExplosionsA.Initialize();
            this.ExplosionsB = new GameObjectList<ExplosionB>(10);
            this.ExplosionsB.Initialize();
            this.ExplosionsC = new GameObjectList<ExplosionC>(2);
            this.ExplosionsC.Initialize();
            this.ExplosionRings = new GameObjectList<ExplosionRing>(20);
            this.ExplosionRings.Initialize();
            this.FloatingScores = new GameObjectList<FloatingText>(100);
            this.FloatingScores.Initialize();
            this.Credits = new GameObjectList<Credit>(10);
            this.Credits.Initialize();
            this.Bombs = new GameObjectList<Bomb>(2);
            this.Bombs.Initialize();
            this.PlayerProjectiles = new GameObjectList<ProjectileA>(100);
            this.PlayerProjectiles.Initialize();
            this.CameraDummy = new CameraDummy();
            this.aiUpdateCtr_ = 0;
        }

        /// <summary>
        /// Each pool that is not null is released and then set to null, so a repeated call skips
        /// the pools already cleared. Players is released here too, so a new Players list must be
        /// assigned before Update, Draw or FindByName runs again.
        /// </summary>
        public void ReleaseResources()
        {
            if (this.Players != null)
            {
                this.Players.Release();
                this.Players = null;
            }

            if (this.TankChicks != null)
            {
                this.TankChicks.Release();
                this.TankChicks = null;
            }

            if (this.Balls != null)
            {
                this.Balls.Release();
                this.Balls = null;
            }

            if (this.Eyes != null)
            {
                this.Eyes.Release();
                this.Eyes = null;
            }

            if (this.EliteEyes != null)
            {
                this.EliteEyes.Release();
                this.EliteEyes = null;
            }

            if (this.Carriers != null)
            {
                this.Carriers.Release();
                this.Carriers = null;
            }

            if (this.Spawns != null)
            {
                this.Spawns.Release();
                this.Spawns = null;
            }

            if (this.Zoomers != null)
            {
                this.Zoomers.Release();
                this.Zoomers = null;
            }

            if (this.Blades != null)
            {
                this.Blades.Release();
                this.Blades = null;
            }

            if (this.Borders != null)
            {
                this.Borders.Release();
                this.Borders = null;
            }

            if (this.EnemyProjectiles != null)
            {
                this.EnemyProjectiles.Release();
                this.EnemyProjectiles = null;
            }

            if (this.BloodPops != null)
            {
                this.BloodPops.Release();
                this.BloodPops = null;
            }

            if (this.ExplosionRings != null)
            {
                this.ExplosionRings.Release();
                this.ExplosionRings = null;
            }

            if (this.ExplosionsA != null)
            {
                this.ExplosionsA.Release();
                this.ExplosionsA = null;
            }

            if (this.ExplosionsB != null)
            {
                this.ExplosionsB.Release();
                this.ExplosionsB = null;
            }

            if (this.ExplosionsC != null)
            {
                this.ExplosionsC.Release();
                this.ExplosionsC = null;
            }

            if (this.Credits != null)
            {
                this.Credits.Release();
                this.Credits = null;
            }

            if (this.Gates != null)
            {
                this.Gates.Release();
                this.Gates = null;
            }

            if (this.UFOs != null)
            {
                this.UFOs.Release();
                this.UFOs = null;
            }

            if (this.Blobs != null)
            {
                this.Blobs.Release();
                this.Blobs = null;
            }

            if (this.Bombs != null)
            {
                this.Bombs.Release();
                this.Bombs = null;
            }

            if (this.MegaBombs != null)
            {
                this.MegaBombs.Release();
                this.MegaBombs = null;
            }

            if (this.TankBosses != null)
            {
                this.TankBosses.Release();
                this.TankBosses = null;
            }

            if (this.SpiderBoss != null)
            {
                this.SpiderBoss.Release();
                this.SpiderBoss = null;
            }

            if (this.Mothership != null)
            {
                this.Mothership.Release();
                this.Mothership = null;
            }

            if (this.Webs != null)
            {
                this.Webs.Release();
                this.Webs = null;
            }

            if (this.Torpedos != null)
            {
                this.Torpedos.Release();
                this.Torpedos = null;
            }

            if (this.Pinchers != null)
            {
                this.Pinchers.Release();
                this.Pinchers = null;
            }

            if (this.Elites != null)
            {
                this.Elites.Release();
                this.Elites = null;
            }

            if (this.Asteroids != null)
            {
                this.Asteroids.Release();
                this.Asteroids = null;
            }

            if (this.DeadMen != null)
            {
                this.DeadMen.Release();
                this.DeadMen = null;
            }

            if (this.PlayerProjectiles != null)
            {
                this.PlayerProjectiles.Release();
                this.PlayerProjectiles = null;
            }

            // Only after every pool is released are the shared enemy, boss, bullet and effect
            // resource singletons emptied.
            EnemiesResource.getInstance.ReleaseAll();
            BossesResource.getInstance.ReleaseAll();
            BulletsResource.getInstance.ReleaseAll();
            GEffectsResource.getInstance.ReleaseAll();
        }

        /// <summary>
        /// Restores per-level defaults: tunes four particle systems, sets the level bounds and
        /// zeroes every counter, including the global GameData.HighScoreAchieved. Object pools and
        /// Players are left untouched.
        /// </summary>
        public void Reset()
        {
            // System 7, a SmokePlumeParticleSystem that Draw uses as the player trace, gets a
            // fixed 500 ms lifetime, 1 to 3 particles per burst, speeds of 0.1 to 0.15 and the
            // one-pixel texture from ParticlesResource.
            ParticleSystems[7].minLifetime = 500;
            ParticleSystems[7].maxLifetime = 500;
            ParticleSystems[7].minNumParticles = 1;
            ParticleSystems[7].maxNumParticles = 3;
            ParticleSystems[7].minInitialSpeed = .1f;
            ParticleSystems[7].maxInitialSpeed = .15f;
            ParticleSystems[7].texture_ = ParticlesResource.getInstance.LoadPixel();

            // System 3, the ambient smoke plume drawn first in the scene pass, lives between 5000
            // and 7000 ms per particle.
            ParticleSystems[3].maxLifetime = 7000;
            ParticleSystems[3].minLifetime = 5000;

            // Systems 10 and 11 are PixelParticleSystem instances that Draw treats as small
            // explosions: 10 gives 30 to 40 particles lasting 500 to 1000 ms, and 11 gives 30 to
            // 60 faster-spread particles lasting 1000 to 1500 ms.
            ParticleSystems[10].minLifetime = 500;
            ParticleSystems[10].maxLifetime = 1000;
            ParticleSystems[10].minInitialSpeed = .15f;
            ParticleSystems[10].maxInitialSpeed = .2f;
            ParticleSystems[10].minNumParticles = 30;
            ParticleSystems[10].maxNumParticles = 40;

            ParticleSystems[11].minLifetime = 1000;
            ParticleSystems[11].maxLifetime = 1500;
            ParticleSystems[11].minInitialSpeed = .1f;
            ParticleSystems[11].maxInitialSpeed = .35f;
            ParticleSystems[11].minNumParticles = 30;
            ParticleSystems[11].maxNumParticles = 60;

            // Default play area is a 4000 by 4000 square centred on the origin; with a
            // 720-pixel-high screen the multiplayer camera's minimum zoom becomes 720 / 4000 =
            // 0.18.
            Bounds[0] = new Vector2(-2000, -2000);
            Bounds[1] = new Vector2(2000, 2000);

            LevelTime = 0;
            SCORE = 0;
            GameData.HighScoreAchieved = 0;
            KILLS = 0;
            DEATHS = 0;
            RESCUES = 0;
            RESCUEFAILS = 0;
            BOMBPLANTS = 0;
            BOMBEXPLODES = 0;

            COLORCHANGES = 0;
            KILLS_EYES = 0;
            KILLS_BRAINS = 0;
            KILLS_BLADES = 0;
            KILLS_BALLS = 0;
            KILLS_UFOS = 0;
            KILLS_PINCHERS = 0;
            KILLS_ELITES = 0;
            KILLS_EEYES = 0;
            KILLS_SNAKES = 0;
            KILLS_TBS = 0;
            KILLS_REPAS = 0;
            KILLS_REPOS = 0;
            KILLS_ZOOMERS = 0;
            this.KILLNAMES.Clear();

            aiUpdateCtr_ = 0;
        }

        #endregion

        #region USER METHODS

        /// <summary>
        /// For each of the Asteroids and DeadMen pools that exists, updates it and then draws one
        /// random number in [0, 1); a value below that type's SPAWN_CHANCE adds one object. With a
        /// chance of 0.01 and 60 calls per second, that is about 0.6 spawns per second. When
        /// AddObject returns null, nothing is initialized and no object appears that call.
        /// </summary>
        void UpdateFlyingObjects(GameTime time)
        {
            if (this.Asteroids != null)
            {
                this.Asteroids.Update(time);
                //Spawn Asteroids at constant rate;
                float smash = GlobalFunctions.RandomBetween(0f, 1f);
                if (smash < Asteroid.Settings.SPAWN_CHANCE)
                {
                    Asteroid temp = this.Asteroids.AddObject();
                    if (temp != null)
                    { 
                        temp.Initialize();
                    }
                }
            }
            if (this.DeadMen != null)
            {
                this.DeadMen.Update(time);
                //Spawn dead men at constant rate;
                float GUY = GlobalFunctions.RandomBetween(0f, 1f);
                if (GUY < DeadMan.Settings.SPAWN_CHANCE)
                {
                    DeadMan temp = this.DeadMen.AddObject();
                    if (temp != null)
                    {
                        temp.Initialize();
                    }
                }
            }
        }

        /// <summary>
        /// Per-frame order: clock, goal, players, camera dummy, enemies and enemy shots, effect
        /// pools, bosses and their weapons, player shots, lasers, particles, AI refresh and finally
        /// the camera choice, so the camera sees this frame's final positions.
        /// </summary>
        public void Update(GameTime time)
        {
            // Milliseconds is the whole-millisecond part of the TimeSpan, so a 16.7 ms frame adds
            // 16.
            this.LevelTime += time.ElapsedGameTime.Milliseconds;

            this.LevelGoal.Update(time);

            // Players is used without a null check, so a level must assign it before the first
            // Update.
            this.Players.Update(time);

            // Reads the camera mode that iCamera set at the end of the previous frame, so the
            // dummy moves only while both players share one screen.
            if (GlobalData.GameType == GameType.Multiplayer
                && Camera2D.CameraMode == CameraMode.SingleScreen)
                this.CameraDummy.Update(time);

            if (this.TankChicks != null)
                this.TankChicks.Update(time);

            if (this.Balls != null)
                this.Balls.Update(time);

            if (this.Eyes != null)
                this.Eyes.Update(time);

            if (this.EliteEyes != null)
                this.EliteEyes.Update(time);

            if (this.Carriers != null)
                this.Carriers.Update(time);

            if (this.Spawns != null)
                this.Spawns.Update(time);

            if (this.Zoomers != null)
                this.Zoomers.Update(time);

            if (this.Blades != null)
                this.Blades.Update(time);

            if (this.Gates != null)
                this.Gates.Update(time);

            if (this.UFOs != null)
                this.UFOs.Update(time);

            if (this.Blobs != null)
                this.Blobs.Update(time);

            if (this.EnemyProjectiles != null)
                this.EnemyProjectiles.Update(time);

            if (this.BlobShots != null)
                this.BlobShots.Update(time);

            // GAMEOBJECTLISTS
            this.ExplosionsA.Update(time);
            this.ExplosionsB.Update(time);
            this.ExplosionsC.Update(time);
            this.ExplosionRings.Update(time);
            this.FloatingScores.Update(time);
            this.BloodPops.Update(time);
            this.Bombs.Update(time);
            this.Credits.Update(time);

            // BOSSES
            if (this.TankBosses != null)
                this.TankBosses.Update(time);

            if (this.SpiderBoss != null)
                this.SpiderBoss.Update(time);

            if (this.Mothership != null)
                this.Mothership.Update(time);

            if (this.MegaBombs != null)
                this.MegaBombs.Update(time);

            if (this.Webs != null)
                this.Webs.Update(time);

            if (this.Torpedos != null)
                this.Torpedos.Update(time);

            if (this.Pinchers != null)
                this.Pinchers.Update(time);

            if (this.Elites != null)
                this.Elites.Update(time);

            // Player
            this.PlayerProjectiles.Update(time);

            // PARTICLE SYSTEMS
            foreach (Laser l in this.Lasers)
                if (l.Enabled) l.Update(time);

            // Every particle system is updated every frame, whether or not it has live particles,
            // and all twelve are drawn in Draw.
            foreach (ParticleSystem ps in this.ParticleSystems)
                ps.Update(time);

            // Runs after all movement, so AI refresh sees positions from this frame.
            if (this.aiUpdateCtr_ == 0)
                this.UpdateAI();

            this.aiUpdateCtr_ = 0;

            // Picks the camera mode and zoom last, after players and the dummy have moved.
            iCamera();
        }

        /// <summary>
        /// Calls Refresh on each enemy and boss pool that exists; pinchers are handled instead by
        /// clearing AIupdated on the head of every live pincher whose head is also alive. Balls,
        /// gates and projectiles are not refreshed here.
        /// </summary>
        public void UpdateAI()
        {
            this.aiUpdateCtr_ = 0;

            if (this.TankChicks != null)
                this.TankChicks.Refresh();

            if (this.Eyes != null)
                this.Eyes.Refresh();

            if (this.EliteEyes != null)
                this.EliteEyes.Refresh();

            if (this.Carriers != null)
                this.Carriers.Refresh();

            if (this.Spawns != null)
                this.Spawns.Refresh();

            if (this.Zoomers != null)
                this.Zoomers.Refresh();

            if (this.Blades != null)
                this.Blades.Refresh();

            if (this.UFOs != null)
                this.UFOs.Refresh();

            if (this.Blobs != null)
                this.Blobs.Refresh();

            if (this.TankBosses != null)
                this.TankBosses.Refresh();

            if (this.SpiderBoss != null)
                this.SpiderBoss.Refresh();

            if (this.Mothership != null)
                this.Mothership.Refresh();

            if (this.Pinchers != null)
                foreach (Pincher pi in this.Pinchers.GameObjects)
                    if (pi.isAlive && pi.Head.isAlive)
                        pi.Head.AIupdated = false;

            if (this.Elites != null)
                this.Elites.Refresh();
        }

        /// <summary>
        /// In single player this only forces single-screen mode. In multiplayer it needs Players to
        /// hold at least two entries: with both players alive or both dead, camera 2 follows the
        /// dummy with a zoom fitted to their distance, and with only one alive it follows the
        /// survivor at zoom 1.
        /// </summary>
        private void iCamera()
        {
            Camera2D.CameraMode = CameraMode.SingleScreen;
            if (GlobalData.GameType != GameType.Multiplayer)
                return;

            // Both alive or both dead take this branch, so the shared dummy framing also applies
            // when both players are down.
            if(Players.GameObjects[0].isAlive == Players.GameObjects[1].isAlive)
            {
                Vector2 Dif = Players.GameObjects[0].Position - Players.GameObjects[1].Position;
                Dif.X = Math.Abs(Dif.X);
                Dif.Y = Math.Abs(Dif.Y);

                Camera2D.CameraMode = Camera2D.AlwaysSplitScreen ? CameraMode.SplitScreen : CameraMode.SingleScreen;

                // Ratio of the usable screen (screen minus a safe-area margin on each side) to the
                // players' gap on each axis, taking the tighter one. Example: 1280x720 screen,
                // safe area (64,36), gap (1152,324): (1152/1152, 648/324) gives 1.0, and log10(1.0
                // + 1.5) is about 0.40. A zero gap on one axis makes that ratio infinite, so the
                // other axis decides.
                float zoom = Math.Min((GlobalData.ScreenSize.X - 2 * UIData.SAFEAREA.X) / Dif.X, (GlobalData.ScreenSize.Y - 2 * UIData.SAFEAREA.Y) / Dif.Y);
                zoom = (float)Math.Log10(zoom + 1.5);

                // Lowest zoom at which the whole level height fits on screen, using the bounds of
                // the level held in GameData.
                float minz = GlobalData.ScreenSize.Y / (Math.Abs(GameData.LEVEL.LevelData.Bounds[0].Y) + GameData.LEVEL.LevelData.Bounds[1].Y);

                // Keeps zoom between that minimum and 0.75; in the example above 0.40 is kept,
                // while two players on the same spot give an infinite value that is capped at
                // 0.75.
                GlobalData.Camera[2].Zoom = MathHelper.Clamp(zoom, minz, 0.75f);

                GlobalData.Camera[2].TrackingBody = this.CameraDummy;
                return;
            }

            if (Players.GameObjects[0].isAlive != Players.GameObjects[1].isAlive)
            {
                Camera2D.CameraMode = CameraMode.SingleScreen;

                // The survivor becomes the tracking target and zoom returns to 1.
                GlobalData.Camera[2].TrackingBody = (Players.GameObjects[0].isAlive ? Players.GameObjects[0] as GameObject : Players.GameObjects[1] as GameObject);
                GlobalData.Camera[2].Zoom = 1f;
            }
        }

        /// <summary>
        /// Queues an object for the lighting pass of the current Draw; adding the same object twice
        /// makes it draw twice.
        /// </summary>
        public void AddToDamaged(GameObject g)
        {
            damaged_.Add(g);
        }

        /// <summary>
        /// List.Remove takes out only the first matching entry and does nothing when the object is
        /// absent.
        /// </summary>
        public void RemoveFromDamaged(GameObject g)
        {
            damaged_.Remove(g);
        }

        public void AddToDamagedCustom(GameObject g)
        {
            damagedCustom_.Add(g);
        }

        /// <summary>
        /// Renders the view of one camera: 2 is the shared full-screen camera, 0 and 1 are the
        /// split-screen halves. The scene goes to FINAL_RT with alpha blending, and lights, shots,
        /// shields and explosions go to LIGHTING_RT with additive blending. Both targets are then
        /// drawn to the back buffer, the scene opaque and the lighting added on top.
        /// </summary>
        public void Draw(SpriteBatch batch, int cameraID)
        {
            GraphicsDevice gd = GlobalData.GraphicsDevice;

            // Entries added between this clear and the lighting pass are the ones drawn there;
            // camera 1 skips the clear.
            if (cameraID == 2 || cameraID == 0)
            {
                damaged_.Clear();   // clear previous buffer
                damagedCustom_.Clear();
            }

            // DRAW BACKGROUND && OUTSIDE ENVIRONMENT
            gd.SetRenderTarget(GraphicsData.FINAL_RT);
            // The scene target starts black for every camera, and the level background is painted
            // on it first.
            gd.Clear(Color.Black);
            LEVEL.draw(batch, cameraID);

            // Asteroids are drawn in their own batch because their transform comes from
            // Asteroid.GetMatrix rather than the camera matrix.
            if (this.Asteroids != null)
            {
                // Draw asteroids
                batch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, null, Asteroid.GetMatrix(cameraID));
                this.Asteroids.Draw(batch);
                batch.End();
            }

            if (this.DeadMen != null)
            {
                batch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, null, DeadMan.GetMatrix(cameraID));
                this.DeadMen.Draw(batch);
                batch.End();
            }

            // Immediate sort mode draws sprites in call order, so the sequence below is the
            // layering: later calls appear on top of earlier ones.
            batch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, null, GlobalData.Camera[cameraID].CameraMatrix);

            if (this.Gates != null)
                this.Gates.Draw(batch);

            // Ambientsmoke before anything else
            ParticleSystems[3].Draw(batch);

            // Blood ParticleSystem
            ParticleSystems[0].Draw(batch);

            // Explosion ParticleSystem
            ParticleSystems[1].Draw(batch);

            // Smoke for player trace
            ParticleSystems[5].Draw(batch);

            // web were enabling in traps in Spider boss
            if (this.Webs != null)
                this.Webs.Draw(batch);

            // boss before everything /hence player will be above it
            if (this.TankBosses != null)
                this.TankBosses.Draw(batch);

            if (this.SpiderBoss != null)
                this.SpiderBoss.Draw(batch);

            if (this.Mothership != null)
                this.Mothership.Draw(batch);

            // TankChicks
            if (this.TankChicks != null)
                this.TankChicks.Draw(batch);

            // ENEMIES
            if (this.Eyes != null)
                this.Eyes.Draw(batch);

            if (this.Carriers != null)
                this.Carriers.Draw(batch);

            if (this.Spawns != null)
                this.Spawns.Draw(batch);
            
            if (this.Blades != null)
                this.Blades.Draw(batch);

            if (this.UFOs != null)
                this.UFOs.Draw(batch);

            if (this.Pinchers != null)
                this.Pinchers.Draw(batch);

            if (this.Elites != null)
                this.Elites.Draw(batch);

            // should be above some of the lower creatures
            if (this.Blobs != null)
                this.Blobs.Draw(batch);

            if (this.MegaBombs != null)
                this.MegaBombs.Draw(batch);

            if (this.Spawns != null)
                this.Spawns.Draw(batch);

            // COLLECTABLES
            if (this.Balls != null)
                this.Balls.Draw(batch);

            // Bombs and Credits exist from construction, so they are drawn without null checks.
            this.Bombs.Draw(batch);

            if (this.Torpedos != null)
                this.Torpedos.Draw(batch);

            // ENEMY BULLETS
            if (this.BlobShots != null)
                this.BlobShots.Draw(batch);

            if (this.EliteEyes != null)
                this.EliteEyes.Draw(batch);

            if (this.Carriers != null)
                this.Carriers.Draw(batch);

            if (this.Zoomers != null)
                this.Zoomers.Draw(batch);
             
            // Credits
            this.Credits.Draw(batch);

            // PLAYERS
            this.Players.Draw(batch);
            this.FloatingScores.Draw(batch);
            // Closes the scene batch; everything after this goes to the lighting target.
            batch.End();


            // LIGHTING
            gd.SetRenderTarget(GraphicsData.LIGHTING_RT);
            // Clears only the colour of the lighting target to black, so the additive draws that
            // follow build up from zero for each camera.
            gd.Clear(ClearOptions.Target, Color.Black, 1, 0);

            // DRAW LIGHTING
            batch.Begin(SpriteSortMode.Immediate, BlendState.Additive, null, null, null, null, GlobalData.Camera[cameraID].CameraMatrix);

            // The index loop reads Count on each pass, so entries appended while drawing are drawn
            // too.
            for (int d = 0; d < this.damaged_.Count; d++) // foreach invalid operation non-constant large
                this.damaged_[d].Draw(batch);

            // foreach throws if damagedCustom_ changes during the loop, so these draws must not
            // add to it.
            foreach (GameObject g in this.damagedCustom_)
                g.Draw(batch);

            // The charge effect is drawn only for live tank bosses in phase p2.
            if (this.TankBosses != null)
                foreach (TankBoss tb in this.TankBosses.GameObjects)
                    if (tb.isAlive && tb.BossPhase == GameObjectPhase.p2)
                        tb.DrawChargeEffect(batch);

            if (this.Mothership != null)
                foreach (Mothership ms in this.Mothership.GameObjects)
                    if (ms.isAlive && ms.Body.isAlive)
                        ms.Body.Lights.Draw(batch);

            // are on shield effect
            ParticleSystems[6].Draw(batch);

            // shield
            foreach (Player p in this.Players.GameObjects)
                if (p.Indestructable && p.isAlive && !p.isDying)
                {
                    // The shield is moved onto its player just before drawing, and only while the
                    // player is indestructible, alive and not dying.
                    p.Shield.Position = p.Position;
                    p.Shield.Draw(batch);
                }

            if (this.Mothership != null)
                foreach (Mothership ms in this.Mothership.GameObjects)
                    if (ms.isAlive && ms.Shield.isAlive)
                        ms.Shield.Draw(batch);

            if (this.SpiderBoss != null)
                foreach (SpiderBoss sb in this.SpiderBoss.GameObjects)
                    if (sb.isAlive && sb.Shield.isAlive)
                        sb.Shield.Draw(batch);

            // Blood pops and the remaining particle systems are added onto the lighting target
            // rather than the scene.
            this.BloodPops.Draw(batch);

            // Dust ParticleSystem
            ParticleSystems[9].Draw(batch);

            // Small Explosion Particle System
            ParticleSystems[10].Draw(batch);
            ParticleSystems[11].Draw(batch);

            // Explosion Smoke ParticleSystem
            ParticleSystems[2].Draw(batch);

            // Cluster Explosion ParticleSystem
            ParticleSystems[4].Draw(batch);

            // ENEMY BULLETS
            if (this.EnemyProjectiles != null)
                this.EnemyProjectiles.Draw(batch);

            // PLAYER BULLETS
            this.PlayerProjectiles.Draw(batch);

            // Player Trace
            ParticleSystems[7].Draw(batch);

            // Player Trace Gates
            ParticleSystems[8].Draw(batch);

            this.ExplosionsA.Draw(batch);
            this.ExplosionsB.Draw(batch);
            this.ExplosionsC.Draw(batch);
            this.ExplosionRings.Draw(batch);
            this.FloatingScores.Draw(batch);
            batch.End();

            // ADD LASERS
            if (this.Lasers.Count > 0)
            {
                // Begin is called without a matrix, so the lasers use the identity transform
                // instead of the camera matrix; the batch runs only when the list is not empty.
                batch.Begin(SpriteSortMode.Immediate, BlendState.Additive);
                Laser.Draw(batch);
                batch.End();
            }

            // FINAL DRAW
            gd.SetRenderTarget(null);
            // The glow post-process runs on the lighting target, which is passed as both input and
            // output with 4f, after the render target has been switched back to the back buffer.
            GraphicsData.PPGLOW.ApplyEffect(GraphicsData.LIGHTING_RT, GraphicsData.LIGHTING_RT, 4f);

            if (cameraID == 2)
            {
                // Opaque blending replaces what is on screen with the scene, and the additive
                // batch after it brightens that scene with the glowing lighting target.
                batch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
                batch.Draw(GraphicsData.FINAL_RT,
                    GraphicsData.FinalDrawRect,
                    Color.White);
                batch.End();

                batch.Begin(SpriteSortMode.Immediate, BlendState.Additive);
                batch.Draw(GraphicsData.LIGHTING_RT,
                    GraphicsData.FinalDrawRect,
                    Color.White);
                batch.End();
            }
            else
            {
                // Split screen: each player camera shows its own half, left for player one.
                Rectangle half = new Rectangle(cameraID * GraphicsData.FinalDrawRect.Width / 2, 0, GraphicsData.FinalDrawRect.Width / 2, GraphicsData.FinalDrawRect.Height);
                // The same rectangle is used as source and destination, so each camera copies its
                // half of both targets 1:1. With a 1280x720 FinalDrawRect, camera 0 gets
                // (0,0,640,720) and camera 1 gets (640,0,640,720).
                batch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
                batch.Draw(GraphicsData.FINAL_RT, half, half, Color.White);
                batch.End();

                batch.Begin(SpriteSortMode.Immediate, BlendState.Additive);
                batch.Draw(GraphicsData.LIGHTING_RT, half, half, Color.White);
                batch.End();
            }
        }

        /// <summary>
        /// True as soon as any live border intersects the rectangle; Borders must have been
        /// assigned before this is called.
        /// </summary>
        public bool CheckIfBusy(Rectangle rec)
        {
            foreach(Border b in this.Borders.GameObjects)
                if (b.isAlive && b.Intersects(rec))
                    return true;
            return false;
        }

        /// <summary>
        /// The point is truncated toward zero, so (10.9, -0.5) is tested as (10, 0);
        /// Rectangle.Contains includes the left and top edges but not the right and bottom ones.
        /// </summary>
        public bool CheckIfBusy(Vector2 point)
        {
            foreach (Border b in this.Borders.GameObjects)
                if (b.isAlive && b.Components.PhysicsComponent.BoundingBox.Contains((int)point.X, (int)point.Y))
                    return true;
            return false;
        }

        /// <summary>
        /// Returns true when the spot is taken. Walls are tested by the four corners of the square
        /// around the circle: centre (100,100) with radius 20 tests (80,80), (80,120), (120,80) and
        /// (120,120) against each live border's box. After that, live eyes, elite eyes, carriers,
        /// swarmers, zoomers, tank chicks, UFOs, blades, pinchers and elites are tested as circles.
        /// </summary>
        public bool CheckSpawnLocation(Vector2 position1, float radius1)
        {
            // Casting to int truncates toward zero, so a centre of 10.5 with radius 0.75 gives
            // corners at 9 and 11.
            int minx = (int)(position1.X - radius1);
            int maxx = (int)(position1.X + radius1);
            int miny = (int)(position1.Y - radius1);
            int maxy = (int)(position1.Y + radius1);

            foreach(GameObject b in this.Borders.GameObjects)
                if (b.isAlive)
                {
                    if (b.Components.PhysicsComponent.BoundingBox.Contains(minx, miny))
                        return true;

                    if (b.Components.PhysicsComponent.BoundingBox.Contains(minx, maxy))
                        return true;

                    if (b.Components.PhysicsComponent.BoundingBox.Contains(maxx, miny))
                        return true;

                    if (b.Components.PhysicsComponent.BoundingBox.Contains(maxx, maxy))
                        return true;
                }

            Vector2 position;
            float radius;

            if (this.Eyes != null)
                foreach (GameObject eye in this.Eyes.GameObjects)
                    if (eye.isAlive)
                    {
                        position = eye.Position;
                        // The full bounding-box width is passed as the enemy's radius to
                        // GlobalFunctions.SimpleIntersection, together with the candidate's centre
                        // and radius.
                        radius = eye.Components.PhysicsComponent.BoundingBox.Width;

                        if (GlobalFunctions.SimpleIntersection(ref position1, ref radius1, ref position, ref radius))
                            return true;
                    }

            if (this.EliteEyes != null)
                foreach (GameObject eye in this.EliteEyes.GameObjects)
                    if (eye.isAlive)
                    {
                        position = eye.Position;
                        radius = eye.Components.PhysicsComponent.BoundingBox.Width;

                        if (GlobalFunctions.SimpleIntersection(ref position1, ref radius1, ref position, ref radius))
                            return true;
                    }

            if (this.Carriers != null)
                foreach (GameObject eye in this.Carriers.GameObjects)
                    if (eye.isAlive)
                    {
                        position = eye.Position;
                        radius = eye.Components.PhysicsComponent.BoundingBox.Width;

                        if (GlobalFunctions.SimpleIntersection(ref position1, ref radius1, ref position, ref radius))
                            return true;
                    }

            if (this.Spawns != null)
                foreach (GameObject spawn in this.Spawns.GameObjects)
                    if (spawn.isAlive)
                    {
                        position = spawn.Position;
                        radius = spawn.Components.PhysicsComponent.BoundingBox.Width;

                        if (GlobalFunctions.SimpleIntersection(ref position1, ref radius1, ref position, ref radius))
                            return true;
                    }

            if (this.Zoomers != null)
                foreach (GameObject zoomer in this.Zoomers.GameObjects)
                    if (zoomer.isAlive)
                    {
                        position = zoomer.Position;
                        radius = zoomer.Components.PhysicsComponent.BoundingBox.Width;

                        if (GlobalFunctions.SimpleIntersection(ref position1, ref radius1, ref position, ref radius))
                            return true;
                    }

            if (this.TankChicks != null)
                foreach (GameObject tank in this.TankChicks.GameObjects)
                    if (tank.isAlive)
                    {
                        position = tank.Position;
                        radius = tank.Components.PhysicsComponent.BoundingBox.Width;

                        if (GlobalFunctions.SimpleIntersection(ref position1, ref radius1, ref position, ref radius))
                            return true;
                    }

            if (this.UFOs != null)
                foreach (GameObject ufo in this.UFOs.GameObjects)
                    if (ufo.isAlive)
                    {
                        position = ufo.Position;
                        radius = ufo.Components.PhysicsComponent.BoundingBox.Width;

                        if (GlobalFunctions.SimpleIntersection(ref position1, ref radius1, ref position, ref radius))
                            return true;
                    }

            if (this.Blades != null)
                foreach (GameObject blade in this.Blades.GameObjects)
                    if (blade.isAlive)
                    {
                        position = blade.Position;
                        radius = blade.Components.PhysicsComponent.BoundingBox.Width;

                        if (GlobalFunctions.SimpleIntersection(ref position1, ref radius1, ref position, ref radius))
                            return true;
                    }

            if (this.Pinchers != null)
                foreach (Pincher pincher in this.Pinchers.GameObjects)
                    if (pincher.isAlive)
                    {
                        position = pincher.Position;
                        // A pincher's radius comes from its Body's bounding box, while its centre
                        // is the pincher's own Position.
                        radius = pincher.Body.Components.PhysicsComponent.BoundingBox.Width;
                        if (GlobalFunctions.SimpleIntersection(ref position1, ref radius1, ref position, ref radius))
                            return true;
                    }

            if (this.Elites != null)
                foreach (GameObject elite in this.Elites.GameObjects)
                    if (elite.isAlive)
                    {
                        position = elite.Position;
                        radius = elite.Components.PhysicsComponent.BoundingBox.Width;

                        if (GlobalFunctions.SimpleIntersection(ref position1, ref radius1, ref position, ref radius))
                            return true;
                    }

            return false;
        }

        /// <summary>
        /// Returns the first object with the given name, searching players first and then the pools
        /// in this fixed order, so a name shared by a player and an enemy resolves to the player. A
        /// pool that is null is skipped, and g1 stays null, so the chain moves on; null is returned
        /// when nothing matches.
        /// </summary>
        public GameObject FindByName(string name)
        {
            GameObject g1 = null;

            g1 = this.Players.FindByName(name);
            if (g1 != null)
                return g1;

            if (this.Elites != null)
                g1 = this.Elites.FindByName(name);

            if (g1 != null)
                return g1;

            if (this.Balls != null)
                g1 = this.Balls.FindByName(name);

            if (g1 != null)
                return g1;

            if (this.Eyes != null)
                g1 = this.Eyes.FindByName(name);

            if (g1 != null)
                return g1;

            if (this.EliteEyes != null)
                g1 = this.EliteEyes.FindByName(name);

            if (g1 != null)
                return g1;

            if (this.Carriers != null)
                g1 = this.Carriers.FindByName(name);

            if (g1 != null)
                return g1;

            if (this.Zoomers != null)
                g1 = this.Zoomers.FindByName(name);

            if (g1 != null)
                return g1;

            if (this.Blades != null)
                g1 = this.Blades.FindByName(name);

            if (g1 != null)
                return g1;

            if (this.UFOs != null)
                g1 = this.UFOs.FindByName(name);

            if (g1 != null)
                return g1;

            if (this.Blobs != null)
                g1 = this.Blobs.FindByName(name);

            if (g1 != null)
                return g1;

            if (this.TankBosses != null)
                g1 = this.TankBosses.FindByName(name);

            if (g1 != null)
                return g1;

            if (this.SpiderBoss != null)
                g1 = this.SpiderBoss.FindByName(name);

            if (g1 != null)
                return g1;

            if (this.Mothership != null)
                g1 = this.Mothership.FindByName(name);

            if (g1 != null)
                return g1;

            if (this.Pinchers != null)
                g1 = this.Pinchers.FindByName(name);

            if (g1 != null)
                return g1;

            if (this.Elites != null)
                g1 = this.Elites.FindByName(name);

            if (g1 != null)
                return g1;

            return null;
        }

        /// <summary>
        /// Adds up Count over the enemy, collectable and boss pools, counting a null pool as 0. For
        /// example, 3 in Eyes, 2 in Blades and every other pool null gives 5.
        /// </summary>
        public int EnemyCount()
        {
            int ct = (this.TankChicks != null ? this.TankChicks.Count : 0) +
                (this.Balls != null ? this.Balls.Count : 0) +
                (this.Eyes != null ? this.Eyes.Count : 0) +
                (this.EliteEyes != null ? this.EliteEyes.Count : 0) +
                (this.Carriers != null ? this.Carriers.Count : 0) +
                (this.Spawns != null ? this.Spawns.Count : 0) +
                (this.Blades != null ? this.Blades.Count : 0) +
                (this.UFOs != null ? this.UFOs.Count : 0) +
                (this.Blobs != null ? this.Blobs.Count : 0) +
                (this.TankBosses != null ? this.TankBosses.Count : 0) +
                (this.SpiderBoss != null ? this.SpiderBoss.Count : 0) +
                (this.Mothership != null ? this.Mothership.Count : 0) +
                (this.Pinchers != null ? this.Pinchers.Count : 0) +
                (this.Zoomers != null ? this.Zoomers.Count : 0) +
                (this.Elites != null ? this.Elites.Count : 0);

            return ct;
        }
        #endregion
    }
}
