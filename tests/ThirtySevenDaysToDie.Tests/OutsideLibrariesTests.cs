/*
 * Checks the level-file reader, the tween curves and the highscore store through the calls the
 * game itself makes. Each test builds its input in a temporary place, either a temp file or a
 * fresh storage root, and removes it in a finally block. The level test reads one XML document
 * that holds a texture item, a rectangle item, a path item and level-wide properties. The tween
 * test binds every transition and easing pair by name and drives it in fixed time steps. The
 * highscore test saves through PlayerManager and reads the scores back through a second Storage
 * instance.
 */
using System;
using System.IO;
using System.Linq;
using GLEED2D;
using Highscores2;
using Microsoft.Xna.Framework;
using ThirtySevenDaysToDie.Comic_Player;
using ThirtySevenDaysToDie.GamePlay;
using XNATweener;
using Xunit;

namespace ThirtySevenDaysToDie.Tests
{
    /// <summary>
    /// The replacements of the outside libraries (stubs/GLEED2D, stubs/XNATweener, stubs/Highscores2)
    /// as the game uses them: a level file read by the level readers, comic tweens bound by name,
    /// highscores saved at game end and read back.
    /// </summary>
    public class OutsideLibrariesTests
    {
        /// <summary>
        /// The goal's PATH property names walk_PATH, which appears later in the file, so the reader
        /// can only fill it in after all items are read. CAMERAMIN's -500.5 checks that fractions
        /// survive.
        /// </summary>
        const string LEVEL_XML =
@"<?xml version=""1.0"" encoding=""utf-8""?>
<Level Name=""Test"" Visible=""true"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">
  <Layers>
    <Layer Name=""Objects"" Visible=""false"">
      <Items>
        <Item xsi:type=""TextureItem"" Name=""g1_GOAL_KILLSATISFY"" Visible=""true"">
          <Position><X>10.5</X><Y>-20</Y></Position>
          <CustomProperties>
            <Property Name=""COUNTER"" Type=""string"" Description=""""><string>25</string></Property>
            <Property Name=""ORDER"" Type=""string"" Description=""""><string>2</string></Property>
            <Property Name=""PATH"" Type=""Item"" Description=""""><string>walk_PATH</string></Property>
          </CustomProperties>
          <Rotation>1.5</Rotation>
          <Scale><X>2</X><Y>3</Y></Scale>
          <asset_name>Markers/goal</asset_name>
        </Item>
        <Item xsi:type=""RectangleItem"" Name=""wall_BORDER"" Visible=""true"">
          <Position><X>-500</X><Y>-400</Y></Position>
          <CustomProperties />
          <Width>1000</Width>
          <Height>20</Height>
        </Item>
        <Item xsi:type=""PathItem"" Name=""walk_PATH"" Visible=""true"">
          <Position><X>0</X><Y>0</Y></Position>
          <CustomProperties>
            <Property Name=""LOOP"" Type=""bool"" Description=""""><boolean>true</boolean></Property>
          </CustomProperties>
          <WorldPoints>
            <Vector2><X>0</X><Y>0</Y></Vector2>
            <Vector2><X>100</X><Y>50</Y></Vector2>
          </WorldPoints>
        </Item>
      </Items>
    </Layer>
  </Layers>
  <CustomProperties>
    <Property Name=""CAMERAMIN"" Type=""Vector2"" Description=""""><Vector2><X>-1000</X><Y>-500.5</Y></Vector2></Property>
    <Property Name=""AMBIENTSMOKE"" Type=""Color"" Description=""""><Color><R>10</R><G>20</G><B>30</B><A>255</A><PackedValue>4280161290</PackedValue></Color></Property>
  </CustomProperties>
</Level>";

