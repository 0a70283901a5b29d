/*
 * Data for one enemy type a Gate may release: its active time window, spawn quantity and batch
 * size, a selection weight, and movement and combat tuning fields. Gate reads Start, Stop, Chance,
 * Min, Max and SpawnAtOnce when choosing and emitting spawns. The remaining values are only stored
 * here.
 */
using System;
using ThirtySevenDaysToDie.AI;

namespace ThirtySevenDaysToDie.Objects.Gates {
    public class GateSpawn {
        /// <summary>
        /// Defaults for a spawn without explicit values: 5 to 10 enemies inclusive, with weight
        /// 1.0.
        /// </summary>
        public const int MINIMUM = 5;
        public const int MAXIMUM = 10;
        public const float CHANCE = 1.0f;

        #region ATTRIBUTES
        private char type_;
        /// <summary>
        /// Level time in milliseconds. Gate treats 0 or less on either bound as no limit.
        /// </summary>
        private int start_, stop_;
        private int min_ = GateSpawn.MINIMUM;
        private int max_ = GateSpawn.MAXIMUM;
        /// <summary>
        /// Left at 0 by default, and Gate raises any value below 1 to 1.
        /// </summary>
        private int spawnAtOnce_;
        private float speed_;
        private int hp_;
        /// <summary>
        /// Multiplies the random score in Gate.CalculateSpawn. A weight of 0 always scores 0, so it
        /// wins only when no other candidate scores higher.
        /// </summary>
        private float chance_ = GateSpawn.CHANCE;
        private PathTracing path_;
        private bool wander_;
        private bool chase_;
        private int convertTime_;
        private int numberOfBalls_;

        /// <summary>
        /// SCORE and REPOS default to -1, while the other public fields default to 0. This class
        /// does not read any of them.
        /// </summary>
        public int SCORE = -1;

        public int SHOOTDELAY;
        public int COOLDOWN;
        public int FIRETIME;
        public int BULLETSPEED;
        public int BULLETLIFE;

        public int BOMBCD;

        public int BOMPLANTBCD;

        public int CHARGECD;
        public int CHARGESPEED;
        public float GUN_ROTATESPEED;
        public float SHIELD_ROTATESPEED;
        public int GUN_HP;
        public int SHIELD_HP;
        public int REPOS = -1;
        #endregion

        #region CTOR
        public GateSpawn() {
        }
        #endregion

        #region METHODS
        #endregion

        #region PROPERTIES    
        public int Start {
            get { return start_; }
            set { start_ = value; }
        }

        public int Stop {
            get { return stop_; }
            set { stop_ = value; }
        }

        public char Type {
            get { return type_; }
            set { type_ = value; }
        }

        public int Min {
            get { return min_; }
            set { min_ = value; }
        }

        public int Max {
            get { return max_; }
            set { max_ = value; }
        }

        public int SpawnAtOnce {
            get { return spawnAtOnce_; }
            set { spawnAtOnce_ = value; }
        }

        public float Speed {
            get { return speed_; }
            set { speed_ = value; }
        }

        public int HP {
            get { return hp_; }
            set { hp_ = value; }
        }

        public float Chance {
            get { return chance_; }
            set { chance_ = value; }
        }

        public PathTracing Path {
            get { return path_; }
            set { path_ = value; }
        }

        public bool Wander {
            get { return wander_; }
            set { wander_ = value; }
        }

        public bool Chase {
            get { return chase_; }
            set { chase_ = value; }
        }

        public int ConvertTime {
            get { return convertTime_; }
            set { convertTime_ = value; }
        }

        public int NumberOfBalls {
            get { return numberOfBalls_; }
            set { numberOfBalls_ = value; }
        }
        #endregion
    }
}
