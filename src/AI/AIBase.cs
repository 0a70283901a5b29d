using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using ThirtySevenDaysToDie.Objects;

namespace ThirtySevenDaysToDie.AI
{
    // Class: AIBase
    // ------------------------------------------
    // Contains all of the data needed to find an
    // AI path, as well as methods to do so. Contains
    // the templated Find_F method. Designed to be
    // derived from.
    public abstract class AIBase
    {
        // ------------------------------------------
        // CONSTANTS
        // ------------------------------------------
        // MAX_NODES
        // ------------------------------------------
        // The number of nodes available to the
        // pathfinding process.
        private const int MAX_NODES = 200;

        // costValue
        // ------------------------------------------
        // Cost for moving straight forward or diagonally,
        // needed to calculate the G cost.
        protected const int costStraight = 10, costDiagonal = 14;

        // ------------------------------------------
        // ATTRIBUTES
        // ------------------------------------------

        // ignoreObstacles_
        // ------------------------------------------
        // Whether or not to care about physics objects
        // when finding a path.
        protected bool ignoreObstacles_;

        // OpenList, ClosedList
        // ------------------------------------------
        // The list of nodes that are available but not
        // part of the path, and the list of nodes that
        // are not available/part of the path itself.
        protected List<Node> OpenList = new List<Node>(MAX_NODES);
        /// <summary>
        /// Both lists are emptied back into freeNodes_ at the start of each search. Until then
        /// their nodes stay out of the pool and are not reused.
        /// </summary>
        protected List<Node> ClosedList = new List<Node>(MAX_NODES);

        // path_
        // ------------------------------------------
        // The path that was last found by the Pathfinding
        // class. Contains a Rectangle which represents an
        // area that the AI should go to relative to the world.
        protected AIPath path_;

        // StartNode_ and EndNode_
        // ------------------------------------------
        // The nodes defined as the start and end of the path,
        // basically the node representation of the current enemy
        // location, and the target node location.
        protected Node StartNode_;
        protected Node EndNode_;

        // freeNodes_
        // ------------------------------------------
        // This data structure holds the unused nodes that
        // are not part of either list. The AI class will
        // grab a node out of this data structure anytime
        // it needs and reallocate one into a list.
        protected Queue<Node> freeNodes_;

        // nodes_
        // ------------------------------------------
        // An array that holds all of the nodes that
        // are used in the pathfinding process.
        protected Node[] nodes_;

        // sideLength_
        // ------------------------------------------
        // The length in pixels of the space representing
        // one node.
        protected int sideLength_ = 1;

        // ------------------------------------------
        // METHODS
        // ------------------------------------------

        // Constructor
        // ------------------------------------------
        // Initializes the path, the queue of nodes, and
        // the array of nodes, populating the queue with
        // all of the nodes in the array.
        public AIBase()
        {
            path_ = new AIPath();
            // Searches never allocate. Every pooled node is created here and afterwards only moves
            // between freeNodes_, OpenList and ClosedList.
            freeNodes_ = new Queue<Node>(MAX_NODES);
            nodes_ = new Node[MAX_NODES];
            for (int i = 0; i < MAX_NODES; i++)
            {
                nodes_[i] = new Node();
                freeNodes_.Enqueue(nodes_[i]);
            }
        }

        // Initialize
        // ------------------------------------------
        // Virtual method so that children can have custom
        // initialization, but must set the width of each
        // node and the path's side length.
        public virtual void Initialize(int sideLength)
        {
            // Set both together. CheckNode builds obstacle rectangles from sideLength_, and AIPath
            // builds output rectangles from its own copy. A zero side length makes Vector2Node
            // divide by zero.
            sideLength_ = sideLength;
            path_.SideLength = sideLength_;
        }

        // Find_F
        // ------------------------------------------
        // Templated method so that derived classes can
        // implement their own pathfinding strategies
        // depending on node situation.
        protected abstract void Find_F(Node n);

