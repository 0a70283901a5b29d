/*
 * Picks random wander targets around a start point and returns a path to them from its own
 * Pathfinding instance. Initialize must run first to set the side length and radius. Each
 * FindNextRandom call keeps one target in PosEnd_ until the returned path shrinks to one position
 * or the call counter runs out.
 */
using System;
using System.Linq;
using ThirtySevenDaysToDie.AI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ThirtySevenDaysToDie.AI {
    public class RandomMovement {
        private const int PATHINGTIMER = 10;
        #region ATTRIBUTES
        private int ctr_;
        private int radius_;
        private Pathfinding pf_;
        private AIPath path_;
        private Vector2 PosEnd_;
        private bool pathExists_;
        private int sidelength_;
        #endregion

        #region CTOR
        public RandomMovement()  {
            this.pf_ = new Pathfinding();
            this.path_ = new AIPath();
        }
        #endregion

        #region METHODS
        public void Initialize(int sidelength, int radius) {
            this.sidelength_ = sidelength;
            this.pf_.Initialize(sidelength);
            this.path_.SideLength = sidelength;
            this.radius_ = radius;
        }

        /// <summary>
        /// A target lasts up to twelve calls. The call that picks it leaves ctr_ at 0, the next ten
        /// raise it to 10, and the twelfth resets it and clears pathExists_. A path is searched on
        /// every call, so the route always starts from the caller's current position.
        /// </summary>
        public AIPath FindNextRandom(Vector2 PosStart) {
            if (!this.pathExists_) {
                // Random.Next excludes its upper bound, so each offset lies in [-radius, radius -
                // 1]. With radius 3 the target is up to 3 left or up but only 2 right or down.
                // With radius 0 the target equals the start.
                int newX = GlobalData.RND.Next(-1 * this.radius_, this.radius_);
                int newY = GlobalData.RND.Next(-1 * this.radius_, this.radius_);
                this.PosEnd_ = new Vector2(newX, newY) + PosStart;
                // The checked box is a square of sidelength_ centred on the start. While it is
                // busy, pathExists_ stays false, so the next call draws a new target.
                if (GameData.LEVEL.LevelData.CheckIfBusy(new Rectangle((int)PosStart.X - this.sidelength_/2, (int)PosStart.Y - this.sidelength_/2, sidelength_, sidelength_))) {
                    this.path_.Positions.Clear();
                }
                else {
                    this.pathExists_ = true;
                }
                this.ctr_ = 0;
            }
            else if (this.ctr_ < PATHINGTIMER) {
                this.ctr_++;
            }
            else {
                this.ctr_ = 0;
                this.pathExists_ = false;
            }
            this.path_ = this.pf_.FindPath(PosStart, PosEnd_);
            // A path of zero or one position forces a new target on the next call.
            if (this.path_.Positions.Count <= 1) {
                this.pathExists_ = false;
            }
            return this.path_;
        }
        #endregion
    }
}
