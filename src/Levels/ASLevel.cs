/*
 * Loads a GLEED2D level file into a fresh LevelData and builds the level from it in two passes:
 * custom properties first set camera bounds, ambient smoke, the credit drop chance and the
 * Asteroid and DeadMan spawn settings, then each layer item is turned into players, enemies,
 * gates, dialogs, goal conditions or borders. During play, events raised by players, enemies,
 * gates and the level goal come back through this class's handlers, which update per-player score,
 * kill and rescue counters and the shared totals in LevelData. Update advances the music and
 * ambient smoke timers before passing on to LevelData.Update. Draw renders lasers into their own
 * render target, then draws the level, then overlays the active dialog. Initialize must run before
 * Update or Draw, and OnWin and OnLose need subscribers before the goal or a player can end the
 * level, because invoking an event with no handlers throws.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using ThirtySevenDaysToDie.Objects;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Objects.Player_Object;
using ThirtySevenDaysToDie.Objects.Gates;
using ThirtySevenDaysToDie.Objects.Collectables;
using GLEED2D;
using ThirtySevenDaysToDie.Objects.Enemies;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Objects.Effect_Objects;
using ThirtySevenDaysToDie.UI;
using ThirtySevenDaysToDie.AI;
using ThirtySevenDaysToDie.GamePlay;
using ThirtySevenDaysToDie.Objects.Bosses.TankBoss;
using ThirtySevenDaysToDie.Objects.Bosses.Mothership;
using ThirtySevenDaysToDie.Objects.Bosses.SpiderBoss;
using Microsoft.Xna.Framework.Input;
using ThirtySevenDaysToDie.Objects.Bullets;
using ThirtySevenDaysToDie.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;

#endregion

namespace ThirtySevenDaysToDie.Levels
{
    /// <summary>
    /// Owns one loaded level's LevelData and connects gameplay events to the score, kill and win or
    /// lose bookkeeping.
    /// </summary>
    public class ASLevel
    {
        /// <summary>
        /// Milliseconds between checks that pick the next music track from the current enemy count.
        /// </summary>
        const int SONG_REFRESH_DELAY = 3000;
        /// <summary>
        /// Milliseconds between ambient smoke bursts when the level enables AMBIENTSMOKE.
        /// </summary>
        const int AMBIENTSPAWNDELAY = 1000;
        /// <summary>
        /// Probability, from 0 to 1, that a non-boss enemy drops a credit when killed for score;
        /// the level's CREDITS property can override it.
        /// </summary>
        const float DEFAULT_CREDIT_DROP_CHANCE = 0.1f;

        /// <summary>
        /// Milliseconds gathered since the last music check; Update resets it to 0 once it reaches
        /// SONG_REFRESH_DELAY.
        /// </summary>
        int songCtr_ = 0;
        /// <summary>
        /// Milliseconds since the last smoke burst; Initialize starts it at AMBIENTSPAWNDELAY so
        /// the first Update spawns smoke at once.
        /// </summary>
        int ambCtr_;
        /// <summary>
        /// Set again by every LoadLevel, first to the default and then from the CREDITS property if
        /// the level has one.
        /// </summary>
        float creditDropChance_;

        /// <summary>
        /// Holds all of the level's state; it is replaced by a new instance on each Initialize and
        /// is also exposed through Data.
        /// </summary>
        public LevelData LevelData;

        public delegate void UpdateHandler(string message);


        /// <summary>
        /// Raised with the goal's message, or with null when a player loses.
        /// </summary>
        public event UpdateHandler OnLose;
        public event UpdateHandler OnWin;

        public delegate void PauseHandler(Texture2D screenCapture);

        /// <summary>
        /// Tint for ambient smoke particles, taken from the AMBIENTSMOKE property value.
        /// </summary>
        Color ambientColor_ = Color.White;
        /// <summary>
        /// Blend state used only while the lasers are drawn into their render target; it is
        /// configured in the constructor.
        /// </summary>
        BlendState blendLaser_ = new BlendState();

        public ASLevel()
        {
            // With One and One factors and the Max function, each channel keeps the larger of
            // source and destination, so overlapping lasers do not add up and saturate: a source
            // of 0.6 over a destination of 0.4 gives 0.6, not 1.0.
            blendLaser_.ColorSourceBlend = Blend.One;
            blendLaser_.ColorDestinationBlend = Blend.One;
            blendLaser_.ColorBlendFunction = BlendFunction.Max;

            blendLaser_.AlphaSourceBlend = Blend.One;
            blendLaser_.AlphaDestinationBlend = Blend.One;
            blendLaser_.AlphaBlendFunction = BlendFunction.Max;
        }

        /// <summary>
        /// Loads the named level file through the global content manager, builds it and subscribes
        /// to the level goal.
        /// </summary>
        public void Initialize(string filename)
        {
            LevelData = new LevelData();
            LevelData.LEVEL = Level.FromFile(filename, GlobalData.ContentManager);

            // Starting at the full delay makes the first Update emit smoke right away instead of
            // waiting a second.
            ambCtr_ = AMBIENTSPAWNDELAY;

            LoadLevel();

            // Goal events are hooked after LoadLevel, so they attach to the LevelGoal that exists
            // once LevelData.Reset and the GOAL conditions have run.
            LevelData.LevelGoal.OnLose += new LevelGoal.UpdateHandler(LevelGoal_OnLose);
            LevelData.LevelGoal.OnUpdate += new LevelGoal.UpdateHandler(LevelGoal_OnUpdate);
            LevelData.LevelGoal.OnWin += new LevelGoal.UpdateHandler(LevelGoal_OnWin);
        }

        /// <summary>
        /// Subscribes Enemy_OnDying, which awards score, and Enemy_OnDeath, which records kill
        /// statistics, on every enemy list that LoadLevel created, and skips lists left null. It
        /// must run after the layer items are read, because boss dialog handlers and tank shield
        /// and gun handlers attach to individual objects that already exist.
        /// </summary>
        void AddObjectEvents()
        {
            if (LevelData.TankBosses != null)
            {
                LevelData.TankBosses.OnDeath += new GameObjectList<TankBoss>.DeathHandler(Enemy_OnDeath);
                LevelData.TankBosses.OnDying += new GameObjectList<TankBoss>.DeathHandler(Enemy_OnDying);

                // Per-object hooks reach only the tank bosses present at load time; a boss spawned
                // later by a gate gets only the list-level handlers.
                foreach (TankBoss e in LevelData.TankBosses.GameObjects)
                {
                    // Shields and guns get only OnDying, so destroying them awards score but
                    // records no kill statistics.
                    e.Shields.OnDying += new GameObjectList<TankShield>.DeathHandler(Enemy_OnDying);
                    e.Guns.OnDying += new GameObjectList<TankGun>.DeathHandler(Enemy_OnDying);

                    e.OnPlayDialog += new GameObject.PlayDialogHandler(Boss_OnPlayDialog);
                }
            }

            if (LevelData.TankChicks != null)
            {
                LevelData.TankChicks.OnDying += new GameObjectList<TankChick>.DeathHandler(Enemy_OnDying);
                LevelData.TankChicks.OnDeath += new GameObjectList<TankChick>.DeathHandler(Enemy_OnDeath);
            }

            if (LevelData.Pinchers != null)
            {
                LevelData.Pinchers.OnDying += new GameObjectList<Pincher>.DeathHandler(Enemy_OnDying);
                LevelData.Pinchers.OnDeath += new GameObjectList<Pincher>.DeathHandler(Enemy_OnDeath);
            }

            if (LevelData.Blobs != null)
            {
                LevelData.Blobs.OnDying += new GameObjectList<Blob>.DeathHandler(Enemy_OnDying);
                LevelData.Blobs.OnDeath += new GameObjectList<Blob>.DeathHandler(Enemy_OnDeath);
            }

            if (LevelData.Eyes != null)
            {
                LevelData.Eyes.OnDying += new GameObjectList<Eye>.DeathHandler(Enemy_OnDying);
                LevelData.Eyes.OnDeath += new GameObjectList<Eye>.DeathHandler(Enemy_OnDeath);
            }

            if (LevelData.EliteEyes != null)
            {
                LevelData.EliteEyes.OnDying += new GameObjectList<EliteEye>.DeathHandler(Enemy_OnDying);
                LevelData.EliteEyes.OnDeath += new GameObjectList<EliteEye>.DeathHandler(Enemy_OnDeath);
            }

            if (LevelData.Blades != null)
            {
                LevelData.Blades.OnDying += new GameObjectList<Blade>.DeathHandler(Enemy_OnDying);
                LevelData.Blades.OnDeath += new GameObjectList<Blade>.DeathHandler(Enemy_OnDeath);
            }

            if (LevelData.Balls != null)
            {
                LevelData.Balls.OnDying += new GameObjectList<Ball>.DeathHandler(Enemy_OnDying);
                LevelData.Balls.OnDeath += new GameObjectList<Ball>.DeathHandler(Enemy_OnDeath);
            }

            if (LevelData.Elites != null)
            {
                LevelData.Elites.OnDying += new GameObjectList<Elite>.DeathHandler(Enemy_OnDying);
                LevelData.Elites.OnDeath += new GameObjectList<Elite>.DeathHandler(Enemy_OnDeath);
            }

            if (LevelData.UFOs != null)
            {
                LevelData.UFOs.OnDying += new GameObjectList<UFO>.DeathHandler(Enemy_OnDying);
                LevelData.UFOs.OnDeath += new GameObjectList<UFO>.DeathHandler(Enemy_OnDeath);
            }

            if (LevelData.Torpedos != null)
            {
                LevelData.Torpedos.OnDying += new GameObjectList<Torpedo>.DeathHandler(Enemy_OnDying);
                LevelData.Torpedos.OnDeath += new GameObjectList<Torpedo>.DeathHandler(Enemy_OnDeath);
            }

            if (LevelData.Mothership != null)
            {
                LevelData.Mothership.OnDying += new GameObjectList<Mothership>.DeathHandler(Enemy_OnDying);
                LevelData.Mothership.OnDeath += new GameObjectList<Mothership>.DeathHandler(Enemy_OnDeath);
                // Assumes the Mothership list holds at least one object once the list exists.
                LevelData.Mothership.GameObjects[0].OnPlayDialog += new GameObject.PlayDialogHandler(Boss_OnPlayDialog);
            }            
            
            if (LevelData.SpiderBoss != null)
            {
                LevelData.SpiderBoss.OnDying += new GameObjectList<SpiderBoss>.DeathHandler(Enemy_OnDying);
                LevelData.SpiderBoss.OnDeath += new GameObjectList<SpiderBoss>.DeathHandler(Enemy_OnDeath);
                LevelData.SpiderBoss.GameObjects[0].OnPlayDialog += new GameObject.PlayDialogHandler(Boss_OnPlayDialog);

            }

            if (LevelData.MegaBombs != null)
            {
                LevelData.MegaBombs.OnDying += new GameObjectList<MegaBomb>.DeathHandler(Enemy_OnDying);
                LevelData.MegaBombs.OnDeath += new GameObjectList<MegaBomb>.DeathHandler(Enemy_OnDeath);
            }

            if (LevelData.Carriers != null)
            {
                LevelData.Carriers.OnDying += new GameObjectList<Carrier>.DeathHandler(Enemy_OnDying);
                LevelData.Carriers.OnDeath += new GameObjectList<Carrier>.DeathHandler(Enemy_OnDeath);
            }

            if (LevelData.Spawns != null)
            {
                LevelData.Spawns.OnDying += new GameObjectList<Swarmer>.DeathHandler(Enemy_OnDying);
                LevelData.Spawns.OnDeath += new GameObjectList<Swarmer>.DeathHandler(Enemy_OnDeath);
            }

            if (LevelData.Zoomers != null)
            {
                LevelData.Zoomers.OnDying += new GameObjectList<Zoomer>.DeathHandler(Enemy_OnDying);
                LevelData.Zoomers.OnDeath += new GameObjectList<Zoomer>.DeathHandler(Enemy_OnDeath);
            }
        }

        /// <summary>
        /// Queues a boss's dialog in the same DialogManager that level-placed dialogs use.
        /// </summary>
        void Boss_OnPlayDialog(Dialog d)
        {
            DialogManager.AddDialog(d);
        }

        /// <summary>
        /// Passes the goal's win message straight to this level's subscribers.
        /// </summary>
        void LevelGoal_OnWin(string message)
        {
            OnWin(message);
        }

        void LevelGoal_OnUpdate(string message)
        {
        }

        /// <summary>
        /// Passes the goal's lose message straight to this level's subscribers.
        /// </summary>
        void LevelGoal_OnLose(string message)
        {
            OnLose(message);
        }

        /// <summary>
        /// Credits a rescue to player id, with the score scaled by that player's rescue multiplier:
        /// a survivor worth 500 with a multiplier of 2 gives 1000.
        /// </summary>
        public void survivor_OnRescue(GameObject survivor, int id)
        {
            LevelData.Players.GameObjects[id].Rescues += 1;
            int score = survivor.SCORE * LevelData.Players.GameObjects[id].RescueMultiplier;
            LevelData.Players.GameObjects[id].GainScore(score);

            //Para definir el score de la pantalla
            if (LevelData.Players.Count > 1)
            {
                LevelData.RESCUES = Math.Max(LevelData.Players.GameObjects[0].Rescues, LevelData.Players.GameObjects[1].Rescues);
                LevelData.SCORE = Math.Max(LevelData.Players.GameObjects[0].Score, LevelData.Players.GameObjects[1].Score);
            }
            else
            {
                LevelData.RESCUES = LevelData.Players.GameObjects[id].Rescues;
                LevelData.SCORE = LevelData.Players.GameObjects[id].Score;
            }
            // GainRescue runs after the displayed totals are set, so anything it changes in the
            // player shows up only at the next update.
            LevelData.Players.GameObjects[id].GainRescue();

            // The floating text comes from the global level's pool and is skipped when AddObject
            // returns null.
            FloatingText t = (FloatingText)GameData.LEVEL.LevelData.FloatingScores.AddObject();
            if (t != null)
                t.Initialize(FloatingTextType.score, survivor.Position, 0, score, ObjectColor.none);
        }

        /// <summary>
        /// Adds the credit's own score with no multiplier applied; the multiplier was already
        /// included when the credit was created in Enemy_OnDying.
        /// </summary>
        public void Credit_OnPickup(GameObject credit, int id)
        {
            int score = credit.SCORE;
            LevelData.Players.GameObjects[id].GainScore(score);

            //Para definir el score de la pantalla
            if (LevelData.Players.Count > 1)
            {
                LevelData.SCORE = Math.Max(LevelData.Players.GameObjects[0].Score, LevelData.Players.GameObjects[1].Score);
            }
            else
            {
                LevelData.SCORE = LevelData.Players.GameObjects[id].Score;
            }

            FloatingText t = (FloatingText)GameData.LEVEL.LevelData.FloatingScores.AddObject();
            if (t != null)
                t.Initialize(FloatingTextType.score, credit.Position, 0, score, ObjectColor.none);
        }

        /// <summary>
        /// Detonates every live bomb owned by player id and counts each detonation in BOMBEXPLODES.
        /// </summary>
        void Player_OnExplode(int id)
        {
            foreach (Bomb b in LevelData.Bombs.GameObjects)
            {
                if (b.isAlive && b.ID == id)
                {
                    b.Explode();
                    LevelData.BOMBEXPLODES++;
                }
            }
        }
        /// <summary>
        /// In single player, and in ColorLock multiplayer, one player losing ends the level; in
        /// other multiplayer modes the level ends only when the two players' lives add up to zero
        /// or less, so lives of 0 and 2 keep it going.
        /// </summary>
        void Player_OnLose()
        {
            if ((GlobalData.GameType == GameType.Multiplayer && GlobalData.MultiplayerMode == MultiplayerMode.ColorLock)
                || GlobalData.GameType == GameType.Single)
            {
                OnLose(null);
            }
            else
            {
                if (LevelData.Players.GameObjects[0].Lives + LevelData.Players.GameObjects[1].Lives <= 0)
                {
                    OnLose(null);
                }
            }
        }

        /// <summary>
        /// Handles a gate spawn by the gate's type letter: 'A' adds tank chicks through
        /// Spawn_Brain, 'D' adds blobs through Spawn_Snake and 'L' adds carriers through
        /// Spawn_Repa, while the other letters match their lists. Letters not listed are ignored.
        /// </summary>
        void g_OnSpawn(GateSpawn spawn, Vector2 position, int count)
        {
            switch (spawn.Type)
            {
                case 'A':
                    // The cap is checked once before the batch, not before each spawn: with 9 of
                    // 10 allowed and a count of 3, all three spawn calls are still made.
                    if (LevelData.TankChicks.Count >= LevelData.TankChicks.MAX_OBJECTS)
                        break;
                    for (int i = 0; i < count; i++)
                        GlobalFunctions.Spawn_Brain(spawn, position);
                    break;
                case 'B':
                    if (LevelData.Pinchers.Count >= LevelData.Pinchers.MAX_OBJECTS)
                        break;
                    for (int i = 0; i < count; i++)
                        GlobalFunctions.Spawn_Pincher(spawn, position);
                    break;
                case 'D':
                    if (LevelData.Blobs.Count >= LevelData.Blobs.MAX_OBJECTS)
                        break;
                    for (int i = 0; i < count; i++)
                        GlobalFunctions.Spawn_Snake(spawn, position);
                    break;
                case 'E':
                    if (LevelData.Eyes.Count >= LevelData.Eyes.MAX_OBJECTS)
                        break;
                    for (int i = 0; i < count; i++)
                        GlobalFunctions.Spawn_Eye(spawn, position);
                    break;
                case 'F':
                    if (LevelData.Blades.Count >= LevelData.Blades.MAX_OBJECTS)
                        break;
                    for (int i = 0; i < count; i++)
                        GlobalFunctions.Spawn_Blade(spawn, position);
                    break;
                case 'G':
                    if (LevelData.Balls.Count >= LevelData.Balls.MAX_OBJECTS)
                        break;
                    for (int i = 0; i < count; i++)
                        GlobalFunctions.Spawn_Ball(spawn, position);
                    break;
                case 'H':
                    if (LevelData.UFOs.Count >= LevelData.UFOs.MAX_OBJECTS)
                        break;
                    for (int i = 0; i < count; i++)
                        GlobalFunctions.Spawn_UFO(spawn, position);
                    break;
                case 'J':
                    if (LevelData.TankBosses.Count >= LevelData.TankBosses.MAX_OBJECTS)
                        break;
                    for (int i = 0; i < count; i++)
                        GlobalFunctions.Spawn_TB(spawn, position);
                    break;
                case 'I':
                    if (LevelData.Elites.Count >= LevelData.Elites.MAX_OBJECTS)
                        break;
                    for (int i = 0; i < count; i++)
                        GlobalFunctions.Spawn_Elite(spawn, position);
                    break;
                case 'K':
                    if (LevelData.EliteEyes.Count >= LevelData.EliteEyes.MAX_OBJECTS)
                        break;
                    for (int i = 0; i < count; i++)
                        GlobalFunctions.Spawn_EEye(spawn, position);
                    break;
                case 'L':
                    if (LevelData.Carriers.Count >= LevelData.Carriers.MAX_OBJECTS)
                        break;
                    for (int i = 0; i < count; i++)
                        GlobalFunctions.Spawn_Repa(spawn, position);
                    break;
                case 'M':
                    if (LevelData.Zoomers.Count >= LevelData.Zoomers.MAX_OBJECTS)
                        break;
                    for (int i = 0; i < count; i++)
                        GlobalFunctions.Spawn_Zoomer(spawn, position);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Counts a player death only when a source is given; deaths with a null source are not
        /// counted.
        /// </summary>
        void Player_OnDeath(GameObject me, GameObject source)
        {
            if (source == null)
                return;

            LevelData.DEATHS += 1;
        }

        void Player_OnChangeColor()
        {
            LevelData.COLORCHANGES++;
        }

        /// <summary>
        /// Records kill statistics for a dead enemy. A null source means it died without being
        /// killed, and nothing is counted.
        /// </summary>
        public void Enemy_OnDeath(GameObject me, GameObject source)
        {
            if (source == null)
                return;

            // Exact type comparison means only these types have their own counters; types not
            // listed here, such as EliteEye or Zoomer, still count toward KILLS and KILLNAMES.
            if (me.GetType() == typeof(Eye))
            {
                LevelData.KILLS_EYES += 1;
            }
            else if (me.GetType() == typeof(TankChick))
            {
                LevelData.KILLS_BRAINS += 1;
            }
            else if (me.GetType() == typeof(Blade))
            {
                LevelData.KILLS_BLADES += 1;
            }
            else if (me.GetType() == typeof(UFO))
            {
                LevelData.KILLS_UFOS += 1;
            }
            else if (me.GetType() == typeof(Ball))
            {
                LevelData.KILLS_BALLS += 1;
            }
            else if (me.GetType() == typeof(Pincher))
            {
                LevelData.KILLS_PINCHERS += 1;
            }
            else if (me.GetType() == typeof(Elite))
            {
                LevelData.KILLS_ELITES += 1;
            }
            else if (me.GetType() == typeof(Blob))
            {
                LevelData.KILLS_SNAKES += 1;
            }
            else if (me.GetType() == typeof(TankBoss))
            {
                LevelData.KILLS_TBS += 1;
            }
            

            // A non-Player source such as a bullet or bomb credits the kill to the player whose
            // index equals the source's ID.
            if (source.GetType() != typeof(Player))
            {
                LevelData.Players.GameObjects[source.ID].GainKill();
            }

            // Each distinct non-null enemy name is recorded once.
            if (!LevelData.KILLNAMES.Contains(me.Name) && me.Name != null)
            {
                LevelData.KILLNAMES.Add(me.Name);
            }

            // In multiplayer KILLS is the higher of the two players' kill counts; in single player
            // it is bumped once for each counted death.
            if (LevelData.Players.Count > 1)
            {
                LevelData.KILLS = Math.Max(LevelData.Players.GameObjects[0].Kills, LevelData.Players.GameObjects[1].Kills);
            }
            else
            {
                LevelData.KILLS += 1;
            }
        }

        /// <summary>
        /// Awards score for an enemy killed by a bomb or by ProjectileA, and may drop a credit. Any
        /// other source gives zero and returns early, with no score and no credit.
        /// </summary>
        public void Enemy_OnDying(GameObject me, GameObject source)
        {
            if (source == null)
                return;

            bool isBoss = me.GetType() == typeof(TankBoss) || me.GetType() == typeof(SpiderBoss) || me.GetType() == typeof(Mothership);

            int scoreValue = 0;
            if (source.GetType() == typeof(Bomb))
            {
                // Bombs award half the base score, rounded down by integer division, times the
                // owner's multiplier: a score of 75 with a multiplier of 3 gives 37 * 3 = 111.
                scoreValue = (me.SCORE / 2) * LevelData.Players.GameObjects[source.ID].Multiplier;
            }
            else if (source.GetType() == typeof(ProjectileA))
            {
                // Bosses ignore the multiplier when hit by projectiles.
                if (!isBoss)
                    scoreValue = me.SCORE * LevelData.Players.GameObjects[source.ID].Multiplier;
                else
                    scoreValue = me.SCORE;
            }

            if (scoreValue == 0)
            {
                return;
            }

            AddScore(scoreValue, me.Position, source.ID);

            // A boss kill in multiplayer awards the same score to the other player as well; 1 -
            // source.ID assumes player IDs 0 and 1.
            if (isBoss)
            {
                if (GlobalData.GameType == GameType.Multiplayer)
                {
                    AddScore(scoreValue, me.Position, 1 - source.ID);
                }
            }
            else
            {
                // A roll at or below the drop chance spawns a credit worth 100 times the killer's
                // multiplier; with the default 0.1, a roll of 0.08 drops one.
                float chanceToDrop = GlobalFunctions.RandomBetween(0f, 1f);
                if (chanceToDrop <= creditDropChance_)
                {
                    Credit c = (Credit)LevelData.Credits.AddObject();
                    if (c != null)
                        c.Initialize(me.Position, 100 * LevelData.Players.GameObjects[source.ID].Multiplier);
                }
            }
        }

        /// <summary>
        /// Adds score to player id, refreshes the displayed score and shows floating text at the
        /// position.
        /// </summary>
        void AddScore(int score, Vector2 position, int id)
        {
            LevelData.Players.GameObjects[id].GainScore(score);

            //Para definir el score de la pantalla
            if (LevelData.Players.Count > 1)
            {
                LevelData.SCORE = Math.Max(LevelData.Players.GameObjects[0].Score, LevelData.Players.GameObjects[1].Score);
            }
            else
            {
                LevelData.SCORE = LevelData.Players.GameObjects[id].Score;
            }

            FloatingText t = (FloatingText)GameData.LEVEL.LevelData.FloatingScores.AddObject();
            if (t != null)
                t.Initialize(FloatingTextType.score, position, 0, score, ObjectColor.none);
        }

        /// <summary>
        /// Resets LevelData and rebuilds the level from the loaded file. Properties are read first
        /// so that bounds and spawn settings are in place before objects and the AI grid use them,
        /// and events are wired last.
        /// </summary>
        private void LoadLevel()
        {
            LevelData.Reset();

            // Set before the property loop so a CREDITS property, wherever it comes in the
            // dictionary, overrides it.
            creditDropChance_ = DEFAULT_CREDIT_DROP_CHANCE;

            foreach (string s in LevelData.LEVEL.CustomProperties.Keys)
            {
                // Property keys are split on underscores, so "ASTEROID_MAX" gives "ASTEROID" and
                // "MAX"; the ASTEROID and DEADMAN branches need that second part.
                string[] sParts = s.Split('_');
                if (sParts[0].ToUpper() == "AMBIENTSMOKE")
                {
                    LevelData.AMBIENTSMOKE = true;
                    // Ambient smoke uses particle system 3 with lifetimes of 20 to 40 seconds.
                    LevelData.ParticleSystems[3].minLifetime = 20000;
                    LevelData.ParticleSystems[3].maxLifetime = 40000;
                    ambientColor_ = (Color)LevelData.LEVEL.CustomProperties[s].value;
                }
                else if (sParts[0].ToUpper() == "CAMERAMIN")
                {
                    LevelData.PureBounds[0] = (Vector2)LevelData.LEVEL.CustomProperties[s].value;
                    // The camera minimum is moved outward by twice the safe area: with a minimum
                    // of (0,0) and a safe area of (50,30), Bounds[0] becomes (-100,-60).
                    // PureBounds keeps the unmoved value.
                    LevelData.Bounds[0] = (Vector2)LevelData.LEVEL.CustomProperties[s].value - (UIData.SAFEAREA * 2f);
                }
                else if (sParts[0].ToUpper() == "CAMERAMAX")
                {
                    LevelData.PureBounds[1] = (Vector2)LevelData.LEVEL.CustomProperties[s].value;
                    // The maximum is moved outward by the same amount, by adding.
                    LevelData.Bounds[1] = (Vector2)LevelData.LEVEL.CustomProperties[s].value + (UIData.SAFEAREA * 2f);
                }
                else if (sParts[0].ToUpper() == "CREDITS")
                {
                    creditDropChance_ = float.Parse(LevelData.LEVEL.CustomProperties[s].value.ToString());
                }
                else if (sParts[0].ToUpper() == "ASTEROID")
                {
                    // The settings are read, one field is changed and the result is stored back,
                    // so each property key adjusts one value.
                    FlyingObjectSettings a = Asteroid.Settings;
                    if (sParts[1].ToUpper() == "MAX")
                    {
                        a.MAX = int.Parse(LevelData.LEVEL.CustomProperties[s].value.ToString());
                    }
                    else if (sParts[1].ToUpper() == "CHANCE")
                    {
                        a.SPAWN_CHANCE = float.Parse(LevelData.LEVEL.CustomProperties[s].value.ToString());
                    }
                    else if (sParts[1].ToUpper() == "SPEEDMIN")
                    {
                        a.SPEED_MIN = (Vector2)LevelData.LEVEL.CustomProperties[s].value;
                    }
                    else if (sParts[1].ToUpper() == "SPEEDMAX")
                    {
                        a.SPEED_MAX = (Vector2)LevelData.LEVEL.CustomProperties[s].value;
                    }
                    else if (sParts[1].ToUpper() == "SPEEDTHRESHOLD")
                    {
                        a.SPEED_THRESHOLD = (Vector2)LevelData.LEVEL.CustomProperties[s].value;
                    }
                    else if (sParts[1].ToUpper() == "SIZERANGE")
                    {
                        a.SIZE_RANGE = (Vector2)LevelData.LEVEL.CustomProperties[s].value;
                    }
                    else if (sParts[1].ToUpper() == "ROTATIONSPEEDRANGE")
                    {
                        a.ROTATION_SPEED_RANGE = (Vector2)LevelData.LEVEL.CustomProperties[s].value;
                    }

                    Asteroid.Settings = a;
                }
                else if (sParts[0].ToUpper() == "DEADMAN")
                {
                    FlyingObjectSettings a = DeadMan.Settings;
                    if (sParts[1].ToUpper() == "MAX")
                    {
                        a.MAX = int.Parse(LevelData.LEVEL.CustomProperties[s].value.ToString());
                    }
                    else if (sParts[1].ToUpper() == "CHANCE")
                    {
                        a.SPAWN_CHANCE = float.Parse(LevelData.LEVEL.CustomProperties[s].value.ToString());
                    }
                    else if (sParts[1].ToUpper() == "SPEEDMIN")
                    {
                        a.SPEED_MIN = (Vector2)LevelData.LEVEL.CustomProperties[s].value;
                    }
                    else if (sParts[1].ToUpper() == "SPEEDMAX")
                    {
                        a.SPEED_MAX = (Vector2)LevelData.LEVEL.CustomProperties[s].value;
                    }
                    else if (sParts[1].ToUpper() == "SPEEDTHRESHOLD")
                    {
                        a.SPEED_THRESHOLD = (Vector2)LevelData.LEVEL.CustomProperties[s].value;
                    }
                    else if (sParts[1].ToUpper() == "SIZERANGE")
                    {
                        a.SIZE_RANGE = (Vector2)LevelData.LEVEL.CustomProperties[s].value;
                    }
                    else if (sParts[1].ToUpper() == "ROTATIONSPEEDRANGE")
                    {
                        a.ROTATION_SPEED_RANGE = (Vector2)LevelData.LEVEL.CustomProperties[s].value;
                    }

                    DeadMan.Settings = a;
                }
            }

            // Asteroid and dead man pools are created only when a MAX above zero was set, sized to
            // that maximum.
            if (Asteroid.Settings.MAX > 0) 
            {
                LevelData.Asteroids = new GameObjectList<Asteroid>(Asteroid.Settings.MAX);
                LevelData.Asteroids.Initialize();
            }
            if (DeadMan.Settings.MAX > 0)
            {
                LevelData.DeadMen = new GameObjectList<DeadMan>(DeadMan.Settings.MAX);
                LevelData.DeadMen.Initialize();
            }

            // Runs after the property loop so the grid uses the final Bounds, whatever order the
            // CAMERAMIN and CAMERAMAX keys came in.
            AIGrid.Initialize(LevelData.Bounds[0], LevelData.Bounds[1]);
            


            foreach (Layer l in LevelData.LEVEL.Layers)
            {
                foreach (Item i in l.Items)
                {
                    // name[1] picks the object kind; name[0] is used as the border's name further
                    // down.
                    string[] name = GlobalFunctions.GetObjectName(i);
                    if (i.GetType() == typeof(TextureItem))
                    {
                        TextureItem ti = (TextureItem)i;
                        switch (name[1])
                        {
                            case "PLAYER":
                                // Restores each player's lives, bombs, score and progress counters
                                // carried in PlayerManager, and resets multipliers and weapon
                                // upgrades to their starting values.
                                Player[] players = GlobalFunctions.Read_Players(ti, name);

                                for (int id = 0; id < players.Length; id++)
                                {
                                    players[id].Lives = GlobalData.PlayerManager.PlayerData.Lives[id];

                                    players[id].Bombs = GlobalData.PlayerManager.PlayerData.Bombs[id];
                                    players[id].Score = GlobalData.PlayerManager.PlayerData.Score[id];
                                    // The displayed score starts at the highest carried score of
                                    // any player.
                                    if (LevelData.SCORE < GlobalData.PlayerManager.PlayerData.Score[id])
                                        LevelData.SCORE = GlobalData.PlayerManager.PlayerData.Score[id];
                                    UIData.SetScore(LevelData.SCORE, id);
                                    players[id].ScoreToNextWeaponUpgrade = 0;
                                    players[id].Multiplier = 1;
                                    players[id].RescueMultiplier = 1;
                                    players[id].ScoreToNextLife = GlobalData.PlayerManager.PlayerData.ScoreToNextLife[id];
                                    players[id].ScoreToNextBomb = GlobalData.PlayerManager.PlayerData.ScoreToNextBomb[id];
                                    players[id].WeaponUpgrade = 0;

                                    players[id].KillsToNextMultiplier = GlobalData.PlayerManager.PlayerData.KillCounter[id];

                                    players[id].OnLose += new Player.LoseHandler(Player_OnLose);
                                    players[id].OnDeath += new Player.DeathHandler(Player_OnDeath);
                                    players[id].OnChangeColor += new Player.ChangeColorHandler(Player_OnChangeColor);
                                    players[id].OnExplode += new Player.BombExpHandler(Player_OnExplode);

                                    // Single player tracks player 0 with camera 2. Otherwise
                                    // camera 2 follows a dummy at the midpoint of the two players,
                                    // where (P0 - P1) / 2 + P1 with P0 (100,0) and P1 (300,0)
                                    // gives (200,0), and cameras 0 and 1 follow each player.
                                    if (GlobalData.GameType == GameType.Single)
                                    {
                                        GlobalData.Camera[2].TrackingBody = players[0];
                                    }
                                    else
                                    {
                                        GlobalData.Camera[2].TrackingBody = LevelData.CameraDummy;
                                        LevelData.CameraDummy.Position = ((LevelData.Players.GameObjects[0].Position - LevelData.Players.GameObjects[1].Position) / 2f) + LevelData.Players.GameObjects[1].Position;

                                        GlobalData.Camera[0].TrackingBody = players[0];
                                        GlobalData.Camera[1].TrackingBody = players[1];
                                    }
                                }
                                break;
                            case "BRAIN":
                                GlobalFunctions.Read_TankChick(ti, name);
                                break;
                            case "EYE":
                                GlobalFunctions.Read_Eye(ti, name);
                                break;
                            case "EEYE":
                                GlobalFunctions.Read_EEye(ti, name);
                                break;
                            case "REPA":
                                GlobalFunctions.Read_Carrier(ti, name);
                                break;
                            case "ZOOMER":
                                GlobalFunctions.Read_Zoomer(ti, name);
                                break;
                            case "BLADE":
                                GlobalFunctions.Read_Blade(ti, name);
                                break;
                            case "UFO":
                                GlobalFunctions.Read_UFO(ti, name);
                                break;
                            case "PINCHER":
                                GlobalFunctions.Read_Pincher(ti, name);
                                break;
                            case "ELITE":
                                GlobalFunctions.Read_Elite(ti, name);
                                break;
                            case "GATE":
                                // Gates are not kept here; spawning reaches the level only through
                                // the OnSpawn handler.
                                Gate g = GlobalFunctions.Read_Gate(ti, name);
                                g.OnSpawn += new Gate.SpawnHandler(g_OnSpawn);
                                break;
                            case "DIALOG":
                                Dialog d = GlobalFunctions.Read_Dialog(ti);
                                DialogManager.AddDialog(d);
                                break;
                            case "TANKBOSS":
                                TankBoss tb = GlobalFunctions.Read_TankBoss(ti, name);
                                break;
                            case "SPIDERBOSS":
                                SpiderBoss spb = GlobalFunctions.Read_SpiderBoss(ti, name);
                                break;
                            case "MOTHERSHIP":
                                Mothership mb = GlobalFunctions.Read_Mothership(ti, name);
                                break;
                            case "GOAL":
                                Condition cond = GlobalFunctions.Read_Condition(ti, name);
                                // Goal conditions are added under their own order value.
                                LevelData.LevelGoal.AddCondition(cond, cond.Order);
                                break;
                            default:
                                break;
                        }

                    }
                    else if (i.GetType() == typeof(RectangleItem))
                    {
                        // Rectangle names are upper-cased before matching, unlike texture item
                        // names.
                        switch (name[1].ToUpper())
                        {
                            case "BORDER":
                                if (LevelData.Borders == null)
                                {
                                    // The border list is created only when the first border
                                    // appears, with room for 10.
                                    LevelData.Borders = new GameObjectList<Border>(10);
                                    LevelData.Borders.Initialize();
                                }
                                LevelData.Borders.AddObject().Initialize(name[0], ((RectangleItem)i).GetRectnage);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }

            // Runs once every list has been filled so that per-object boss and shield handlers can
            // attach.
            AddObjectEvents();

            #region Clear the Pools
            // These resource Close calls come after the level objects are built.
            BossesResource.getInstance.Close();
            BulletsResource.getInstance.Close();
            EnemiesResource.getInstance.Close();
            GEffectsResource.getInstance.Close();
            ParticlesResource.getInstance.Close();
            #endregion
        }

        /// <summary>
        /// Advances the level by one frame: music selection, ambient smoke, then LevelData.Update.
        /// </summary>
        public void Update(GameTime time)
        {
            #region Play the music track
            if (songCtr_ < SONG_REFRESH_DELAY)
            {
                // The frame that resets the counter adds no elapsed time, so checks come roughly
                // every SONG_REFRESH_DELAY plus one frame.
                songCtr_ += time.ElapsedGameTime.Milliseconds;
            }
            else
            {
                songCtr_ = 0;
                // The track is chosen from enemies per ten, so 37 enemies gives 3.
                int diff = LevelData.EnemyCount() / 10;
                SongsResource.SetNext(diff);
            }
            #endregion

            #region Ambient smoke
            if (LevelData.AMBIENTSMOKE)
            {
                if (ambCtr_ >= AMBIENTSPAWNDELAY)
                {
                    // Smoke appears at a random point up to 300 units outside the expanded bounds
                    // on each side.
                    LevelData.ParticleSystems[3].AddParticles(new Vector2(GlobalFunctions.RandomBetween(LevelData.Bounds[0].X - 300, LevelData.Bounds[1].X + 300), GlobalFunctions.RandomBetween(LevelData.Bounds[0].Y - 300, LevelData.Bounds[1].Y + 300)), 7f, ambientColor_);
                    ambCtr_ = 0;
                }
                else
                {
                    ambCtr_ += time.ElapsedGameTime.Milliseconds;
                }
            }
            #endregion

            LevelData.Update(time);
        }

        /// <summary>
        /// Draws the level for one camera, with dialogs drawn before the level and the active
        /// dialog's image laid over the result.
        /// </summary>
        public void Draw(SpriteBatch batch, int cameraID)
        {
            DialogManager.Draw(batch);

            if (LevelData.Lasers.Count > 0)
            {
                int c = cameraID;
                GraphicsDevice device = GlobalData.GraphicsDevice;


                // Lasers are drawn into their own target, cleared to black, so the Max blend
                // combines only laser light; the back buffer and Opaque blend are restored before
                // the level is drawn.
                device.SetRenderTarget(LightningBolt.lightningRT);
                device.Clear(ClearOptions.Target, Color.Black, 1, 0);
                device.BlendState = blendLaser_;
                device.RasterizerState = RasterizerState.CullNone;

                foreach (Laser l in LevelData.Lasers)
                {
                    l.GenerateTexture(c);
                }
                device.SetRenderTarget(null);
                device.BlendState = BlendState.Opaque;
            }

            LevelData.Draw(batch, cameraID);

            // The active dialog's render target is drawn over the finished frame at the origin.
            if (DialogManager.ActiveDialog != null)
            {
                batch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                batch.Draw(DialogManager.ActiveDialog.GetRT, Vector2.Zero, Color.White);
                batch.End();
            }
        }

        /// <summary>
        /// Read-only access to the same LevelData as the public field.
        /// </summary>
        public LevelData Data
        { get { return LevelData; } }
    }
}