        // Find_Dist
        // ------------------------------------------
        // Finds the total distance between two nodes
        // by taking the absolute value of the difference
        // in X and Y positions.
        protected int Find_Dist(Node A, Node B)
        {
            // Manhattan distance in cells, so a straight neighbour is 1 and a diagonal neighbour
            // is 2. For example, (2,3) to (5,1) gives 3 + 2 = 5.
            return Math.Abs(A.X - B.X) + Math.Abs(A.Y - B.Y);
        }

        // Add_Open
        // ------------------------------------------
        // Examines the eight nodes surrounding the given
        // node and adds them to the open node list,
        // provided they aren't blocked or already in
        // one of the lists.
        protected void Add_Open(Node n)
        {
            if (n == null)
                return;

            // Top
            Node temp = freeNodes_.Dequeue();
            // Each candidate is a fresh pooled node. If fewer than eight are free, Queue.Dequeue
            // throws InvalidOperationException.
            temp.Initialize(n.X, n.Y - 1, n);
            CheckNode(temp);


            // Top right
            temp = freeNodes_.Dequeue();
            temp.Initialize(n.X + 1, n.Y - 1, n);
            CheckNode(temp);

            // Right
            temp = freeNodes_.Dequeue();
            temp.Initialize(n.X + 1, n.Y, n);
            CheckNode(temp);

            // Bottom right
            temp = freeNodes_.Dequeue();
            temp.Initialize(n.X + 1, n.Y + 1, n);
            CheckNode(temp);

            // Bottom
            temp = freeNodes_.Dequeue();
            temp.Initialize(n.X, n.Y + 1, n);
            CheckNode(temp);

            // Bottom left
            temp = freeNodes_.Dequeue();
            temp.Initialize(n.X - 1, n.Y + 1, n);
            CheckNode(temp);

            // Left
            temp = freeNodes_.Dequeue();
            temp.Initialize(n.X - 1, n.Y, n);
            CheckNode(temp);

            // Top left
            temp = freeNodes_.Dequeue();
            temp.Initialize(n.X - 1, n.Y - 1, n);
            CheckNode(temp);
        }

        private void CheckNode(Node node)
        {
            // The overloaded == compares X and Y only, so this matches the pooled copy at the goal
            // cell. It skips the blocked and duplicate checks, and F = 0 makes it the cheapest
            // open entry while no F is negative.
            if (node == EndNode_)
            {
                node.F = 0;
                OpenList.Add(node);
                return;
            }

            // Pixel rectangle of the cell in world space. With side 32, cell (2,-1) gives (64,
            // -32, 32, 32).
            Rectangle temp = new Rectangle(node.X * sideLength_, node.Y * sideLength_, sideLength_, sideLength_);

            // Rejected candidates go straight back to the pool, so only accepted nodes drain it.
            if (CheckBlocked(node, ref temp))
            {
                freeNodes_.Enqueue(node);
                return;
            }

            // Matches by position, so a cell already reached by another route keeps its first
            // parent and cost.
            if (CheckIfInOpen(node))
            {
                freeNodes_.Enqueue(node);
                return;
            }

            if (CheckIfInClosed(node))
            {
                freeNodes_.Enqueue(node);
                return;
            }

            // F must be set before the node is listed, because Find_Cheapest reads it.
            Find_F(node);
            OpenList.Add(node);
        }

        // CheckIntersects
        // ------------------------------------------
        // Calculates whether or not a node intersects with
        // any of the specified objects by checking if the
        // rectangle which encompasses the area contains the
        // position of any of the objects.
        private bool CheckIntersects(Node node, GameObject[] objects, ref Rectangle rec)
        {
            if (objects == null)
                return false;
            foreach (GameObject o in objects)
            {
                if (rec.Contains((int)o.Position.X, (int)o.Position.Y))
                    return true;
            }
            return false;
        }

