using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Objects;

namespace ThirtySevenDaysToDie.AI
{
    public class Pathfinding : AIBase
    {
        // ------------------------------------------
        // CONSTANTS
        // ------------------------------------------
        // MAX_NODES
        // ------------------------------------------
        // For path finding. Configures how many nodes
        // are examined before the search stops.
        private const int MAX_NODES = 2;

        // ------------------------------------------
        // METHODS
        // ------------------------------------------

        // Constructor
        // ------------------------------------------
        public Pathfinding()
        {
            StartNode_ = new Node();
            EndNode_ = new Node();
        }

        public override void Initialize(int sideLength)
        {
            base.Initialize(sideLength);
        }

        protected override void Find_F(Node n)
        {
            Find_G(n);
            Find_H(n);
            n.F = n.G + n.H;
        }

        // FindPath
        // ------------------------------------------
        // Finds a path from the given start location
        // to the end location.
        // 
        // The positions are converted to Node-Space
        // before the pathfinding process starts.
        // Arguments: The world positions to do the
        // pathfinding process with.
        public AIPath FindPath(Vector2 PosStart, Vector2 PosEnd)
        {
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

            // Initialization.
            StartNode_.Initialize(0, 0, null);
            EndNode_.Initialize(0, 0, null);

            // Both nodes were reset just before, because Vector2Node sets only X, Y and Parent.
            Vector2Node(PosStart, StartNode_);
            Vector2Node(PosEnd, EndNode_);

            // Start node is the same as the end node.
            if (StartNode_ == EndNode_)
            {
                // Same cell by position returns an empty path. startPos and endPos keep the
                // previous call's values.
                return path_;
            }

            // Add the start node to the closed list, and then add the nodes around it
            // to the open list.
            Add_Closed(StartNode_);
            Add_Open(StartNode_);

            Node n = null, oldn = null;
            // Loop until a path is found, or it is determined that one can't be found.
            for (int i = 0; i < MAX_NODES; i++)
            {
                n = Find_Cheapest();

                if (n == null)
                    break; // There are no possible paths left so finish pathfinding.

                Add_Closed(n);

                // Catches the pooled copy of the goal cell, which CheckNode gave F = 0.
                if (n == EndNode_)
                {
                    EndNode_.Parent = oldn;
                    break;
                }
                if (n.Near(EndNode_)) // Path is finished. Stop finding nodes and add final node.
                {
                    EndNode_.Parent = n;
                    Add_Closed(EndNode_);
                    break;
                }
                Add_Open(n);

                oldn = n;
            }

            // Nothing is closed only when the first Find_Cheapest found no open node, meaning all
            // eight neighbours of the start were blocked. That case returns null, unlike the empty
            // path above.
            if (ClosedList.Count == 0)
                return null;

            // Traces from the last closed node back through Parent. The start node has no parent
            // and is not added.
            for (Node z = ClosedList[ClosedList.Count - 1]; z.Parent != null; z = z.Parent)
                path_.AddNode(z);
            // startPos and endPos describe the full request even when the loop stopped before
            // reaching the goal.
            path_.Setup(StartNode_, EndNode_);

            return path_;
        }
    }
}
