using System.Collections.Generic;
using Microsoft.Xna.Framework;
using ThirtySevenDaysToDie.Objects;

namespace ThirtySevenDaysToDie.AI
{
    public class ObjectAvoiding : AIBase
    {
        private const int MAX_NODES = 200;
        /// <summary>
        /// Serves both as the proximity threshold in Node-Space cells and as the number of
        /// expansions per search.
        /// </summary>
        private const int MAX_RANGE = 10;

        /// <summary>
        /// Refilled by IsInProximity on every call, and holds at most the one enemy node.
        /// </summary>
        protected List<Node> AvoidList_ = new List<Node>(MAX_NODES);
        // ------------------------------------------
        // ATTRIBUTES
        // ------------------------------------------

        // myList_, enemy_, tempNode_
        // ------------------------------------------
        // The entities on the same team, the enemy
        // being avoided, and the node holding the
        // enemy's position in Node-Space.
        private List<GameObject> myList_;
        private GameObject enemy_;
        private Node tempNode_;

        // ------------------------------------------
        // METHODS
        // ------------------------------------------
        public ObjectAvoiding()
        {
            tempNode_ = new Node();
            StartNode_ = new Node();
            EndNode_ = new Node();
        }

        public override void Initialize(int sideLength)
        {
            base.Initialize(sideLength);
        }

        // AvoidObject
        // ------------------------------------------
        // Finds a path away from a given object.
        // The start node is determined by the entity
        // planning the path; if the enemy is within
        // range, the path leads to the most costly node
        // reached, weighted by closeness to the enemy.
        //
        // Parameters:
        // Takes in the person who is planning the path,
        // the list of entities that are on the same team
        // as the person, and the enemy entity itself.
        public AIPath AvoidObject(GameObject me, List<GameObject> myList, GameObject enemy)
        {
            myList_ = myList;
            enemy_ = enemy;
            // Refresh node list.
            while (OpenList.Count > 0)
            {
                freeNodes_.Enqueue(OpenList[0]);
                OpenList.RemoveAt(0);
            }
            while (ClosedList.Count > 0)
            {
                freeNodes_.Enqueue(ClosedList[0]);
                ClosedList.RemoveAt(0);
            }

            path_.Positions.Clear();

            // Initialization
            StartNode_.Initialize(0, 0, null);

            // StartNode_ must be placed before IsInProximity, which measures the enemy distance
            // from it.
            Vector2Node(me.Position, StartNode_);

            // Out of range returns path_ with Positions already cleared, so the result is an empty
            // path rather than null.
            if (!IsInProximity())
                return path_;

            Add_Closed(StartNode_);
            // Must follow IsInProximity, because Find_F on each new neighbour reads AvoidList_.
            Add_Open(StartNode_);

            Node farNode = null, tempNode = null;

            // At most 1 + 10 Add_Open calls, so at most 88 nodes leave the pool of 200.
            for (int i = 0; i < MAX_RANGE; i++)
            {
                tempNode = Find_Cheapest();

                if (tempNode == null)
                    break; // There are no possible paths left so finish pathfinding.

                Add_Closed(tempNode);
                // G is computed on closing because Find_F here does not set it. Each node is
                // closed once, so the addition in Find_G runs once.
                Find_G(tempNode);

                // The comparison is strict, so ties keep the first node found.
                if (farNode == null || tempNode.G > farNode.G)
                {
                    farNode = tempNode;
                }

                Add_Open(tempNode);
            }

            if (farNode == null)
                return path_;

            path_.Setup(StartNode_, farNode);
            for (; farNode.Parent != null; farNode = farNode.Parent)
                path_.AddNode(farNode);

            // Returns the shared path_ instance, which the next call clears.
            return path_;
        }

        private bool IsInProximity()
        {
            AvoidList_.Clear();
            Vector2Node(enemy_.Position, tempNode_);
            // F is borrowed to hold the Manhattan distance. This node is never opened, so the
            // value is not used as a cost.
            tempNode_.F = Find_Dist(tempNode_, StartNode_);
            if (tempNode_.F < MAX_RANGE)
            {
                AvoidList_.Add(tempNode_);
                return true;
            }
            return false;
        }

        protected override void Find_F(Node n)
        {
            int i;

            foreach (Node m in AvoidList_)
            {
                i = Find_Dist(n, m);
                // Closer to the enemy means a higher F and later expansion. Distance 3 adds (10 -
                // 3 + 1) * 10 = 80, distance 10 adds 10, and distance 12 adds -10.
                n.F += (MAX_RANGE - i + 1) * 10;
            }
        }
    }
}