        // Find_G
        // ------------------------------------------
        // Calculates the cost to use this node. It is
        // the parent's cost + the cost to get from its
        // parent.
        protected void Find_G(Node n)
        {
            if (n.Parent != null)
            {
                // This adds onto a G that Node.Initialize zeroed, so call it once per initialized
                // node; a second call adds the step cost again. For example, a diagonal step from
                // a parent with G 24 gives 38.
                if (Find_Dist(n, n.Parent) == 1)
                    n.G += costStraight;
                else
                    n.G += costDiagonal;
                n.G += n.Parent.G;
            }
        }

        // Find_H
        // ------------------------------------------
        // Calculates the amount of how much the cost is to use this node.
        // That is, how far it is away from the ending node.
        protected void Find_H(Node n)
        {
            int a = Find_Dist(n, EndNode_);
            // For example, 3 cells across and 2 down gives 5 * 10 = 50.
            n.H = a * costStraight;
        }

        // Add_Closed
        // ------------------------------------------
        // Moves a node from the open node list to the
        // closed node list if it exists.
        protected void Add_Closed(Node n)
        {
            if (n == null)
                return;

            // Contains and Remove go through Node.Equals, which matches by position. The instance
            // removed from OpenList can therefore differ from the n added to ClosedList.
            if(OpenList.Contains(n))
            {
                OpenList.Remove(n);
                ClosedList.Add(n);
            }
        }

        // CheckBlocked
        // ------------------------------------------
        // Determines whether or not a node is blocked
        // by another physics object.
        protected bool CheckBlocked(Node node, ref Rectangle rec)
        {
            if (ignoreObstacles_)
                return false;
            return GameData.LEVEL.LevelData.CheckIfBusy(rec);
        }

        // CheckIfInOpen, CheckIfInClosed
        // ------------------------------------------
        // Determines whether or not a node is found in
        // the open node list, or the nodes that are part
        // of the path.
        protected bool CheckIfInOpen(Node node)
        {
            foreach (Node n in OpenList)
            {
                if (n == node)
                    return true;
            }
            return false;
        }
        protected bool CheckIfInClosed(Node node)
        {
            foreach (Node n in ClosedList)
            {
                if (n == node)
                    return true;
            }
            return false;
        }

        // Find_Cheapest
        // ------------------------------------------
        // Returns the node in the open list that has
        // the lower F value.
        protected Node Find_Cheapest()
        {
            // An empty list returns null, which callers treat as no route left.
            if (OpenList.Count == 0)
                return null;

            Node c = OpenList[0];
            foreach (Node n in OpenList)
            {
                // The comparison is strict, so on equal F the earliest-added node wins.
                if (n.F < c.F)
                    c = n;
            }
            return c;
        }

        // Vector2Node
        // ------------------------------------------
        // Returns a node based on the specified
        // parameters. Converts a vector2 into a node
        // by dividing the vector X and Y by the side
        // length, resulting in the grid location of the
        // given position.
        protected void Vector2Node(Vector2 position, Node node)
        {
            int posX, posY;
            // Integer division truncates toward zero, so negative coordinates are shifted one cell
            // first. With side 32, X = -10 gives (int)(-42) / 32 = -1 instead of 0.
            if (position.X < 0)
                posX = (int)(position.X - sideLength_) / sideLength_;
            else
                posX = (int)(position.X) / sideLength_;
            if (position.Y < 0)
                posY = (int)(position.Y - sideLength_) / sideLength_;
            else
                posY = (int)(position.Y) / sideLength_;

            node.X = posX;
            node.Y = posY;
            // Only position and parent are set here. Callers reset F, G and H through
            // Node.Initialize beforehand.
            node.Parent = null;
        }

        // ------------------------------------------
        // PROPERTIES
        // ------------------------------------------
        public bool IgnoreObstacles
        {
            get
            {
                return ignoreObstacles_;
            }
            set
            {
                ignoreObstacles_ = value;
            }
        }

        public int SideLength
        {
            get
            {
                return sideLength_;
            }
            // Sets only this copy. path_ keeps its old side length unless Initialize is used.
            set
            {
                sideLength_ = value;
            }
        }
    }
}
