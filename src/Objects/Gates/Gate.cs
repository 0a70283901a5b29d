/*
 * A spawn portal driven by a timed state machine in Update. It waits, rolls whether to open, picks
 * one GateSpawn entry, raises OnSpawn in batches until the rolled quantity is used up, then
 * closes. counter_ times the current step in milliseconds and resets at each step change, while
 * levelTime_ keeps running to decide which spawns are active. EnablePortal and DisablePortal only
 * recolor and re-animate the two graphics components. Initialize must run to place the gate and
 * mark it alive.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Graphics;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Objects.Components;

namespace ThirtySevenDaysToDie.Objects.Gates {
    public class Gate : GameObject {
        #region CONSTANTS
        /// <summary>
        /// Defaults in milliseconds: TIMER before the first roll and INTERVAL between later rolls.
        /// CHANCE is the opening probability, and 1.0 always opens.
        /// </summary>
        public const int INTERVAL = 10000;
        public const int TIMER = 5000;
        public const float CHANCE = 1.0f;
        private const int SPAWN_INTERVAL = 500;
        private const int SPAWN_TIMER = 1000;
        #endregion

        #region ENUMS
        /// <summary>
        /// TIMER runs once. SPAWNTIMER and SPAWNINTERVAL run while open, and INTERVAL runs while
        /// closed between openings.
        /// </summary>
        private enum SpawnStep {
            TIMER,
            INTERVAL,
            SPAWNTIMER,
            SPAWNINTERVAL,
        }
        #endregion

        #region DELEGATES
        public delegate void SpawnHandler(GateSpawn spawn, Vector2 position, int count);
        #endregion

        #region EVENTS
        /// <summary>
        /// Update invokes this event directly, so a handler must be attached before a gate with
        /// spawns opens.
        /// </summary>
        public event SpawnHandler OnSpawn;
        #endregion

        #region ATTRIBUTES
        private SpawnStep spawnStep_;
        private int counter_, levelTime_;
        private int interval_ = Gate.INTERVAL;
        private int timer_ = Gate.TIMER;
        private float chance_ = Gate.CHANCE;
        private List<GateSpawn> spawns_ = new List<GateSpawn>();
        private GateSpawn activeSpawn_;
        /// <summary>
        /// Enemies remaining in the current opening. The last batch is not trimmed, so the value
        /// can end below zero.
        /// </summary>
        private int qty_;
        public GraphicsComponent border_;
        public GraphicsComponent center_;
        private int spawnCount_ = 1;
        #endregion

        #region CTOR
        public Gate()
            : base("GATE", EnemiesResource.getInstance, 4) {
            Texture2D border = res_.LoadAsset(objectName_, "GATEOFF");
            Texture2D border_on = res_.LoadAsset(objectName_, "GATEON");
            Texture2D center = res_.LoadAsset(objectName_, "GATEAOFF");
            Texture2D center_on = res_.LoadAsset(objectName_, "GATEAON");
            // Components are later looked up by the names CenterGC and BorderGC, so these strings
            // must match EnablePortal and DisablePortal.
            this.center_ = new GraphicsComponent("CenterGC", this, center, center_on, new Vector2(149, 149));
            Animation centerOn = new Animation(745, 149, 5, 0, 0, 10, 1);
            Animation centerOff = new Animation(596, 149, 4, 0, 0, 10, 1);
            this.center_.AnimatingSprite.Animations.Add("AnimOn", centerOn);
            this.center_.AnimatingSprite.Animations.Add("AnimOff", centerOff);
            this.center_.AnimatingSprite.CurrentAnimation = "AnimOff";
            this.center_.AnimatingSprite.StartAnimation();
            this.center_.ObjectColor = ObjectColor.red;
            this.Components.Add(this.center_);
            this.border_ = new GraphicsComponent("BorderGC", this, border, border_on);
            this.border_.ObjectColor = ObjectColor.red;
            this.Components.Add(this.border_);
        }
        #endregion

        #region METHODS
        public void Initialize(Vector2 position) {
            this.position_ = position;
            this.center_.SetTransform(position, 0);
            this.border_.SetTransform(position, 0);
            this.isAlive_ = true;
        }

        public override void Delete() {
            base.Delete();
        }

        public override void Update(GameTime time) {
            base.Update(time);
            // levelTime_ advances even with no spawns, so Start and Stop windows measure time
            // since the gate began updating.
            levelTime_ += time.ElapsedGameTime.Milliseconds;

            // With an empty spawn list, the state machine stays frozen on its current step.
            if (spawns_.Count == 0)
                return;
            counter_ += time.ElapsedGameTime.Milliseconds;
            switch (spawnStep_) {
                case SpawnStep.TIMER:
                    // The comparison is strictly greater, so with timer_ 5000 the roll happens on
                    // the first frame after more than 5 s have accumulated.
                    if (this.counter_ > this.timer_) {
                        if (CalculateOpeningChance()) {
                            EnablePortal();
                            spawnStep_ = SpawnStep.SPAWNTIMER;
                        } else {
                            spawnStep_ = SpawnStep.INTERVAL;
                        }
                        counter_ = 0;
                    }
                    break;
                case SpawnStep.INTERVAL:
                    if (this.counter_ > this.interval_) {
                        if (CalculateOpeningChance()) {
                            EnablePortal();
                            spawnStep_ = SpawnStep.SPAWNTIMER;
                        } else {
                            spawnStep_ = SpawnStep.INTERVAL;
                        }
                        counter_ = 0;
                    }
                    break;
                case SpawnStep.SPAWNTIMER:
                    if (this.counter_ > Gate.SPAWN_TIMER) {
                        counter_ = 0;
                        spawnStep_ = SpawnStep.SPAWNINTERVAL;
                        // The step changes before CalculateSpawn, so the machine moves on even
                        // when no spawn qualifies. qty_ then keeps its previous value, normally
                        // zero or less, and the next tick closes the portal without spawning.
                        CalculateSpawn();
                    }
                    break;
                case SpawnStep.SPAWNINTERVAL:
                    if (this.counter_ > Gate.SPAWN_INTERVAL) {
                        counter_ = 0;
                        // Batches are subtracted whole. With qty_ 7 and spawnCount_ 3, OnSpawn
                        // fires three times for 9 enemies and qty_ ends at -2. The following tick
                        // closes the portal.
                        if (this.qty_ > 0) {
                            this.qty_ -= this.spawnCount_;
                            OnSpawn(activeSpawn_, position_, this.spawnCount_);
                        } else {
                            spawnStep_ = SpawnStep.INTERVAL;
                            DisablePortal();
                        }
                    }
                    break;
                default: break;
            }
        }

        /// <summary>
        /// NextDouble is in [0, 1), so chance_ 1.0 always opens, 0 never opens, and 0.25 opens
        /// about one roll in four.
        /// </summary>
        private bool CalculateOpeningChance() {
            double chance = GlobalData.RND.NextDouble();
            if (chance < this.chance_)
                return true;
            else
                return false;
        }

        private void EnablePortal() {
            ((GraphicsComponent)(this.components_.GetComponent("BorderGC"))).ObjectColor = ObjectColor.blue;
            ((GraphicsComponent)(this.components_.GetComponent("CenterGC"))).ObjectColor = ObjectColor.blue;
            ((GraphicsComponent)(this.components_.GetComponent("CenterGC"))).AnimatingSprite.CurrentAnimation = "AnimOn";
            ((GraphicsComponent)(this.components_.GetComponent("CenterGC"))).AnimatingSprite.StartAnimation();
        }

        private void DisablePortal() {
            ((GraphicsComponent)(this.components_.GetComponent("BorderGC"))).ObjectColor = ObjectColor.red;
            ((GraphicsComponent)(this.components_.GetComponent("CenterGC"))).ObjectColor = ObjectColor.red;
            ((GraphicsComponent)(this.components_.GetComponent("CenterGC"))).AnimatingSprite.CurrentAnimation = "AnimOff";
            ((GraphicsComponent)(this.components_.GetComponent("CenterGC"))).AnimatingSprite.StartAnimation();
        }

        /// <summary>
        /// Each spawn whose Start..Stop window holds levelTime_ gets a random score scaled by its
        /// Chance, where 0 or less on either bound means unbounded. The highest score wins, and
        /// ties keep the earlier entry. Quantity and batch size are re-rolled whenever a new leader
        /// appears, so only the winner's values remain.
        /// </summary>
        private void CalculateSpawn() {
            List<float> calcs = new List<float>();
            int best = 0;
            this.activeSpawn_ = null;
            foreach (GateSpawn spawn in spawns_) {
                if (spawn.Start <= 0 || levelTime_ >= spawn.Start) {
                    if (spawn.Stop <= 0 || levelTime_ <= spawn.Stop) {
                        calcs.Add((float)GlobalData.RND.NextDouble() * spawn.Chance);
                        // best starts at index 0 before any score exists, so the Count == 1 test
                        // is what makes the first eligible spawn the initial leader.
                        if (calcs[calcs.Count - 1] > calcs[best] || calcs.Count == 1) {
                            best = calcs.Count - 1;
                            this.activeSpawn_ = spawn;
                            // Random.Next excludes its upper bound, hence Max + 1: Min 5 and Max
                            // 10 yield 5 to 10 inclusive.
                            qty_ = GlobalData.RND.Next(spawn.Min, spawn.Max + 1);
                            // A SpawnAtOnce of zero or less is raised to 1, so every tick spawns
                            // at least one enemy.
                            this.spawnCount_ = Math.Max(1, spawn.SpawnAtOnce);
                        }
                    }
                }
            }
        }

        public override void Draw(SpriteBatch batch) {
            base.Draw(batch);
        }
        #endregion

        #region PROPERTIES
        public List<GateSpawn> Spawns {
            get { return spawns_; }
        }

        public int Interval {
            get { return interval_; }
            set { interval_ = value; }
        }

        public int Timer {
            get { return timer_; }
            set { timer_ = value; }
        }

        public float Chance {
            get { return chance_; }
            set { chance_ = value; }
        }
        #endregion
    }
}