        [Fact]
        public void LevelFileReadsBackEveryItemKindWithItsProperties()
        {
            // GetTempFileName creates an empty file, which WriteAllText then overwrites with the
            // level.
            string file = Path.GetTempFileName();
            File.WriteAllText(file, LEVEL_XML);
            try
            {
                Level level = Level.FromFile(file, null);

                // Custom property values come back already typed, so they are cast to Vector2 and
                // Color rather than parsed.
                Assert.Equal(new Vector2(-1000, -500.5f), (Vector2)level.CustomProperties["CAMERAMIN"].value);
                Assert.Equal(new Color(10, 20, 30, 255), (Color)level.CustomProperties["AMBIENTSMOKE"].value);

                // The indexes 0 to 2 depend on items keeping their file order.
                Item[] items = level.Layers[0].Items.ToArray();
                TextureItem goal = Assert.IsType<TextureItem>(items[0]);
                Assert.Equal(new Vector2(10.5f, -20), goal.Position);
                Assert.Equal(1.5f, goal.Rotation);
                Assert.Equal(new Vector2(2, 3), goal.Scale);
                // The goal reader of the game turns the string properties into the condition.
                Condition c = GlobalFunctions.Read_Condition(goal, GlobalFunctions.GetObjectName(goal));
                // The string properties are parsed into numbers: COUNTER "25" becomes 25 and ORDER
                // "2" becomes 2.
                Assert.Equal(25, c.Counter);
                Assert.Equal(2, c.Order);

                RectangleItem wall = Assert.IsType<RectangleItem>(items[1]);
                // X and Y come from Position (-500, -400), and width and height come from Width
                // and Height (1000, 20).
                Assert.Equal(new Rectangle(-500, -400, 1000, 20), wall.GetRectnage);

                PathItem path = Assert.IsType<PathItem>(items[2]);
                Assert.Equal(new[] { new Vector2(0, 0), new Vector2(100, 50) }, path.WorldPoints);
                Assert.True((bool)path.CustomProperties["LOOP"].value);
                // An Item property holds the item it names, read after the whole file.
                Assert.Same(path, goal.CustomProperties["PATH"].value);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void EveryComicTransitionFollowsItsCurveAndEndsAtItsTarget()
        {
            // Transitions 1 to 11 are each tried with every Easing value.
            for (int transition = 1; transition <= 11; transition++)
            {
                // Indexed by (int)easing with room for three entries, so a fourth Easing value
                // would overflow the array.
                float[] half = new float[3];
                foreach (Easing easing in Enum.GetValues(typeof(Easing)))
                {
                    // Bound the way ComicPlayer.GetTweeningFunction binds a point's curve.
                    ObjectPoint op = new ObjectPoint() { XmlTransition = transition, Easing = easing };
                    TweeningFunction f = (TweeningFunction)Delegate.CreateDelegate(typeof(TweeningFunction), op.Transition, op.Easing.ToString());

                    // The tween runs from 10 to 50 over 2 s, so the straight line is at 10 + 40 ×
                    // 0.5 = 30 at the 1 s mark.
                    Tweener t = new Tweener(10f, 50f, TimeSpan.FromSeconds(2), f);
                    t.OneTimeUpdate(TimeSpan.FromSeconds(1));
                    half[(int)easing] = t.Position;
                    // At 1.999 s the value must be near the target; the 48 to 52 window allows a
                    // small miss either side.
                    t.OneTimeUpdate(TimeSpan.FromSeconds(0.999));
                    Assert.InRange(t.Position, 48f, 52f);
                    // This step takes the total past 2 s, so the position must land exactly on 50
                    // and not beyond it.
                    t.OneTimeUpdate(TimeSpan.FromSeconds(0.01));
                    Assert.Equal(50f, t.Position);
                }
                // Half way, an in-out curve is half way; an ease-in lags and an ease-out leads,
                // except on the straight line.
                Assert.Equal(30f, half[(int)Easing.EaseInOut], 3);
                // Transition 1 is the straight line, where ease-in gives no lag either.
                if (transition == 1)
                    Assert.Equal(30f, half[(int)Easing.EaseIn], 3);
                else
                    Assert.True(half[(int)Easing.EaseIn] < 29f && half[(int)Easing.EaseOut] > 31f, "transition " + transition);
            }
        }

        [Fact]
        public void SavedHighscoresReadBackBestFirst()
        {
            // A Guid in the name gives every run its own folder.
            string root = Path.Combine(Path.GetTempPath(), "37days-hs-" + Guid.NewGuid());
            // The old root and instance are kept so that the finally block can put them back.
            string oldRoot = Environment.GetEnvironmentVariable("XNA_STORAGE_ROOT");
            Game game = GameDriver.Start();
            Storage oldStorage = Storage.Instance;
            // The root is set before Attach so that the new storage uses the empty folder.
            Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", root);
            try
            {
                {
                    // StartLoading alone is not enough; HasLoaded holds only after the following
                    // Update.
                    Storage.Attach(game, true, "37 Days to Die Data").StartLoading();
                    Storage.Instance.Update(new GameTime());
                    Assert.True(Storage.Instance.HasLoaded);

                    // Saved as GameManager saves at game end.
                    Assert.True(GlobalData.PlayerManager.SaveHighscores(new Highscore(DateTime.Now, "Ann", "SURVIVOR1", 500, 1, "")));
                    Assert.True(GlobalData.PlayerManager.SaveHighscores(new Highscore(DateTime.Now, "Bob", "SURVIVOR1", 900, 1, "")));
                    // A second table name checks that tables stay apart, and the insertion order
                    // 500, 900, 700 differs from the sorted result.
                    Assert.True(GlobalData.PlayerManager.SaveHighscores(new Highscore(DateTime.Now, "Cid", "STORY Easy", 2000, 4, "")));
                    Assert.True(GlobalData.PlayerManager.SaveHighscores(new Highscore(DateTime.Now, "Dan", "SURVIVOR1", 700, 1, "")));

                    // A new instance reads the tables from the device.
                    Storage.Attach(game, true, "37 Days to Die Data").StartLoading();
                    // This second instance's load must find the files the first instance wrote.
                    Storage.Instance.Update(new GameTime());

                    Highscore[] arena = Storage.Instance.QueryHighscores(null, "SURVIVOR1");
                    // Results come back by Score, highest first, not in the order they were saved.
                    Assert.Equal(new[] { "Bob", "Dan", "Ann" }, arena.Select(h => h.Gamertag));
                    Assert.Equal(new[] { 900, 700, 500 }, arena.Select(h => h.Score));
                    Highscore[] story = Storage.Instance.QueryHighscores(null, "STORY Easy");
                    Assert.Equal("Cid", Assert.Single(story).Gamertag);
                    Assert.Equal(4, story[0].Statistic);
                }
            }
            finally
            {
                // ToArray copies the matches so that Remove does not change the collection being
                // enumerated, and every Storage added here is removed.
                foreach (Storage storage in game.Components.OfType<Storage>().Where(c => c != oldStorage).ToArray())
                    game.Components.Remove(storage);
                Storage.Instance = oldStorage;
                // Restoring a null value removes the variable again if it was unset before.
                Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", oldRoot);
                // Directory.Delete throws on a missing folder, hence the check.
                if (Directory.Exists(root))
                    Directory.Delete(root, true);
            }
        }
    }
}
