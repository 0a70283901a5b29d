/*
 * Defines the save-storage data: PlayerData holds per-player values in parallel arrays indexed by
 * player slot, plus values shared by all players, and GameProgressData holds three unlock flags.
 * Name.Length sets the player count, and every other array is sized from it. The parameterless
 * constructors leave all properties at their defaults, so the arrays stay null until they are
 * assigned. The copy constructor and the name-based constructor give each new object its own
 * arrays of matching length.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;

namespace ThirtySevenDaysToDie.GamePlay
{
    /// <summary>
    /// The player information that will be saved to storage
    /// </summary>
    [Serializable] 
    public class PlayerData
    {

        public PlayerData()
        {
        }

        /// <summary>
        /// Builds a deep copy of the arrays, so changes to the copy never reach p's arrays. p.Name
        /// must not be null, and every array in p must be at least p.Name.Length long, or the loop
        /// throws.
        /// </summary>
        public PlayerData(PlayerData p)
        {   
            int temp = p.Name.Length;
            Name = new string[temp];
            Score = new int[temp];
            Lives = new int[temp];
            Bombs = new int[temp];
            ScoreToNextLife = new int[temp];
            ScoreToNextBomb = new int[temp];
            KillCounter = new int[temp];

            for (int i = 0; i < temp; i++)
            {
                Name[i] = p.Name[i];
                Score[i] = p.Score[i];
                Lives[i] = p.Lives[i];
                Bombs[i] = p.Bombs[i];
                ScoreToNextLife[i] = p.ScoreToNextLife[i];
                ScoreToNextBomb[i] = p.ScoreToNextBomb[i];
                KillCounter[i] = p.KillCounter[i];
            }
            // Fields shared by all players are value types and are copied directly.
            Difficulty = p.Difficulty;
            MultiplayerMode = p.MultiplayerMode;
            Continues = p.Continues;
            Checkpoint = p.Checkpoint;
            StoryChoice = p.StoryChoice;

        }

        /// <summary>
        /// Starts a new game for the given players. The name array is kept by reference, not
        /// copied. Each player gets 15 lives and 15 bombs. ScoreToNextLife, ScoreToNextBomb,
        /// KillCounter and StoryChoice keep their zero defaults.
        /// </summary>
        public PlayerData(string[] name)
        {
            int temp = name.Length;

            Name = name;
            Difficulty = Difficulty.Easy;
            MultiplayerMode = MultiplayerMode.Normal;
            Continues = 3;
            Checkpoint = 0;
            Score = new int[temp];
            Lives = new int[temp];
            Bombs = new int[temp];
            ScoreToNextLife = new int[temp];
            ScoreToNextBomb = new int[temp];
            KillCounter = new int[temp];

            for (int i = 0; i < temp; i++)
            {
                Score[i] = 0;
                Lives[i] = 15;
                Bombs[i] = 15;
            }
        }

        /// <summary>
        /// Resets scores and sets the same lives and bombs for every player, and also replaces the
        /// difficulty and continues. Name, Score, Lives and Bombs must already exist with matching
        /// lengths. Checkpoint, MultiplayerMode, KillCounter and the ScoreToNext arrays are left
        /// unchanged.
        /// </summary>
        public void Initialize(int lives, int bombs, Difficulty difficulty, int continues)
        {
            Difficulty = difficulty;
            Continues = continues;

            int temp = Name.Length;

            for (int i = 0; i < temp; i++)
            {
                Score[i] = 0;
                Lives[i] = lives;
                Bombs[i] = bombs;
            }
        }

        /// <summary>
        /// The length of this array defines how many players the other arrays describe.
        /// </summary>
        public string[] Name { get; set; }
        public int[] Score { get; set; }
        public Difficulty Difficulty { get; set; }
        public MultiplayerMode MultiplayerMode { get; set; }
        public int Continues { get; set; }
        public int[] Lives { get; set; }
        public int[] Bombs { get; set; }
        public int Checkpoint { get; set; }
        public int[] ScoreToNextLife { get; set; }
        public int[] ScoreToNextBomb { get; set; }
        public int[] KillCounter { get; set; }
        public int StoryChoice { get; set; }
    }

    /// <summary>
    /// The game progression that will be saved to storage
    /// </summary>
    [Serializable]
    public class GameProgressData
    {
        public GameProgressData()
        {
        }

        
        /// <summary>
        /// All three flags start false in a new instance.
        /// </summary>
        public bool UnlockEasy { get; set; }
        public bool UnlockNormal { get; set; }
        public bool UnlockHard { get; set; }
    }
}
