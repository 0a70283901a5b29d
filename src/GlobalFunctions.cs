/*
 * Turns GLEED2D level items into game objects, spawns gate enemies during play, and supplies math,
 * collision and text-drawing helpers. Each Read_ method takes a TextureItem and its split name,
 * creates any GameObjectList it needs on GameData.LEVEL.LevelData if that list is still null,
 * takes an object with AddObject and copies custom properties onto it, often through SetObjProps.
 * Read_Gate turns linked items into GateSpawn records through Read_Spawn, and the Spawn_ methods
 * later apply those records to new list objects placed by CalculateSpawnPosition.
 * FindIntersectionLineAABB works in static scratch buffers that every call overwrites, and the
 * generic SetObjColor keeps a red and blue count on each list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.AI;
using ThirtySevenDaysToDie.Objects.Bosses.Mothership;
using ThirtySevenDaysToDie.Objects.Bosses.SpiderBoss;
using ThirtySevenDaysToDie.Objects.Bosses.TankBoss;
using ThirtySevenDaysToDie.Objects.Enemies;
using ThirtySevenDaysToDie.Objects.Gates;
using ThirtySevenDaysToDie.Objects.Player_Object;
using GLEED2D;
using ThirtySevenDaysToDie.Objects;
using ThirtySevenDaysToDie.UI;
using ThirtySevenDaysToDie.GamePlay;
using ThirtySevenDaysToDie.Objects.Bullets;

namespace ThirtySevenDaysToDie
{
    public static class GlobalFunctions
    {
        /// <summary>
        /// Four box edges, each stored as a start point and an end point, filled by
        /// FindIntersectionLineAABB in the order top, right, bottom, left.
        /// </summary>
        private static Vector2[,] borders = new Vector2[4, 2];
        /// <summary>
        /// Scratch buffer for the crossings found on those edges. Each call writes at most four
        /// entries, one per edge. Entries past intersectionsLen still hold values from earlier
        /// calls.
        /// </summary>
        private static Vector2[] intersections = new Vector2[5];
        /// <summary>
        /// Count of valid entries in intersections for the current call. It is reset to zero at the
        /// start of each FindIntersectionLineAABB.
        /// </summary>
        private static int intersectionsLen = 0;
        /// <summary>
        /// Top-left corner of the box under test, rewritten on every call.
        /// </summary>
        private static Vector2 min;
        /// <summary>
        /// Bottom-right corner of the box under test, found as position plus size.
        /// </summary>
        private static Vector2 max;

        // GLEED2D reading

        public static string[] GetObjectName(Item item)
        {
            item.Name.ToUpper();
            // The name is split on '_' and every segment but the first is upper-cased, because the
            // loop starts at 1. For example "Eye_x_r" becomes ["Eye", "X", "R"].
            string[] name = item.Name.Split('_');
            for (int i = 1; i < name.Length; i++)
                name[i] = name[i].ToUpper();
            return name;
        }

        /// <summary>
        /// In single play this always returns player 0. In multiplayer it picks index 0 or 1 at
        /// random. If that player is not alive it switches to the other one, without checking
        /// whether that one is alive.
        /// </summary>
        public static Player SelectRandomPlayer()
        {
            int index = 0;
            if (GlobalData.GameType == GameType.Multiplayer)
            {
                // Next(0, 2) yields 0 or 1, because the upper bound is exclusive.
                index = GlobalData.RND.Next(0, 2);
                if (!GameData.LEVEL.LevelData.Players.GameObjects[index].isAlive)
                    index = 1 - index;
            }
            return GameData.LEVEL.LevelData.Players.GameObjects[index];
        }

        /// <summary>
        /// Creates a TankChick from a placed level item. The TankChick list and the shared enemy
        /// projectile list are created only if they are still missing, so whichever reader runs
        /// first in a level fixes their capacity. If AddObject returns null, no object is made and
        /// the item's properties are ignored.
        /// </summary>
        public static void Read_TankChick(TextureItem item, string[] args)
        {
            if (GameData.LEVEL.LevelData.TankChicks == null)
            {
                // Capacity here is 50. Read_Spawn creates this list with 30 and Read_Mothership
                // with 10, and the first of these to run decides the size.
                GameData.LEVEL.LevelData.TankChicks = new GameObjectList<TankChick>(50);
                GameData.LEVEL.LevelData.TankChicks.Initialize();
            }
            if (GameData.LEVEL.LevelData.EnemyProjectiles == null)
            {
                GameData.LEVEL.LevelData.EnemyProjectiles = new GameObjectList<ProjectileB>(300);
                GameData.LEVEL.LevelData.EnemyProjectiles.Initialize();
            }
            // A null result means the list gave out no object, so nothing is spawned for this
            // item.
            TankChick g = GameData.LEVEL.LevelData.TankChicks.AddObject();
            if (g == null)
                return;
            // The color comes from the last name segment through SetObjColor, otherwise it is
            // random. Position and rotation are taken straight from the editor item.
            g.Initialize(SetObjColor(args), item.Position, item.Rotation);
            g.Name = args[0];
            // The common keys HP, SPEED, PATH, WANDER, CHASE and SCORE are applied by SetObjProps
            // before the weapon keys below.
            SetObjProps(g, item);
            // Keys are matched without regard to case. Values go through ToString and Int32.Parse,
            // so text such as "1.5" throws FormatException and stops the level load. Keys that
            // match nothing are ignored.
            foreach (string key in item.CustomProperties.Keys)
            {
                if (key.ToUpper() == "SHOOTDELAY")
                    g.SHOOTDELAY = Int32.Parse(item.CustomProperties[key].value.ToString()) ;
                else if (key.ToUpper() == "COOLDOWN")
                    g.COOLDOWN = Int32.Parse(item.CustomProperties[key].value.ToString()) ;
                else if (key.ToUpper() == "FIRETIME")
                    g.FIRETIME = Int32.Parse(item.CustomProperties[key].value.ToString()) ;
                else if (key.ToUpper() == "BULLETSPEED")
                    g.BULLETSPEED = Int32.Parse(item.CustomProperties[key].value.ToString()) ;
                else if (key.ToUpper() == "BULLETLIFE")
                    g.BULLETLIFE = Int32.Parse(item.CustomProperties[key].value.ToString()) ;
            }
        }

        /// <summary>
        /// Same pattern as Read_TankChick, for Elite objects with a 10-slot list. Unlike TankChick,
        /// Elite.Initialize takes no color.
        /// </summary>
        public static void Read_Elite(TextureItem item, string[] args)
        {
            if (GameData.LEVEL.LevelData.Elites == null)
            {
                GameData.LEVEL.LevelData.Elites = new GameObjectList<Elite>(10);
                GameData.LEVEL.LevelData.Elites.Initialize();
            }
            if (GameData.LEVEL.LevelData.EnemyProjectiles == null)
            {
                GameData.LEVEL.LevelData.EnemyProjectiles = new GameObjectList<ProjectileB>(300);
                GameData.LEVEL.LevelData.EnemyProjectiles.Initialize();
            }
            Elite g = GameData.LEVEL.LevelData.Elites.AddObject();
            if (g == null)
                return;
            g.Initialize(item.Position, item.Rotation);
            g.Name = args[0];
            SetObjProps(g, item);
            // Weapon timings and bullet settings overwrite the values the Elite had after
            // Initialize. A missing key leaves that value unchanged.
            foreach (string key in item.CustomProperties.Keys)
            {
                if (key.ToUpper() == "SHOOTDELAY")
                    g.SHOOTDELAY = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "COOLDOWN")
                    g.COOLDOWN = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "FIRETIME")
                    g.FIRETIME = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "BULLETSPEED")
                    g.BULLETSPEED = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "BULLETLIFE")
                    g.BULLETLIFE = Int32.Parse(item.CustomProperties[key].value.ToString());
            }
        }

        /// <summary>
        /// Creates an Eye in a 100-slot list, with a color taken from its name and only the common
        /// properties. No projectile list is created for it here.
        /// </summary>
        public static void Read_Eye(TextureItem item, string[] args)
        {
            if (GameData.LEVEL.LevelData.Eyes == null)
            {
                GameData.LEVEL.LevelData.Eyes = new GameObjectList<Eye>(100);
                GameData.LEVEL.LevelData.Eyes.Initialize();
            }
            Eye g = GameData.LEVEL.LevelData.Eyes.AddObject();
            if (g == null)
                return;
            g.Initialize(SetObjColor(args), item.Position, item.Rotation);
            g.Name = args[0];
            SetObjProps(g, item);
        }

        /// <summary>
        /// Same as Read_Eye for EliteEye objects, which have their own 100-slot list.
        /// </summary>
        public static void Read_EEye(TextureItem item, string[] args)
        {
            if (GameData.LEVEL.LevelData.EliteEyes == null)
            {
                GameData.LEVEL.LevelData.EliteEyes = new GameObjectList<EliteEye>(100);
                GameData.LEVEL.LevelData.EliteEyes.Initialize();
            }
            EliteEye g = GameData.LEVEL.LevelData.EliteEyes.AddObject();
            if (g == null)
                return;
            g.Initialize(SetObjColor(args), item.Position, item.Rotation);
            g.Name = args[0];
            SetObjProps(g, item);
        }

        /// <summary>
        /// Creates a Carrier and also makes sure the Swarmer list stored in Spawns exists.
        /// Read_Zoomer creates and uses that same list.
        /// </summary>
        public static void Read_Carrier(TextureItem item, string[] args)
        {
            if (GameData.LEVEL.LevelData.Carriers == null)
            {
                GameData.LEVEL.LevelData.Carriers = new GameObjectList<Carrier>(10);
                GameData.LEVEL.LevelData.Carriers.Initialize();
            }
            if (GameData.LEVEL.LevelData.Spawns == null)
            {
                GameData.LEVEL.LevelData.Spawns = new GameObjectList<Swarmer>(100);
                GameData.LEVEL.LevelData.Spawns.Initialize();
            }
            Carrier g = GameData.LEVEL.LevelData.Carriers.AddObject();
            if (g == null)
                return;
            g.Initialize(SetObjColor(args), item.Position, item.Rotation);
            g.Name = args[0];
            SetObjProps(g, item);
            foreach (string key in item.CustomProperties.Keys)
            {
                // REPOS and SPAWNS are two names for the same value. If both keys are present, the
                // one enumerated last wins.
                if (key.ToUpper() == "REPOS" || key.ToUpper() == "SPAWNS")
                    g.REPOS = Int32.Parse(item.CustomProperties[key].value.ToString());
            }
        }

        /// <summary>
        /// Like Read_Carrier but for a Zoomer. Zoomer.Initialize takes the position before the
        /// color and no rotation.
        /// </summary>
        public static void Read_Zoomer(TextureItem item, string[] args)
        {
            if (GameData.LEVEL.LevelData.Zoomers == null)
            {
                GameData.LEVEL.LevelData.Zoomers = new GameObjectList<Zoomer>(10);
                GameData.LEVEL.LevelData.Zoomers.Initialize();
            }
            if (GameData.LEVEL.LevelData.Spawns == null)
            {
                GameData.LEVEL.LevelData.Spawns = new GameObjectList<Swarmer>(100);
                GameData.LEVEL.LevelData.Spawns.Initialize();
            }
            Zoomer g = GameData.LEVEL.LevelData.Zoomers.AddObject();
            if (g == null)
                return;
            // The argument order here is position then color, the reverse of Carrier and Eye.
            g.Initialize(item.Position, SetObjColor(args));
            g.Name = args[0];
            SetObjProps(g, item);
            foreach (string key in item.CustomProperties.Keys)
            {
                if (key.ToUpper() == "REPOS" || key.ToUpper() == "SPAWNS")
                    g.REPOS = Int32.Parse(item.CustomProperties[key].value.ToString());
            }
        }

        /// <summary>
        /// Creates a Blade from the item's position alone. No color or rotation is passed on.
        /// </summary>
        public static void Read_Blade(TextureItem item, string[] args)
        {
            if (GameData.LEVEL.LevelData.Blades == null)
            {
                // Capacity here is 100. Read_Spawn creates this list with 40 and Read_Mothership
                // with 20, and the first one to run in a level decides the size.
                GameData.LEVEL.LevelData.Blades = new GameObjectList<Blade>(100);
                GameData.LEVEL.LevelData.Blades.Initialize();
            }
            Blade g = GameData.LEVEL.LevelData.Blades.AddObject();
            if (g == null)
                return;
            g.Initialize(item.Position);
            g.Name = args[0];
            SetObjProps(g, item);
        }

        /// <summary>
        /// Creates a UFO with a color taken from its name. The editor rotation is not passed to it.
        /// </summary>
        public static void Read_UFO(TextureItem item, string[] args)
        {
            if (GameData.LEVEL.LevelData.UFOs == null)
            {
                GameData.LEVEL.LevelData.UFOs = new GameObjectList<UFO>(50);
                GameData.LEVEL.LevelData.UFOs.Initialize();
            }
            UFO g = GameData.LEVEL.LevelData.UFOs.AddObject();
            if (g == null)
                return;
            g.Initialize(item.Position, SetObjColor(args));
            g.Name = args[0];
            SetObjProps(g, item);
        }

        /// <summary>
        /// Creates a Pincher, which is made of separate Head and Body objects that each take
        /// properties.
        /// </summary>
        public static void Read_Pincher(TextureItem item, string[] args)
        {
            if (GameData.LEVEL.LevelData.Pinchers == null)
            {
                GameData.LEVEL.LevelData.Pinchers = new GameObjectList<Pincher>(20);
                GameData.LEVEL.LevelData.Pinchers.Initialize();
            }
            Pincher p = GameData.LEVEL.LevelData.Pinchers.AddObject();
            if (p == null)
            return;
            // Pincher.Initialize gets position and rotation but no color.
            p.Initialize(item.Position, item.Rotation);
            p.Name = args[0];
            // The same item properties go to both parts, so HP, SPEED and SCORE apply to the head
            // and the body. A PATH key gives each part its own PathTracing, because Read_Path
            // builds a new one per call.
            SetObjProps(p.Head, item);
            SetObjProps(p.Body, item);
        }
        
        /// <summary>
        /// Builds the player list from one spawn item and returns the players it created. The list
        /// is replaced on every call and holds one or two slots depending on game type. In
        /// multiplayer the players stand 50 units left and right of the item. Player one is red and
        /// player two is blue.
        /// </summary>
        public static Player[] Read_Players(TextureItem item, string [] args)
        {
            // Every game type other than Multiplayer gets a single player.
            bool doubleSpawns = GlobalData.GameType == GameType.Multiplayer;

            if (!doubleSpawns)
                GameData.LEVEL.LevelData.Players = new GameObjectList<Player>(1);
            else
            //could be made with just one list
                GameData.LEVEL.LevelData.Players = new GameObjectList<Player>(2);
            Player p1 = new Player(0);
            // The player is built with its index and placed straight into slot 0 of the list,
            // rather than taken through AddObject.
            GameData.LEVEL.LevelData.Players.Initialize(0, p1);
            // Example: with the item at (400, 300) in multiplayer, player one starts at (350, 300)
            // and player two at (450, 300).
            p1.Initialize(doubleSpawns ? item.Position - new Vector2(50, 0) : item.Position, item.Rotation);
            foreach (string key in item.CustomProperties.Keys)
            {
                if (key.ToUpper() == "LIVES")
                {
                    p1.Lives = Int32.Parse(item.CustomProperties[key].value.ToString());
                    // LIVES and BOMBS also update UI slot 0 right away, so the display matches the
                    // parsed value.
                    UIData.SetLives(p1.Lives, 0);
                
                }
                else if (key.ToUpper() == "BOMBS")
                {
                    p1.Bombs = Int32.Parse(item.CustomProperties[key].value.ToString());
                    UIData.SetBombs(p1.Bombs,0);
                }
                else if (key.ToUpper() == "GUNUPGRADE" || key.ToUpper() == "GUNSUPGRADE")
                    Player.GUNUPGRADE = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "BOMBUPGRADE" || key.ToUpper() == "BOMBSUPGRADE")
                    Player.BOMBUPGRADE = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "LIVEUPGRADE" || key.ToUpper() == "LIVESUPGRADE")
                    Player.LIVESUPGRADE = Int32.Parse(item.CustomProperties[key].value.ToString());
            }
            p1.ObjectColor = ObjectColor.red;
            // Spawn runs before SetObjProps, so HP or SPEED keys on the item are applied after the
            // player has spawned.
            p1.Spawn();
            SetObjProps(p1, item);
            //Second spawn
            if (doubleSpawns)
            {
                    Player p2 = new Player(1);
                    // Player two goes straight into slot 1 of the two-slot list.
                    GameData.LEVEL.LevelData.Players.Initialize(1, p2);
                    p2.Initialize(item.Position + new Vector2(50, 0), item.Rotation);
                    // In ColorLock mode player two keeps the lives and bombs it had after
                    // Initialize, and UI slot 1 is not set here. In every other mode it copies
                    // player one's counts and updates slot 1.
                    if (GlobalData.MultiplayerMode != MultiplayerMode.ColorLock)
                    {
                        p2.Lives = p1.Lives;
                        UIData.SetLives(p2.Lives,1);
                        p2.Bombs = p1.Bombs;
                        UIData.SetBombs(p2.Bombs,1);
                    }
                    p2.ObjectColor = ObjectColor.blue;
                    p2.Spawn();
                    SetObjProps(p2, item);
                    return new Player[] { p1, p2 };
            }
            return new Player[] { p1 };
        }

        /// <summary>
        /// Creates a Gate and fills its spawn list. Every property whose value is a TextureItem
        /// becomes a GateSpawn through Read_Spawn, whatever its key is called. The other properties
        /// are matched by name. Returns null when AddObject gives no gate.
        /// </summary>
        public static Gate Read_Gate(TextureItem item, string[] args)
        {
            if (GameData.LEVEL.LevelData.Gates == null)
            {
                // Capacity here is 50. Read_Mothership creates this list with only 4 if it runs
                // first.
                GameData.LEVEL.LevelData.Gates = new GameObjectList<Gate>(50);
                GameData.LEVEL.LevelData.Gates.Initialize();
            }
            Gate g = GameData.LEVEL.LevelData.Gates.AddObject();
            if (g == null)
                return null;
            g.Initialize(item.Position);
            g.Name = args[0];
            foreach (CustomProperty c in item.CustomProperties.Values)
            {
                // Properties with a null value are skipped before any type test.
                if (c.value == null)
                    continue;
                // The type test comes before the name tests, so a linked item is read as a spawn
                // even under a key such as INTERVAL.
                if (c.value.GetType() == typeof(TextureItem))
                    g.Spawns.Add(Read_Spawn((TextureItem)c.value));
                else if (c.name.ToUpper() == "INTERVAL")
                    g.Interval = Int32.Parse(c.value.ToString()) * 1000; //from sec to ms
                else if (c.name.ToUpper() == "TIMER")
                    g.Timer = Int32.Parse(c.value.ToString()) * 1000; //from sec to ms
                else if (c.name.ToUpper() == "CHANCE")
                    g.Chance = float.Parse(c.value.ToString());
            }
            return g;
        }

        /// <summary>
        /// Collects a start time and the speech lines of a dialog item. START is given in seconds
        /// and stored in milliseconds, and without it the dialog starts at 0. Every key that
        /// contains SPEECH adds its text, in the order the property dictionary enumerates keys. Any
        /// number inside the key has no effect on that order.
        /// </summary>
        public static Dialog Read_Dialog(TextureItem item)
        {
            int start = 0;
            List<string> sp = new List<string>();
            foreach (string key in item.CustomProperties.Keys)
            {
                if (key.ToUpper() == "START")
                    start = Int32.Parse(item.CustomProperties[key].value.ToString()) * 1000; //from sec to ms
                else if (key.ToUpper().Contains("SPEECH"))
                    sp.Add(item.CustomProperties[key].value.ToString());
            }
            // The Dialog gets the start time and the collected lines. The list is empty when the
            // item has no SPEECH keys.
            return new Dialog(start, sp);
        }

        /// <summary>
        /// Creates a TankBoss from a placed item. It ensures the boss, projectile, mega bomb and
        /// ball lists exist. It reads SIZE first, because Initialize needs the setup type, then
        /// scans every property again to override the boss's defaults. Health, paths, wandering and
        /// score are handled here directly, and SetObjProps is not called.
        /// </summary>
        public static TankBoss Read_TankBoss(TextureItem item, string[] args)
        {
            if (GameData.LEVEL.LevelData.TankBosses == null)
            {
                GameData.LEVEL.LevelData.TankBosses = new GameObjectList<TankBoss>(2);
                GameData.LEVEL.LevelData.TankBosses.Initialize();
            }
            if (GameData.LEVEL.LevelData.EnemyProjectiles == null)
            {
                GameData.LEVEL.LevelData.EnemyProjectiles = new GameObjectList<ProjectileB>(300);
                GameData.LEVEL.LevelData.EnemyProjectiles.Initialize();
            }
            if (GameData.LEVEL.LevelData.MegaBombs == null)
            {
                GameData.LEVEL.LevelData.MegaBombs = new GameObjectList<MegaBomb>(2);
                GameData.LEVEL.LevelData.MegaBombs.Initialize();
            }
            if (GameData.LEVEL.LevelData.Balls == null)
            {
                GameData.LEVEL.LevelData.Balls = new GameObjectList<Ball>(100);
                GameData.LEVEL.LevelData.Balls.Initialize();
            }
            //first parse SIZE
            TankBossSetup type = TankBossSetup.standard;
            // SIZE is cast straight to TankBossSetup, so any integer is accepted, even one with no
            // named member.
            foreach (string key in item.CustomProperties.Keys)
                if (key.ToUpper() == "SIZE")
                    type = (TankBossSetup)Int32.Parse(item.CustomProperties[key].value.ToString());
            TankBoss t = GameData.LEVEL.LevelData.TankBosses.AddObject();
            if (t == null)
                return null;
            // args[0], the first name segment, is passed to Initialize as the boss name.
            t.Initialize(args[0],item.Position, type);
            // The chain stops at the first match. Exact names are tested before the substring
            // tests for PATH, DIALOG and WANDER, so any other key that contains PATH is read as a
            // path item.
            foreach (string key in item.CustomProperties.Keys)
            {
                //this is pretty dumb. could be optimized but parsing only little less than 100 values every level load is not a problem
                if (key.ToUpper() == "BOMBCD")
                    t.BOMBCD = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "BOMPLANTCD")
                    t.BOMPLANTBCD = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "CHARGECD")
                    t.CHARGECD = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "CHARGESPEED")
                    t.CHARGESPEED = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "GUN_COOLDOWN")
                    t.GUN_COOLDOWN = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "GUN_FIRETIME")
                    t.GUN_FIRETIME = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "GUN_SHOOTDELAY")
                    t.GUN_SHOOTDELAY = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "GUN_ROTATESPEED")
                    t.GUN_ROTATESPEED = float.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "SHIELD_ROTATESPEED")
                    t.SHIELD_ROTATESPEED = float.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "BODY_HP")
                    t.HPMax = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "GUN_HP")
                    t.GUN_HP = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "SHIELD_HP")
                    t.SHIELD_HP = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper().Contains("PATH"))
                    t.Components.AIComponent.AddPath(Read_Path((PathItem)item.CustomProperties[key].value));
                else if (key.ToUpper().Contains("DIALOG"))
                { //This is _n
                    // The phase number is the text after the first underscore, so DIALOG_2 is read
                    // as phase 2. A key with a value but no underscore throws
                    // IndexOutOfRangeException. A null value is skipped.
                    if (item.CustomProperties[key].value != null)
                    t.AddDialog((GameObjectPhase)Int32.Parse(key.Split('_')[1]),Read_Dialog((TextureItem)item.CustomProperties[key].value));
                }
                else if (key.ToUpper().Contains("WANDER"))
                    t.Components.AIComponent.isWondering = Boolean.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "BULLETSPEED")
                    t.GUN_BULLETSPEED = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "BULLETLIFE")
                    t.GUN_BULLETLIFE = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "SCORE")
                    t.SCORE = Int32.Parse(item.CustomProperties[key].value.ToString());
            }
            // A null return from this method means only that the TankBoss list had no free object.
            return t;
        }

        /// <summary>
        /// Creates the SpiderBoss, whose list is created with a single slot. Unlike the other boss
        /// readers, it copies every property before Initialize runs. Paths go into its Path list
        /// rather than into an AI component. BULLETSPEED and BULLETLIFE set the eye gun's bullets.
        /// </summary>
        public static SpiderBoss Read_SpiderBoss(TextureItem item, string[] args)
        {
            if (GameData.LEVEL.LevelData.SpiderBoss == null)
            {
                GameData.LEVEL.LevelData.SpiderBoss = new GameObjectList<SpiderBoss>(1);
                GameData.LEVEL.LevelData.SpiderBoss.Initialize();
            }
            if (GameData.LEVEL.LevelData.EnemyProjectiles == null)
            {
                GameData.LEVEL.LevelData.EnemyProjectiles = new GameObjectList<ProjectileB>(300);
                GameData.LEVEL.LevelData.EnemyProjectiles.Initialize();
            }
            if (GameData.LEVEL.LevelData.Webs == null)
            {
                GameData.LEVEL.LevelData.Webs = new GameObjectList<Web>(100);
                GameData.LEVEL.LevelData.Webs.Initialize();
            }
            if (GameData.LEVEL.LevelData.Torpedos == null)
            {
                GameData.LEVEL.LevelData.Torpedos = new GameObjectList<Torpedo>(50);
                GameData.LEVEL.LevelData.Torpedos.Initialize();
            }
            // With one slot, a second spider item in the same level gets null here, and the method
            // returns null.
            SpiderBoss s = GameData.LEVEL.LevelData.SpiderBoss.AddObject();
            if (s == null)
                return null;
            foreach (string key in item.CustomProperties.Keys)
            {
                // Each key that contains PATH appends one more PathTracing, in the order the keys
                // are enumerated.
                if (key.ToUpper().Contains("PATH"))
                    s.Path.Add((PathTracing)Read_Path((PathItem)item.CustomProperties[key].value));
                else if (key.ToUpper().Contains("DIALOG"))
                { //This is _n
                    // Dialog keys follow the DIALOG_n form, where the number after the first
                    // underscore is the phase, as in Read_TankBoss.
                    if (item.CustomProperties[key].value != null)
                        s.AddDialog((GameObjectPhase)Int32.Parse(key.Split('_')[1]), Read_Dialog((TextureItem)item.CustomProperties[key].value));
                }
                else if (key.ToUpper() == "WEBSHOOTDELAY_PHASE1")
                    s.WEBSHOOTDELAY_PHASE1 = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "WEBSHOOTDELAY_PHASE2")
                    s.WEBSHOOTDELAY_PHASE2 = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "CHASECD")
                    s.CHASECD = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "PREFIREWEBCD")
                    s.PREFIREWEBCD = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "SPINFIREWEBDURATION_PHASE3")
                    s.SPINFIREWEBDURATION_PHASE3 = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "WEBSHOOTINTERVAL_PHASE3")
                    s.WEBSHOOTINTERVAL_PHASE3 = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "BOUNCEVELOCITY")
                    s.BOUNCEVELOCITY = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "BOUNCEDURATION")
                    s.BOUNCEDURATION = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "EYE_COOLDOWN")
                    s.EYE_COOLDOWN = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "EYE_FIRETIME")
                    s.EYE_FIRETIME = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "EYE_SHOOTDELAY")
                    s.EYE_SHOOTDELAY = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "HORN_MISSILEDELAY_PHASE1")
                    s.HORN_MISSILEDELAY_PHASE1 = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "HORN_MISSILEDELAY_PHASE2")
                    s.HORN_MISSILEDELAY_PHASE2 = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "HEAD_HP")
                    s.HEAD_HP = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "EYE_HP")
                    s.EYE_HP = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "HORN_HP")
                    s.HORN_HP = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "SHIELD_HP")
                    s.SHIELD_HP = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "TORPEDO_DAMAGE")
                    s.TORPEDO_DAMAGE = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "TORPEDO_ACTIVATIONDELAY")
                    s.TORPEDO_ACTIVATIONDELAY = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "BULLETSPEED")
                    s.EYE_BULLETSPEED = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "BULLETLIFE")
                    s.EYE_BULLETLIFE = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "SCORE")
                    s.SCORE = Int32.Parse(item.CustomProperties[key].value.ToString());
            }
            // Initialize runs only after every property has been copied, using the item's
            // position. The name is set afterwards.
            s.Initialize(item.Position);
            s.Name = args[0];
            return s;
        }

        /// <summary>
        /// Creates the Mothership and ensures lists exist for projectiles, gates, elites, blades,
        /// pinchers, UFOs, balls and tank chicks. Each list is created only if no earlier item made
        /// it, so the capacities written here, such as 4 gates, apply only when the mothership is
        /// read first. Properties are copied after Initialize, and Ini is called once they are all
        /// set.
        /// </summary>
        public static Mothership Read_Mothership(TextureItem item, string[] args)
        {
            if (GameData.LEVEL.LevelData.Mothership == null)
            {
                GameData.LEVEL.LevelData.Mothership = new GameObjectList<Mothership>(1);
                GameData.LEVEL.LevelData.Mothership.Initialize();
            }
            if (GameData.LEVEL.LevelData.EnemyProjectiles == null)
            {
                GameData.LEVEL.LevelData.EnemyProjectiles = new GameObjectList<ProjectileB>(300);
                GameData.LEVEL.LevelData.EnemyProjectiles.Initialize();
            }
            if (GameData.LEVEL.LevelData.Gates == null)
            {
                GameData.LEVEL.LevelData.Gates = new GameObjectList<Gate>(4);
                GameData.LEVEL.LevelData.Gates.Initialize();
            }
            if (GameData.LEVEL.LevelData.Elites == null)
            {
                GameData.LEVEL.LevelData.Elites = new GameObjectList<Elite>(10);
                GameData.LEVEL.LevelData.Elites.Initialize();
            }
            if (GameData.LEVEL.LevelData.Blades == null)
            {
                GameData.LEVEL.LevelData.Blades = new GameObjectList<Blade>(20);
                GameData.LEVEL.LevelData.Blades.Initialize();
            }
            if (GameData.LEVEL.LevelData.Pinchers == null)
            {
                GameData.LEVEL.LevelData.Pinchers = new GameObjectList<Pincher>(20);
                GameData.LEVEL.LevelData.Pinchers.Initialize();
            }
            if (GameData.LEVEL.LevelData.UFOs == null)
            {
                GameData.LEVEL.LevelData.UFOs = new GameObjectList<UFO>(10);
                GameData.LEVEL.LevelData.UFOs.Initialize();
            }
            if (GameData.LEVEL.LevelData.Balls == null)
            {
                GameData.LEVEL.LevelData.Balls = new GameObjectList<Ball>(50);
                GameData.LEVEL.LevelData.Balls.Initialize();
            }
            if (GameData.LEVEL.LevelData.TankChicks == null)
            {
                GameData.LEVEL.LevelData.TankChicks = new GameObjectList<TankChick>(10);
                GameData.LEVEL.LevelData.TankChicks.Initialize();
            }
            // The Mothership list is created with one slot, so a second mothership item gets null
            // and the method returns null.
            Mothership s = GameData.LEVEL.LevelData.Mothership.AddObject();
            if (s == null)
                return null;
            s.Initialize(item.Position);
            s.Name = args[0];
            foreach (string key in item.CustomProperties.Keys)
            {
                if (key.ToUpper().Contains("PATH"))
                {
                    // Here a null path value is skipped instead of being passed to Read_Path.
                    if (item.CustomProperties[key].value != null)
                    s.Path.Add((PathTracing)Read_Path((PathItem)item.CustomProperties[key].value));
                }
                else if (key.ToUpper().Contains("DIALOG"))
                { //This is _n
                    // The phase is taken from the key's second '_' segment, as in the other boss
                    // readers.
                    if (item.CustomProperties[key].value != null)
                    s.AddDialog((GameObjectPhase)Int32.Parse(key.Split('_')[1]), Read_Dialog((TextureItem)item.CustomProperties[key].value));
                }
                else if (key.ToUpper() == "BULLETSPEED")
                    s.GUN_BULLETSPEED = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "BULLETLIFE")
                    s.GUN_BULLETLIFE = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "EYE_HITPOINTS")
                    s.HITPOINTS = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "LASERDELAY_PHASE1")
                    s.LASERDELAY_PHASE1 = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "LASERFIRETIME_PHASE1")
                    s.LASERFIRETIME_PHASE1 = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "LASERPREPARE_PHASE1")
                    s.LASERPREPARE_PHASE1 = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "LASERDELAY_PHASE3")
                    s.LASERDELAY_PHASE3 = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "LASERPREPARE_PHASE3")
                    s.LASERPREPARE_PHASE3 = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "LASERROTATIONSPEED_PHASE1")
                    s.LASERROTATIONSPEED_PHASE1 = float.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "LASERROTATIONSPEED_PHASE3")
                    s.LASERROTATIONSPEED_PHASE3 = float.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "SHIELDGROWDELAY")
                    s.SHIELDGROWDELAY = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "SHIELDGROWTIME")
                    s.SHIELDGROWTIME = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "SHIELDDIMINISHTIME")
                    s.SHIELDDIMINISHTIME = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "P3_SPAWNINTERVAL")
                    s.P3_SPAWNINTERVAL = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "P2_ROTATIONSPEED")
                    s.P2_ROTATIONSPEED = float.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "P2_ROTATIONTIME")
                    s.P2_ROTATIONTIME = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "P3_ROTATIONSPEED")
                    s.P3_ROTATIONSPEED = float.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "P3_ROTATIONTIME")
                    s.P3_ROTATIONTIME = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "P3_FIREROTINT")
                    s.P3_FIREROTINT = float.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "P3_FIRECYCLETIME")
                    s.P3_FIRECYCLETIME = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "P3_FIREDELAY")
                    s.P3_FIREDELAY = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "GUNPREPARATION")
                    s.GUNPREPARATION = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "GUN_HITPOINTS")
                    s.GUN_HITPOINTS = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "SCORE")
                    s.SCORE = Int32.Parse(item.CustomProperties[key].value.ToString());
            }
            // Ini runs after every property assignment above, as the last step before the boss is
            // returned.
            s.Ini();
            return s;
        }

        /// <summary>
        /// Builds a level Condition. The third name segment picks the ConditionType, and an unknown
        /// word throws with that word in the message. BRANCH and ARG default to empty text, ORDER
        /// to 0 and MESSAGE to null.
        /// </summary>
        public static Condition Read_Condition(TextureItem item, string[] args)
        {
            string arg = "";
            string branch = "";
            int counter = 0;
            int order = 0;
            string message = null;
            string condmessage = null;
            ConditionType t = ConditionType.None;
            // The switch upper-cases its input, so "killsatisfy" also gives KillCountSatisfied.
            switch (args[2].ToUpper())
            {
                case "TIMERSATISFY":
                    t = ConditionType.TimerSatisfied;
                    break;
                case "TIMERFAIL":
                    t = ConditionType.TimerFailed;
                    break;
                case "KILLSATISFY":
                    t = ConditionType.KillCountSatisfied;
                    break;
                case "KILLNAMEDSATISFY":
                    t = ConditionType.KillNamedSatisfied;
                    break;
                case "ENEMIESALIVESATISFY":
                    t = ConditionType.EnemiesAliveSatisfied;
                    break;
                case "ENEMIESALIVEFAIL":
                    t = ConditionType.EnemiesAliveFailed;
                    break;
                case "KILLTYPESATISFY":
                    t = ConditionType.KillTypeSatisfied;
                    break;
                case "RESCUESATISFY":
                    t = ConditionType.RescueSatisfied;
                    break;
                default:
                    throw new Exception("Unknown condition (make sure you replace WIN with SATISFY): " + args[2].ToUpper());
            }
            foreach (string key in item.CustomProperties.Keys)
            {
                if (key.ToUpper() == "BRANCH")
                    branch = item.CustomProperties[key].value.ToString();
                else if (key.ToUpper() == "COUNTER")
                    counter = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "MESSAGE")
                    message = item.CustomProperties[key].value.ToString();
                else if (key.ToUpper() == "ARG")
                    arg = item.CustomProperties[key].value.ToString();
                else if (key.ToUpper() == "ORDER")
                    order = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "CONDITIONMESSAGE")
                    condmessage = item.CustomProperties[key].value.ToString();
            }
	        if (t == ConditionType.None)
                throw new Exception("Incorrect condition type!");
            Condition c = new Condition(t,branch,order);
            // A COUNTER of 0, or no COUNTER key at all, leaves the Condition's own counter
            // unchanged.
            if(counter!=0)
                c.Counter = counter;
            // Message and Argument are always assigned. A missing MESSAGE sets Message to null,
            // and a missing ARG sets Argument to empty text.
            c.Message = message;
            c.Argument = arg;
            // ConditionMessage is set only when the key was present, so otherwise the Condition
            // keeps its own value.
            if(condmessage!=null)
                c.ConditionMessage = condmessage;
            return c;
        }

        /// <summary>
        /// Turns a gate's linked item into a GateSpawn. The item name is upper-cased and split on
        /// '_'. The third segment selects the enemy kind, which is stored as a one-letter code in
        /// Type, and the lists that kind needs are created if missing. An unknown kind throws. The
        /// properties then fill the spawn's settings, and the numeric ones that must be positive
        /// are checked as they are read.
        /// </summary>
        private static GateSpawn Read_Spawn(TextureItem item)
        {
            // The name needs at least three segments, or name[2] throws IndexOutOfRangeException.
            // For example, X_1_EYE selects the Eye kind.
            string[] name = item.Name.ToUpper().Split('_');
            GateSpawn g = new GateSpawn();
            // TB and TANKBOSS select the same kind, and so do REPA and CARRIER.
            switch (name[2].ToUpper())
            {
                case "BRAIN": //TankChick
                    g.Type = 'A';
                    if (GameData.LEVEL.LevelData.TankChicks == null)
                    {
                        // Lists are created here as well as in the Read_ methods, because the
                        // Spawn_ methods call AddObject on them without a null check. A kind used
                        // only as a gate spawn therefore still gets its list.
                        GameData.LEVEL.LevelData.TankChicks = new GameObjectList<TankChick>(30);
                        GameData.LEVEL.LevelData.TankChicks.Initialize();
                    }
                    if (GameData.LEVEL.LevelData.EnemyProjectiles == null)
                    {
                        GameData.LEVEL.LevelData.EnemyProjectiles = new GameObjectList<ProjectileB>(300);
                        GameData.LEVEL.LevelData.EnemyProjectiles.Initialize();
                    }   
                    break;
                case "SNAKE": //Blob
                    g.Type = 'D';
                    // The SNAKE kind needs both the Blob list and the BlobShot list.
                    if (GameData.LEVEL.LevelData.Blobs == null)
                    {
                        GameData.LEVEL.LevelData.Blobs = new GameObjectList<Blob>(50);
                        GameData.LEVEL.LevelData.Blobs.Initialize();
                    }
                    if (GameData.LEVEL.LevelData.BlobShots == null)
                    {
                        GameData.LEVEL.LevelData.BlobShots = new GameObjectList<BlobShot>(100);
                        GameData.LEVEL.LevelData.BlobShots.Initialize();
                    }
                    break;
                case "PINCHER":
                    g.Type = 'B';
                    if (GameData.LEVEL.LevelData.Pinchers == null)
                    {
                        GameData.LEVEL.LevelData.Pinchers = new GameObjectList<Pincher>(20);
                        GameData.LEVEL.LevelData.Pinchers.Initialize();
                    }
                    break;
                case "EYE": //Eye
                    g.Type = 'E';
                    if (GameData.LEVEL.LevelData.Eyes == null)
                    {
                        GameData.LEVEL.LevelData.Eyes = new GameObjectList<Eye>(100);
                        GameData.LEVEL.LevelData.Eyes.Initialize();
                    }
                    break;
                case "BLADE":
                    g.Type = 'F';
                    if (GameData.LEVEL.LevelData.Blades == null)
                    {
                        // At 40 slots this is smaller than the 100 Read_Blade uses. The first
                        // reader to run decides the size.
                        GameData.LEVEL.LevelData.Blades = new GameObjectList<Blade>(40);
                        GameData.LEVEL.LevelData.Blades.Initialize();
                    }
                    break;
                case "BALL":
                    g.Type = 'G';
                    if (GameData.LEVEL.LevelData.Balls == null)
                    {
                        GameData.LEVEL.LevelData.Balls = new GameObjectList<Ball>(100);
                        GameData.LEVEL.LevelData.Balls.Initialize();
                    }
                    break;
                case "UFO":
                    g.Type = 'H';
                    if (GameData.LEVEL.LevelData.UFOs == null)
                    {
                        GameData.LEVEL.LevelData.UFOs = new GameObjectList<UFO>(30);
                        GameData.LEVEL.LevelData.UFOs.Initialize();
                    }
                    break;
                case "TB": //TanksBoss
                case "TANKBOSS":
                    g.Type = 'J';
                    if (GameData.LEVEL.LevelData.TankBosses == null)
                    {
                        // The TankBoss list is sized 5 here and 2 in Read_TankBoss. Whichever runs
                        // first decides.
                        GameData.LEVEL.LevelData.TankBosses = new GameObjectList<TankBoss>(5);
                        GameData.LEVEL.LevelData.TankBosses.Initialize();
                    }
                    if (GameData.LEVEL.LevelData.EnemyProjectiles == null)
                    {
                        GameData.LEVEL.LevelData.EnemyProjectiles = new GameObjectList<ProjectileB>(300);
                        GameData.LEVEL.LevelData.EnemyProjectiles.Initialize();
                    }   
                    break;
	            case "ELITE":
                    g.Type = 'I';
                    if (GameData.LEVEL.LevelData.Elites == null)
                    {
                        GameData.LEVEL.LevelData.Elites = new GameObjectList<Elite>(10);
                        GameData.LEVEL.LevelData.Elites.Initialize();
                    }
                    if (GameData.LEVEL.LevelData.EnemyProjectiles == null)
                    {
                        GameData.LEVEL.LevelData.EnemyProjectiles = new GameObjectList<ProjectileB>(300);
                        GameData.LEVEL.LevelData.EnemyProjectiles.Initialize();
                    }
                    break;
                case "EEYE": //ElliteEye
                    g.Type = 'K';
                    if (GameData.LEVEL.LevelData.EliteEyes == null)
                    {
                        GameData.LEVEL.LevelData.EliteEyes = new GameObjectList<EliteEye>(100);
                        GameData.LEVEL.LevelData.EliteEyes.Initialize();
                    }
                     break;
                case "REPA": //Carrier
                case "CARRIER":
                    g.Type = 'L';
                    if (GameData.LEVEL.LevelData.Carriers == null)
                    {
                        GameData.LEVEL.LevelData.Carriers = new GameObjectList<Carrier>(10);
                        GameData.LEVEL.LevelData.Carriers.Initialize();
                    }
                    // Carriers and Zoomers both need the shared Swarmer list in Spawns.
                    if (GameData.LEVEL.LevelData.Spawns == null)
                    {
                        GameData.LEVEL.LevelData.Spawns = new GameObjectList<Swarmer>(100);
                        GameData.LEVEL.LevelData.Spawns.Initialize();
                    }
                    break;
                case "ZOOMER": //Zoomer
                    g.Type = 'M';
                    if (GameData.LEVEL.LevelData.Zoomers == null)
                    {
                        GameData.LEVEL.LevelData.Zoomers = new GameObjectList<Zoomer>(10);
                        GameData.LEVEL.LevelData.Zoomers.Initialize();
                    }
                    if (GameData.LEVEL.LevelData.Spawns == null)
                    {
                        GameData.LEVEL.LevelData.Spawns = new GameObjectList<Swarmer>(100);
                        GameData.LEVEL.LevelData.Spawns.Initialize();
                    }
                    break;
                default:
                    throw new Exception("Unknown spawn type: " + name[2].ToUpper());
            }
            // The Spawn_ methods treat 0 as "not set" for most numbers, which is why most keys
            // below reject 0 or less. SPAWN_MINIMUM, SPAWN_MAXIMUM, SPAWN_CHANCE, SPEED, HP,
            // SCORE, SPAWN_START, SPAWN_STOP and SPAWN_ATONCE are not checked.
            foreach (string key in item.CustomProperties.Keys)
            {
                if (key.ToUpper() == "SPAWN_MINIMUM")
                    g.Min = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "SPAWN_MAXIMUM")
                    g.Max = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "SPAWN_CHANCE") //0-100% (0.00-1.00) - chance for spawning to happen in interval decision point
                    g.Chance = float.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "SPAWN_START")
                    g.Start = Int32.Parse(item.CustomProperties[key].value.ToString()) * 1000; //from sec to ms after interval has been reached for first time
                else if (key.ToUpper() == "SPAWN_ATONCE")
                    g.SpawnAtOnce = Int32.Parse(item.CustomProperties[key].value.ToString()); //how many spawns appear when chance occurs
                else if (key.ToUpper() == "SPAWN_STOP")
                    g.Stop = Int32.Parse(item.CustomProperties[key].value.ToString()) * 1000; //from sec to ms when reaches this spawns cease
                else if (key.ToUpper() == "SPEED")
                    g.Speed = float.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "HP" || key.ToUpper() == "BODY_HP")
                    g.HP = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "PATH")
                    g.Path = Read_Path((PathItem)item.CustomProperties[key].value);
                else if (key.ToUpper() == "CHASE")
                    g.Chase = Boolean.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "SCORE")
                    g.SCORE = Int32.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "CONVERTTIME")
                {
                    // The value is stored before it is checked. A bad value throws, with the first
                    // name segment in the message, and the spawn is never returned.
                    g.ConvertTime= Int32.Parse(item.CustomProperties[key].value.ToString());
                    if (g.ConvertTime <= 0) 
                        throw new Exception("Incorrect convert time for spawn <" + name[0] + ">! Must be above 0!");
                }
                else if (key.ToUpper() == "NUMBEROFBALLS")
                {
                    // Spawn_Snake copies this value to the Blob's NUMBEROFBLOBS.
                    g.NumberOfBalls = Int32.Parse(item.CustomProperties[key].value.ToString());
                    if (g.NumberOfBalls <= 0)
                        throw new Exception("Incorrect numberOfBalls for spawn <" + name[0] + ">! Must be above 0!");
                }
                else if (key.ToUpper() == "WANDER")
                    g.Wander = Boolean.Parse(item.CustomProperties[key].value.ToString());
                else if (key.ToUpper() == "SHOOTDELAY" || key.ToUpper() == "GUN_SHOOTDELAY")
                {
                    // SHOOTDELAY and GUN_SHOOTDELAY fill the same field. Spawn_Brain and
                    // Spawn_Elite copy it to SHOOTDELAY, while Spawn_TB copies it to
                    // GUN_SHOOTDELAY.
                    g.SHOOTDELAY = Int32.Parse(item.CustomProperties[key].value.ToString());
                    if (g.SHOOTDELAY <= 0)
                        throw new Exception("Incorrect ShootDelay for spawn <" + name[0] + ">! Must be above 0!");
                }
                else if (key.ToUpper() == "COOLDOWN" || key.ToUpper() == "GUN_COOLDOWN")
                {
                    // COOLDOWN and GUN_COOLDOWN share this field. Spawn_TB maps it to the boss's
                    // GUN_COOLDOWN.
                    g.COOLDOWN = Int32.Parse(item.CustomProperties[key].value.ToString());
                    if (g.COOLDOWN <= 0)
                        throw new Exception("Incorrect Cooldown for spawn <" + name[0] + ">! Must be above 0!");
                }
                else if (key.ToUpper() == "FIRETIME" || key.ToUpper() == "GUN_FIRETIME")
                {
                    // FIRETIME and GUN_FIRETIME share this field. Spawn_TB maps it to the boss's
                    // GUN_FIRETIME.
                    g.FIRETIME = Int32.Parse(item.CustomProperties[key].value.ToString());
                    if (g.FIRETIME <= 0)
                        throw new Exception("Incorrect Firetime for spawn <" + name[0] + ">! Must be above 0!");
                }
                else if (key.ToUpper() == "BULLETSPEED")
                {
                    // BULLETSPEED is used as-is by TankChick and Elite spawns, and becomes
                    // GUN_BULLETSPEED for a TankBoss spawn.
                    g.BULLETSPEED = Int32.Parse(item.CustomProperties[key].value.ToString());
                    if (g.BULLETSPEED <= 0)
                        throw new Exception("Incorrect BULLETSPEED for spawn <" + name[0] + ">! Must be above 0!");
                }
                else if (key.ToUpper() == "BULLETLIFE")
                {
                    // BULLETLIFE becomes GUN_BULLETLIFE for a TankBoss spawn.
                    g.BULLETLIFE = Int32.Parse(item.CustomProperties[key].value.ToString());
                    if (g.BULLETLIFE <= 0)
                        throw new Exception("Incorrect BULLETLIFE for spawn <" + name[0] + ">! Must be above 0!");
                }
                else if (key.ToUpper() == "BOMBCD")
                {
                    g.BOMBCD = Int32.Parse(item.CustomProperties[key].value.ToString());
                    if (g.BOMBCD <= 0)
                        throw new Exception("Incorrect BOMBCD for spawn <" + name[0] + ">! Must be above 0!");
                }
                else if (key.ToUpper() == "BOMPLANTBCD")
                {
                    // This key is spelled BOMPLANTBCD, while Read_TankBoss reads the key
                    // BOMPLANTCD into the same TankBoss field.
                    g.BOMPLANTBCD = Int32.Parse(item.CustomProperties[key].value.ToString());
                    if (g.BOMPLANTBCD <= 0)
                        throw new Exception("Incorrect BOMPLANTBCD for spawn <" + name[0] + ">! Must be above 0!");
                }
                else if (key.ToUpper() == "CHARGECD")
                {
                    g.CHARGECD = Int32.Parse(item.CustomProperties[key].value.ToString());
                    if (g.CHARGECD <= 0)
                        throw new Exception("Incorrect CHARGECD for spawn <" + name[0] + ">! Must be above 0!");
                }
                else if (key.ToUpper() == "CHARGESPEED")
                {
                    g.CHARGESPEED = Int32.Parse(item.CustomProperties[key].value.ToString());
                    if (g.CHARGESPEED <= 0)
                        throw new Exception("Incorrect CHARGESPEED for spawn <" + name[0] + ">! Must be above 0!");
                }
                else if (key.ToUpper() == "GUN_ROTATESPEED")
                {
                    // Rotation speeds are floats, so any positive fraction such as 0.5 passes the
                    // check.
                    g.GUN_ROTATESPEED = float.Parse(item.CustomProperties[key].value.ToString());
                    if (g.GUN_ROTATESPEED <= 0)
                        throw new Exception("Incorrect GUN_ROTATESPEED for spawn <" + name[0] + ">! Must be above 0!");
                }
                else if (key.ToUpper() == "SHIELD_ROTATESPEED")
                {
                    g.SHIELD_ROTATESPEED = float.Parse(item.CustomProperties[key].value.ToString());
                    if (g.SHIELD_ROTATESPEED <= 0)
                        throw new Exception("Incorrect SHIELD_ROTATESPEED for spawn <" + name[0] + ">! Must be above 0!");
                }
                else if (key.ToUpper() == "GUN_HP")
                {
                    g.GUN_HP = Int32.Parse(item.CustomProperties[key].value.ToString());
                    if (g.GUN_HP <= 0)
                        throw new Exception("Incorrect GUN_HP for spawn <" + name[0] + ">! Must be above 0!");
                }
                else if (key.ToUpper() == "SHIELD_HP")
                {
                    g.SHIELD_HP = Int32.Parse(item.CustomProperties[key].value.ToString());
                    if (g.SHIELD_HP <= 0)
                        throw new Exception("Incorrect SHIELD_HP for spawn <" + name[0] + ">! Must be above 0!");
                }
                else if ( key.ToUpper() == "REPOS" || key.ToUpper() == "SPAWNS")
                {
                    // REPOS and SPAWNS are aliases. This check rejects 0 and below, although the
                    // Spawn_ methods accept 0.
                    g.REPOS = Int32.Parse(item.CustomProperties[key].value.ToString());
                    if (g.REPOS <= 0)
                        throw new Exception("Incorrect REPOS for spawn <" + name[0] + ">! Must be above 0!");
                }
            }
            return g;
        }

        /// <summary>
        /// Builds a PathTracing from a path item. The name must have at least two '_' segments or
        /// it throws. Only the first segment is passed to Initialize, together with the item's
        /// world points.
        /// </summary>
        private static PathTracing Read_Path(PathItem item)
        {
            string[] name = item.Name.ToUpper().Split('_'); //GLEED2D has no support for '#'
            if (name.Length < 2)
                throw new Exception("Path " + name[0] + " is missing object name!");
            PathTracing p = new PathTracing();
            // The world points are handed over as they are, so the path follows the editor
            // coordinates.
            p.Initialize(1, name[0], item.WorldPoints, false);
            foreach (string key in item.CustomProperties.Keys)
            {
                // LOOP and IGNORE_OBSTACLES are cast straight to bool, so their values must
                // already be boolean objects. Text such as "true" throws InvalidCastException.
                if (key.ToUpper() == "LOOP")
                    p.Looping = (bool)item.CustomProperties[key].value;
                if (key.ToUpper() == "IGNORE_OBSTACLES")
                    p.IgnoreObstacles = (bool)item.CustomProperties[key].value;
            }
            return p;
        }

        /// <summary>
        /// Copies the properties that ordinary enemies and players share: HP to HPMax, SPEED to
        /// MaxVelocity, PATH as a new path, WANDER, CHASE and SCORE. Each key is tested against
        /// every name, and unmatched keys are ignored. This lets callers pass items that also carry
        /// keys specific to their type.
        /// </summary>
        public static void SetObjProps(GameObject g, TextureItem titem)
        {
            foreach (string key in titem.CustomProperties.Keys)
            {
                if (key.ToUpper() == "HP")
                    g.HPMax = Int32.Parse(titem.CustomProperties[key].value.ToString());
                if (key.ToUpper() == "SPEED")
                    g.MaxVelocity = float.Parse(titem.CustomProperties[key].value.ToString());
                // Each PATH key builds its own PathTracing through Read_Path before handing it to
                // the AI component.
                if (key.ToUpper() == "PATH")
                    g.Components.AIComponent.AddPath(Read_Path((PathItem)titem.CustomProperties[key].value));
                if (key.ToUpper() == "WANDER")
                    g.Components.AIComponent.isWondering = Boolean.Parse(titem.CustomProperties[key].value.ToString());
                if (key.ToUpper() == "CHASE")
                    g.Components.AIComponent.isChasingPlayer = Boolean.Parse(titem.CustomProperties[key].value.ToString());
                if (key.ToUpper() == "SCORE")
                    g.SCORE = Int32.Parse(titem.CustomProperties[key].value.ToString());
            }
        }
        
        /// <summary>
        /// Reads the color from the last name segment. R gives red and B gives blue, in either
        /// case, and anything else picks one at random. For example, a name split into ["Eye", "1",
        /// "b"] gives blue.
        /// </summary>
        public static ObjectColor SetObjColor(string[] name)
        {
            if (name[name.Length - 1].ToUpper() == "R")
                return ObjectColor.red;
            if (name[name.Length - 1].ToUpper() == "B")
                return ObjectColor.blue;
            return GlobalData.RND.Next(0, 2) != 0 ? ObjectColor.blue : ObjectColor.red;
        }

        /// <summary>
        /// Picks a color for a gate spawn while keeping each color within the list's MAX_COLOR, and
        /// counts the choice. When blue has reached MAX_COLOR, red is forced. When red has, blue is
        /// forced. Otherwise it is a coin toss. With MAX_COLOR 5 and ctBlue already 5, the result
        /// is red and ctRed rises by one. If both counts are at the limit, red is still returned.
        /// </summary>
        public static ObjectColor SetObjColor<T>(GameObjectList<T> list) where T : GameObject //This at least sets equal amount of obj of both colors
        {
            ObjectColor oc;
            if (list.ctBlue >= list.MAX_COLOR)
                oc = ObjectColor.red;
            else if (list.ctRed >= list.MAX_COLOR)
                oc = ObjectColor.blue;
            else
                oc = (GlobalData.RND.Next(0, 2) == 0 ? ObjectColor.blue : ObjectColor.red);
            // Each call counts one object of the chosen color, so it should be called once per
            // object actually created.
            if (oc == ObjectColor.blue)
                list.ctBlue++;
            else
                list.ctRed++;
            return oc;
        }

        /// <summary>
        /// Creates a TankChick for a gate, at a free spot found by the ring search around the
        /// position. A value of 0 in the GateSpawn means the object's own value is kept. A SCORE of
        /// 0 or more is applied. Chase and Wander are copied whatever their value.
        /// </summary>
        public static void Spawn_Brain(GateSpawn spawn, Vector2 position)
        {
            // Uses the TankChick list that Read_Spawn created for BRAIN spawns. If AddObject
            // returns null, nothing is spawned.
            TankChick t = GameData.LEVEL.LevelData.TankChicks.AddObject();
            if (t == null)
                return;
            // 40 is both the ring spacing and the clearance passed to CheckSpawnLocation.
            t.Initialize(SetObjColor(GameData.LEVEL.LevelData.TankChicks),
                         CalculateSpawnPosition(position, 40), 0);
            // The same PathTracing object from the GateSpawn is handed to every enemy spawned from
            // that record.
            if (spawn.Path != null)
                t.Components.AIComponent.AddPath(spawn.Path);
            t.Components.AIComponent.isChasingPlayer = spawn.Chase;
            t.Components.AIComponent.isWondering = spawn.Wander;
            if (spawn.HP != 0)
                t.HPMax = spawn.HP;
            if (spawn.Speed != 0)
                t.MaxVelocity= spawn.Speed;
            if (spawn.SHOOTDELAY != 0)
                t.SHOOTDELAY = spawn.SHOOTDELAY;
            if (spawn.FIRETIME != 0)
                t.FIRETIME = spawn.FIRETIME;
            if (spawn.COOLDOWN != 0)
                t.COOLDOWN = spawn.COOLDOWN;
            if (spawn.BULLETSPEED != 0)
                t.BULLETSPEED = spawn.BULLETSPEED;
            if (spawn.BULLETLIFE != 0)
                t.BULLETLIFE = spawn.BULLETLIFE;
            // A negative SCORE keeps the TankChick's own score, while 0 sets it to zero.
            if (spawn.SCORE >= 0)
                t.SCORE = spawn.SCORE;
        }

        /// <summary>
        /// Creates a Pincher through the ring search with a radius of 60. The path goes only to the
        /// head. HP and speed are written to both head and body.
        /// </summary>
        public static void Spawn_Pincher(GateSpawn spawn, Vector2 position)
        {
            Pincher p = GameData.LEVEL.LevelData.Pinchers.AddObject();
            if (p == null)
                return;
            // Gate spawns always start with rotation 0.
            p.Initialize(CalculateSpawnPosition(position, 60), 0);
            if (spawn.Path != null)
                p.Head.Components.AIComponent.AddPath(spawn.Path);
            if (spawn.HP != 0)
            {
                p.Head.HPMax = spawn.HP;
                p.Body.HPMax = spawn.HP;
                if (spawn.SCORE >= 0)
                {
                    p.Head.SCORE = spawn.SCORE;
                }
                
            }
            if (spawn.Speed != 0)
            {
                p.Head.MaxVelocity = spawn.Speed;
                p.Body.MaxVelocity = spawn.Speed;
                if (spawn.SCORE >= 0)
                {
                    p.Body.SCORE = spawn.SCORE;
                }
            }
        }

        /// <summary>
        /// Creates a Blob exactly at the gate position, without CalculateSpawnPosition, with a
        /// color balanced through the Blobs list.
        /// </summary>
        public static void Spawn_Snake(GateSpawn spawn, Vector2 position)
        {
            Blob p = GameData.LEVEL.LevelData.Blobs.AddObject();
            if (p == null)
                return;
            p.Initialize(position, SetObjColor(GameData.LEVEL.LevelData.Blobs));
            if (spawn.Path != null)
                p.Components.AIComponent.AddPath(spawn.Path);
            if (spawn.HP != 0)
                p.HPMax = spawn.HP;
            if (spawn.Speed != 0)
                p.MaxVelocity = spawn.Speed;
            if (spawn.SCORE >= 0)
                p.SCORE = spawn.SCORE;
            if (spawn.NumberOfBalls !=0)
                p.NUMBEROFBLOBS=spawn.NumberOfBalls;
        }

        /// <summary>
        /// Creates a Zoomer at the gate position itself, with a balanced color. REPOS is applied
        /// for any value except -1.
        /// </summary>
        public static void Spawn_Zoomer(GateSpawn spawn, Vector2 position)
        {
            Zoomer z = GameData.LEVEL.LevelData.Zoomers.AddObject();
            if (z == null)
                return;
            z.Initialize(position, SetObjColor(GameData.LEVEL.LevelData.Zoomers));
            if (spawn.Path != null)
                z.Components.AIComponent.AddPath(spawn.Path);
            if (spawn.HP != 0)
                z.HPMax = spawn.HP;
            if (spawn.Speed != 0)
                z.MaxVelocity = spawn.Speed;
            if (spawn.SCORE >= 0)
                z.SCORE = spawn.SCORE;
            if (spawn.REPOS != -1)
                z.REPOS = spawn.REPOS;
        }

        /// <summary>
        /// Creates an Eye through the ring search with a radius of 50 and a balanced color. Only
        /// path, HP, speed and score are taken from the spawn.
        /// </summary>
        public static void Spawn_Eye(GateSpawn spawn, Vector2 position)
        {
            Eye e = GameData.LEVEL.LevelData.Eyes.AddObject();
            if (e == null)
                return;
            e.Initialize(SetObjColor(GameData.LEVEL.LevelData.Eyes),CalculateSpawnPosition(position, 50), 0);
            if (spawn.Path != null)
                e.Components.AIComponent.AddPath(spawn.Path);
            if (spawn.HP != 0)
                e.HPMax = spawn.HP;
            if (spawn.Speed != 0)
                e.MaxVelocity = spawn.Speed;
            if (spawn.SCORE >= 0)
                e.SCORE = spawn.SCORE;
        }

        /// <summary>
        /// Same as Spawn_Eye for an EliteEye, drawn from the EliteEyes list.
        /// </summary>
        public static void Spawn_EEye(GateSpawn spawn, Vector2 position)
        {
            EliteEye e = GameData.LEVEL.LevelData.EliteEyes.AddObject();
            if (e == null)
                return;
            e.Initialize(SetObjColor(GameData.LEVEL.LevelData.EliteEyes), CalculateSpawnPosition(position, 50), 0);
            if (spawn.Path != null)
                e.Components.AIComponent.AddPath(spawn.Path);
            if (spawn.HP != 0)
                e.HPMax = spawn.HP;
            if (spawn.Speed != 0)
                e.MaxVelocity = spawn.Speed;
            if (spawn.SCORE >= 0)
                e.SCORE = spawn.SCORE;
        }

        /// <summary>
        /// Creates a Carrier through the ring search with a radius of 50. REPOS is applied whenever
        /// it is 0 or more.
        /// </summary>
        public static void Spawn_Repa(GateSpawn spawn, Vector2 position)
        {
            Carrier c = GameData.LEVEL.LevelData.Carriers.AddObject();
            if (c == null)
                return;
            c.Initialize(SetObjColor(GameData.LEVEL.LevelData.Carriers), CalculateSpawnPosition(position, 50), 0);
            if (spawn.Path != null)
                c.Components.AIComponent.AddPath(spawn.Path);
            if (spawn.HP != 0)
                c.HPMax = spawn.HP;
            if (spawn.Speed != 0)
                c.MaxVelocity = spawn.Speed;
            if (spawn.SCORE >= 0)
                c.SCORE = spawn.SCORE;
            if (spawn.REPOS >= 0)
                c.REPOS = spawn.REPOS;
        }

        /// <summary>
        /// Creates a Blade through the ring search with a radius of 30. Blades take no color.
        /// </summary>
        public static void Spawn_Blade(GateSpawn spawn, Vector2 position)
        {
            Blade b = GameData.LEVEL.LevelData.Blades.AddObject();
            if (b == null)
                return;
            b.Initialize(CalculateSpawnPosition(position, 30));
            if (spawn.Path != null)
                b.Components.AIComponent.AddPath(spawn.Path);
            if (spawn.HP != 0)
                b.HPMax = spawn.HP;
            if (spawn.Speed != 0)
                b.MaxVelocity = spawn.Speed;
            if (spawn.SCORE >= 0)
                b.SCORE = spawn.SCORE;
        }

        /// <summary>
        /// Creates a Ball with a balanced color. Balls take no path.
        /// </summary>
        public static void Spawn_Ball(GateSpawn spawn, Vector2 position)
        {
            Ball b = GameData.LEVEL.LevelData.Balls.AddObject();
            if (b == null)
                return;
            b.Initialize(CalculateSpawnPosition(position, 30), SetObjColor(GameData.LEVEL.LevelData.Balls));
            if (spawn.HP != 0)
                b.HPMax = spawn.HP;
            // Speed scales the velocity the ball got from Initialize by Speed / 400 instead of
            // replacing it. Speed 200 halves it and Speed 800 doubles it.
            if (spawn.Speed != 0)
                b.Components.PhysicsComponent.LinearVelocity *= spawn.Speed / 400f;
            if (spawn.SCORE >= 0)
                b.SCORE = spawn.SCORE;
        }

        /// <summary>
        /// Creates an Elite through the ring search with a radius of 30, and overrides its gun
        /// timing and bullets where the spawn gives non-zero values.
        /// </summary>
        public static void Spawn_Elite(GateSpawn spawn, Vector2 position)
        {
            Elite e = GameData.LEVEL.LevelData.Elites.AddObject();
            if (e == null)
                return;
            e.Initialize(CalculateSpawnPosition(position, 30), 0);
            if (spawn.Path != null)
                e.Components.AIComponent.AddPath(spawn.Path);
            if (spawn.HP != 0)
                e.HPMax = spawn.HP;
            if (spawn.Speed != 0)
                e.MaxVelocity = spawn.Speed;
            if (spawn.SHOOTDELAY != 0)
                e.SHOOTDELAY = spawn.SHOOTDELAY;
            if (spawn.FIRETIME != 0)
                e.FIRETIME = spawn.FIRETIME;
            if (spawn.COOLDOWN != 0)
                e.COOLDOWN = spawn.COOLDOWN;
            if (spawn.BULLETSPEED != 0)
                e.BULLETSPEED = spawn.BULLETSPEED;
            if (spawn.BULLETLIFE != 0)
                e.BULLETLIFE = spawn.BULLETLIFE;
            if (spawn.SCORE >= 0)
                e.SCORE = spawn.SCORE;
        }

        /// <summary>
        /// The color here is a plain coin toss rather than SetObjColor, so the UFO list's red and
        /// blue counts do not change.
        /// </summary>
        public static void Spawn_UFO(GateSpawn spawn, Vector2 position)
        {
            UFO u = GameData.LEVEL.LevelData.UFOs.AddObject();
            if (u == null)
                return;
            u.Initialize(CalculateSpawnPosition(position, 60), (GlobalData.RND.Next(0, 2) == 0 ? ObjectColor.blue : ObjectColor.red));
            if (spawn.Path != null)
                u.Components.AIComponent.AddPath(spawn.Path);
            if (spawn.HP != 0)
                u.HPMax = spawn.HP;
            if (spawn.Speed != 0)
                u.MaxVelocity = spawn.Speed;
            if (spawn.SCORE >= 0)
                u.SCORE = spawn.SCORE;
        }

        /// <summary>
        /// Creates a mini TankBoss named "TBmini". The spawn's plain weapon fields map to the
        /// boss's GUN_ fields, for example COOLDOWN becomes GUN_COOLDOWN and BULLETSPEED becomes
        /// GUN_BULLETSPEED.
        /// </summary>
        public static void Spawn_TB(GateSpawn spawn, Vector2 position)
        {
            TankBoss t = GameData.LEVEL.LevelData.TankBosses.AddObject();
            if (t == null)
                return;
            t.Initialize("TBmini",CalculateSpawnPosition(position, 60), TankBossSetup.mini);
            if (spawn.Path != null)
                t.Components.AIComponent.AddPath(spawn.Path);
            if (spawn.HP != 0)
                t.HPMax= spawn.HP;
            if (spawn.Speed != 0)
                t.MaxVelocity = spawn.Speed;
            if (spawn.BOMBCD != 0)
                t.BOMBCD = spawn.BOMBCD;
            if (spawn.BOMPLANTBCD != 0)
                t.BOMPLANTBCD = spawn.BOMPLANTBCD;
            if (spawn.CHARGECD != 0)
                t.CHARGECD = spawn.CHARGECD;
            if (spawn.CHARGESPEED != 0)
                t.CHARGESPEED = spawn.CHARGESPEED;
            if (spawn.GUN_ROTATESPEED != 0)
                t.GUN_ROTATESPEED = spawn.GUN_ROTATESPEED;
            if (spawn.SHIELD_ROTATESPEED != 0)
                t.SHIELD_ROTATESPEED = spawn.SHIELD_ROTATESPEED;
            if (spawn.BULLETSPEED != 0)
                t.GUN_BULLETSPEED = spawn.BULLETSPEED;
            if (spawn.BULLETLIFE != 0)
                t.GUN_BULLETLIFE = spawn.BULLETLIFE;
            if (spawn.COOLDOWN != 0)
                t.GUN_COOLDOWN = spawn.COOLDOWN;
            if (spawn.FIRETIME != 0)
                t.GUN_FIRETIME = spawn.FIRETIME;
            if (spawn.SHOOTDELAY != 0)
                t.GUN_SHOOTDELAY = spawn.SHOOTDELAY;
            if (spawn.GUN_HP != 0)
                t.GUN_HP = spawn.GUN_HP;
            if (spawn.SHIELD_HP != 0)
                t.SHIELD_HP = spawn.SHIELD_HP;
            if (spawn.SCORE >= 0)
                t.SCORE = spawn.SCORE;
        }

        /// <summary>
        /// Returns the first candidate for which CheckSpawnLocation returns false, trying origin
        /// itself first. Later candidates lie on rings around origin: ring k has a radius of k
        /// times the radius argument and holds 6k evenly spaced points. With radius 40, the first
        /// ring tries six points 40 units away at 0°, 60° … 300°, and the second ring tries twelve
        /// points 80 units away every 30°.
        /// </summary>
        public static Vector2 CalculateSpawnPosition(Vector2 origin, int radius)
        {
            Vector2 a = new Vector2(radius, 0), b = Vector2.Zero;
            Vector2 dest = origin;
            int index = 0, expandCircle = 1, padding = 0;
            while (GameData.LEVEL.LevelData.CheckSpawnLocation(dest, radius))
            {
                // expandCircle is the ring number, and padding is the index where that ring began.
                // Indexes 0 to 5 give ring 1. At index 6, (6 - 0) / 6 + 1 = 2 starts ring 2 with
                // padding 6. At index 12 the result is 2 again, so ring 2 continues. At index 18,
                // (18 - 6) / 6 + 1 = 3 starts ring 3.
                int newPadding = Math.Max(expandCircle, (index - padding) / 6 + 1);
                if (newPadding != expandCircle)
                {
                    padding = index;
                    expandCircle = newPadding;
                }
                // The base offset (radius, 0) is stretched by the ring number before it is
                // rotated.
                b.X = a.X * expandCircle;
                b.Y = a.Y * expandCircle;
                // The angle is 60° × index / ring. Ring 2 runs from index 6 at 180° in 30° steps
                // up to 510°, which is 150°, covering all twelve directions once.
                Matrix rotMat = Matrix.CreateRotationZ(MathHelper.TwoPi / 6 * index / expandCircle);
                Vector2.Transform(ref b, ref rotMat, out b);
                // Each candidate is offset from the original origin, not from the last rejected
                // spot.
                dest.X = origin.X + b.X;
                dest.Y = origin.Y + b.Y;
                index++;
            }
            return dest;
        }

        public static Color LerpRGBA(Color first, Color second, float factor)
        {
            // Blends two colors channel by channel, alpha included. The byte channels are lerped
            // as floats and divided by 255 for the float Color constructor. Halfway between R 0
            // and R 255 gives 127.5 / 255 = 0.5.
            return new Color(MathHelper.Lerp(first.R, second.R, factor) / 255,
                 MathHelper.Lerp(first.G, second.G, factor) / 255,
                 MathHelper.Lerp(first.B, second.B, factor) / 255,
                 MathHelper.Lerp(first.A, second.A, factor) / 255);
        }

        public static Color LerpRGB(Color first, Color second, float factor)
        {
            // Same as LerpRGBA, except that alpha always comes from the first color, as 0 to 1
            // after dividing by 255.
            return new Color(MathHelper.Lerp(first.R, second.R, factor) / 255,
                 MathHelper.Lerp(first.G, second.G, factor) / 255,
                 MathHelper.Lerp(first.B, second.B, factor) / 255,
                 first.A / 255f);
        }

        public static float RandomBetween(float min, float max)
        {
            // Returns a value from min up to but not including max, because NextDouble is below 1.
            // With min 2, max 5 and a draw of 0.5, the result is 3.5.
            return min + (float)GlobalData.RND.NextDouble() * (max - min);
        }
        
        public static Vector2 RotationToVector(float rotation)
        {
            // Rotating the unit X vector by the angle gives (cos, sin), so 0 points along +X and
            // π/2 along +Y.
            Vector2 velocity = Vector2.Transform(Vector2.UnitX, Matrix.CreateRotationZ(rotation));
            velocity = Vector2.Normalize(velocity);
            return velocity;
        }

        public static float FindAngleBetweenVectors(Vector2 v1, Vector2 v2)
        {
            v1 = Vector2.Normalize(v1);
            v2 = Vector2.Normalize(v2);
            // Gives the signed angle from v1 to v2 as the difference of their Atan2 headings,
            // without wrapping. v1 (1, 0) and v2 (0, 1) give π/2. v1 (0, -1) and v2 (-1, 0) give π
            // - (-π/2) = 3π/2, while the shorter turn would be -π/2.
            float old_rot = (float)(Math.Atan2(v2.Y, v2.X) - Math.Atan2(v1.Y, v1.X));
            return old_rot;
        }

        public static bool SimpleIntersection(ref Vector2 position1, ref float radius1, ref Vector2 position2, ref float radius2)
        {
            //Calculate Euclidean Distance between the two objects 
            float a = System.Math.Abs(position1.X - position2.X);
            // Only the absolute differences are kept, because they are squared next anyway.
            float b = System.Math.Abs(position1.Y - position2.Y);

            // Squared distances are compared, so no square root is needed.
            float distance = (a * a) + (b * b);

            //Define the Threshold
            float threshold = radius1 / 2;
            // The threshold is half of radius1, squared. With radius1 20 the threshold is 100.
            // Centres 6 and 8 apart give 100, which is not a hit. Centres 6 and 7 apart give 85,
            // which is a hit.
            threshold *= threshold;

            //Check the collision
            return (distance < threshold);                
        }

        //threshold is compared against alpha of both pixels
        public static bool IntersectPixels(Matrix transformA, int widthA, int heightA, Color[] dataA, Matrix transformB, int widthB, int heightB, Color[] dataB, int threshold = 1)
        {
            // Matrix to transform points in objA space to objB space
            Matrix toB = transformA * Matrix.Invert(transformB);

            // stepX and stepY are how far the matching point in B moves when A's x or y grows by
            // one pixel. TransformNormal leaves out translation, so each pixel's position is found
            // by adding steps.
            Vector2 stepX = Vector2.TransformNormal(Vector2.UnitX, toB);
            Vector2 stepY = Vector2.TransformNormal(Vector2.UnitY, toB);

            // A's pixel (0, 0) mapped into B. This row start is advanced by stepY after each row.
            Vector2 yPosInB = Vector2.Transform(Vector2.Zero, toB);

            // For each row of pixels in A
            for (int yA = 0; yA < heightA; yA++)
            {
                // Each row begins from the mapped row start and walks along it by stepX.
                Vector2 posInB = yPosInB;

                // For each pixel in this row
                for (int xA = 0; xA < widthA; xA++)
                {
                    // Round to the nearest pixel
                    int xB = (int)Math.Round(posInB.X);
                    // Rounding picks B's nearest pixel. A pixels that land outside B are skipped.
                    int yB = (int)Math.Round(posInB.Y);

                    // If the pixel lies within the bounds of objB
                    if (0 <= xB && xB < widthB &&
                        0 <= yB && yB < heightB)
                    {
                        // Get colors of the overlapping pixels
                        Color colourA = dataA[xA + yA * widthA];
                        // Both arrays are row-major, indexed x + y × width, so each must hold
                        // width × height colors.
                        Color colourB = dataB[xB + yB * widthB];

                        // If both pixels are not completely transparent,
                        if (colourA.A >= threshold && colourB.A >= threshold)
                        {
                            // Returns at the first overlapping pair whose alphas both reach the
                            // threshold. With the default of 1, any pixel that is not fully
                            // transparent counts.
                            return true;
                        }
                    }

                    // Move to the next pixel in the row
                    posInB += stepX;
                }

                // Move to the next row
                yPosInB += stepY;
            }

            // No intersection found
            return false;
        }

    /// <summary>
    /// Finds where the segment from line[0] to line[1] crosses the edges of an axis-aligned
    /// rectangle, and writes the crossing nearest line[0] to Intersection. Returns false and leaves
    /// Intersection untouched when the segment crosses no edge, including when it lies entirely
    /// inside the box. Edge points and crossings are written into the static buffers.
    /// </summary>
    public static bool FindIntersectionLineAABB(Rectangle bb, Vector2[] line, ref Vector2 Intersection)
    {
        intersectionsLen = 0;

        min.X = bb.X;
        min.Y = bb.Y;
        max.X = bb.X + bb.Width;
        max.Y = bb.Y + bb.Height;

        borders[0, 0].X = min.X;
        borders[0, 0].Y = min.Y;

        borders[0, 1].X = max.X;
        borders[0, 1].Y = min.Y;

        borders[1, 0].X = max.X;
        borders[1, 0].Y = min.Y;

        borders[1, 1].X = max.X;
        borders[1, 1].Y = max.Y;

        borders[2, 0].X = max.X;
        borders[2, 0].Y = max.Y;

        borders[2, 1].X = min.X;
        borders[2, 1].Y = max.Y;

        borders[3, 0].X = min.X;
        borders[3, 0].Y = max.Y;

        borders[3, 1].X = min.X;
        borders[3, 1].Y = min.Y;
        
        float a, b, c, d, e;
        float p1x = line[0].X, p2x= line[1].X, p3x, p4x;
        float p1y = line[0].Y, p2y= line[1].Y, p3y, p4y;
        for (int i = 0; i < 4; i++)
        {
            p3x = borders[i, 0].X;
            p4x = borders[i, 1].X;
            p3y = borders[i, 0].Y;
            p4y = borders[i, 1].Y;
            // c and d are numerators and e is the shared denominator of the two-line intersection
            // formula. a is the position along the segment and b the position along the edge, both
            // from 0 to 1 inside. e is 0 when the segment and edge are parallel, and such edges
            // are skipped.
            c = (p4x - p3x) * (p1y - p3y) - (p4y - p3y) * (p1x - p3x);
            d = (p2x - p1x) * (p1y - p3y) - (p2y - p1y) * (p1x - p3x);
            e = (p4y - p3y) * (p2x - p1x) - (p4x - p3x) * (p2y - p1y);

            if (e != 0)
            {
                a = c / e;
                b = d / e;
                // Example: box (0, 0, 10, 10) and segment (-5, 5) to (5, 5). On the left edge c =
                // -50, d = -50 and e = -100, so a = b = 0.5 and the crossing is (0, 5). The right
                // edge gives a = 1.5 and is rejected. The top and bottom edges are parallel.
                if (a >= 0 && a <= 1 && b >= 0 && b <= 1) //gives segment intersection using b
                {
                    // A segment through a corner is counted on both edges that meet there, because
                    // the bounds 0 and 1 are inclusive.
                    intersections[intersectionsLen++] = new Vector2(p1x + a * (p2x - p1x), p1y + a * (p2y - p1y));
                }
            }
        }
        if (intersectionsLen == 0) //no intersection
            return false;
        // The crossing nearest line[0] is picked, which is where the segment first meets the box
        // border when it starts outside.
        Intersection = GlobalFunctions.FindClosestPoint(line[0], intersections, intersectionsLen);
        return true;
    }

    public static Vector2 FindClosestPoint(Vector2 source, Vector2[] destinations, int destLen)
    {
        // Starts from destinations[0], so with destLen 0 that entry is still returned. Only a
        // strictly smaller distance replaces the current pick, so ties keep the earlier point.
        Vector2 closestPoint = destinations[0];
        float dist = Vector2.Distance(source, closestPoint);
        float tmpdist;
        for (int i = 0; i < destLen; i++)
        {
            tmpdist = Vector2.Distance(source, destinations[i]);
            if (tmpdist < dist)
            {
                dist = tmpdist;
                closestPoint = destinations[i];
            }
        }
        return closestPoint;
    }

        //My useful interpolation wrappers
        public static float LinearInterpolate(float v1, float v2, float r)
        {
            // r is not clamped. With v1 10 and v2 20, r 0.5 gives 15 and r 1.5 gives 25.
            return v1 + ((v2 - v1) * r);
        }

        public static Rectangle LinearInterpolateRectangle(Rectangle r1, Rectangle r2, float r)
        {
            // Each field is interpolated separately and cut toward zero by the int cast. For
            // example, X from 0 to 10 at r 0.25 gives 2.5, stored as 2.
            return new Rectangle((int)LinearInterpolate(r1.X, r2.X, r), (int)LinearInterpolate(r1.Y, r2.Y, r), (int)LinearInterpolate(r1.Width, r2.Width, r), (int)LinearInterpolate(r1.Height, r2.Height, r));
        }
        
        public static string ConvertTime(int ms)
        {
            // Whole minutes come first, then the remaining whole seconds. 125000 ms gives 125000 /
            // 60000 = 2 and (125000 % 60000) / 1000 = 5, producing "2:5". Seconds are not padded
            // to two digits, and leftover milliseconds are dropped.
            int sec = ms / 60000;
            int ssec = (ms % 60000)/1000;
            return sec.ToString() + ":" + ssec.ToString();
        }

        public static void DrawTextWithBorder(string text, SpriteBatch batch, SpriteFont font, int borderWidth, Color textColor, Color borderColor, Vector2 position)
        {
            // Four copies in borderColor are offset diagonally by borderWidth in each direction,
            // forming the outline. Calls must fall between the batch's Begin and End.
            batch.DrawString(font, text, position + new Vector2(borderWidth, borderWidth), borderColor);
            batch.DrawString(font, text, position - new Vector2(borderWidth, borderWidth), borderColor);

            batch.DrawString(font, text, position + new Vector2(-borderWidth, borderWidth), borderColor);
            batch.DrawString(font, text, position + new Vector2(borderWidth, -borderWidth), borderColor);

            // The plain text is drawn last so that, with SpriteBatch's default draw-order sorting,
            // it lands on top of the outline.
            batch.DrawString(font, text, position, textColor);
        }

        /// <summary>
        /// Splits a string of text into many strings that fit within the specified maxLineWidth using the spriteFont specified
        /// to measure the size of the text.
        /// </summary>
        /// <param name="spriteFont">The spriteFont of the text, used to measure the length of the line.</param>
        /// <param name="text">The text to be split into many lines.</param>
        /// <param name="maxLineWidth">The maximum width of the line in pixels</param>
        /// <returns>Each item in the array is a new line of text.</returns>
        public static string WrapText(SpriteFont spriteFont, string text, float maxLineWidth, ref int numOfLines)
        {
            //converting \n to new lines
            text = text.Replace("\\n", "\n");

            // Text is split only on spaces, so a piece like "end.\nNext" stays one word and is
            // handled by the newline branch.
            string[] words = text.Split(' ');

            StringBuilder sb = new StringBuilder();

            float lineWidth = 0f;

            //This is already smaller than normal space so no need to fix same way as \n
            float spaceWidth = spriteFont.MeasureString(" ").X;

            // numOfLines is reset here, so any value the caller passes in is ignored. It counts
            // lines starting from one.
            numOfLines = 1;

            foreach (string word in words)
            {
                // Trace with maxLineWidth 100, words 40 wide and a space 10 wide. The first word
                // makes lineWidth 50. The second passes 50 + 40 = 90 < 100 and makes it 100. The
                // third fails 100 + 40 < 100, so it starts a new line with lineWidth 50 and
                // numOfLines 2.
                Vector2 size = spriteFont.MeasureString(word);
                //Basic wrapping
                if (lineWidth + size.X < maxLineWidth && !word.Contains("\n"))
                {
                    // Each appended word is followed by a space, and its width plus one space
                    // width is added to the line.
                    sb.Append(word + " ");
                    lineWidth += size.X + spaceWidth;
                }
                else if (word.Contains("\n"))
                {
                    // A word that holds newlines is appended whole, without a width test. Each
                    // newline adds a line.
                    string[] d = word.Split(new string[] { "\n" }, StringSplitOptions.None);
                    numOfLines += d.Length - 1;
                    // When the word ends with a newline the last piece is empty, so no space is
                    // added and lineWidth restarts at 0. Otherwise it restarts at the width of the
                    // text after the last newline plus a space.
                    sb.Append(word + (d[d.Length - 1] == "" ? "" : " "));
                    lineWidth = spriteFont.MeasureString(d[d.Length - 1]).X + (d[d.Length - 1] == "" ? 0 : spaceWidth); //fix if space at the end of line
                }
                else
                {
                    // The break is written before the word, so the new line starts with this word
                    // and its width alone.
                    numOfLines++;
                    sb.Append("\n" + word + " ");
                    lineWidth = size.X + spaceWidth;
                }
            }

            // The result is one string with '\n' breaks, with the line count returned through
            // numOfLines.
            return sb.ToString();
        }
    }
}
