/*
 * Walks an object through an ordered array of waypoints by asking a Pathfinding instance for a
 * route from the current position to the current waypoint. Initialize must run before FindPath,
 * which reads the waypoint array and the cell size it sets.
 */
using Microsoft.Xna.Framework;

namespace ThirtySevenDaysToDie.AI
{
    public class PathTracing
    {
        public const bool LOOP = false;

        private Pathfinding pf_;
        private Vector2[] tracePath_;
        private AIPath path_;
        /// <summary>
        /// Index into tracePath_ of the waypoint being routed to; FindPath advances it only when a
        /// route comes back empty.
        /// </summary>
        private int currentNode_;
        private string name_;
        private bool looping_;

        public PathTracing()
        {
            pf_ = new Pathfinding();
        }

        public void Initialize(int sideLength, string name, Vector2[] tracePath, bool ignoreObstacles)
        {
            pf_.Initialize(sideLength);
            name_ = name;
            tracePath_ = tracePath;
            pf_.IgnoreObstacles = ignoreObstacles;
            currentNode_ = 0;
        }

        /// <summary>
        /// Skips waypoints whose route is empty, for example when PosStart already lies in that
        /// waypoint's cell, and returns null once all waypoints are used.
        /// </summary>
        public AIPath FindPath(Vector2 PosStart)
        {
            // Skip zeroed path.
            do
            {
                if (currentNode_ >= tracePath_.Length)
                    return null;

                // The returned AIPath is the Pathfinding instance's own object, cleared and
                // refilled by its next search.
                path_ = pf_.FindPath(PosStart, tracePath_[currentNode_]);
                if (path_ == null)
                    break;
                if (path_.Positions.Count == 0)
                    currentNode_++;
            } while (path_.Positions.Count == 0);

            return path_;
        }

        public bool Looping
        {
            get
            {
                return looping_;
            }
            set
            {
                looping_ = value;
            }
        }

        public string Name
        {
            get
            {
                return name_;
            }
        }

        public Vector2[] TracePath
        {
            get
            {
                return tracePath_;
            }
        }

        public bool IgnoreObstacles
        {
            get
            {
                return pf_.IgnoreObstacles;
            }
            set
            {
                pf_.IgnoreObstacles = value;
            }
        }
    }
}
