namespace ThirtySevenDaysToDie.AI
{
    // Class: Node
    // ------------------------------------------
    // A single grid cell used by the pathfinding process.
    public class Node
    {

        // ------------------------------------------
        // ATTRIBUTES
        // ------------------------------------------

        // X
        // ------------------------------------------
        // The X coordinate of the node in Node-Space
        public int X;

        // Y
        // ------------------------------------------
        // The Y coordinate of the node in Node-Space
        public int Y;

        // Parent
        // ------------------------------------------
        // Which node the current node is a child of
        public Node Parent;

        // F, G, H
        // ------------------------------------------
        // The A* pathfinding equation. Explained
        // in more detail in the Pathfinding class.
        public int F;
        public int G;
        public int H;

        // ------------------------------------------
        // METHODS
        // ------------------------------------------

        // Constructor
        // ------------------------------------------
        // All values start at zero with no parent.
        public Node()
        {
        }

        // Initialize
        // ------------------------------------------
        // Sets up the node with the specified node-space
        // position, and sets the parent node. Also
        // resets all pathfinding variables.
        public void Initialize(int x, int y, Node parent)
        {
            // Pooled nodes are reused across searches. F, G and H must be zeroed here because
            // Find_G and ObjectAvoiding.Find_F add onto them.
            X = x;
            Y = y;
            Parent = parent;
            F = 0;
            G = 0;
            H = 0;
        }

        // Near
        // ------------------------------------------
        // Returns whether or not another node is adjacent
        // to this node
        public bool Near(Node n)
        {
            if (n == null)
                return false;

            // True for the eight surrounding cells and also for the same cell.
            if (X == n.X || X == n.X + 1 || X == n.X - 1)
                if (Y == n.Y || Y == n.Y + 1 || Y == n.Y - 1)
                    return true;

            return false;
        }

        // Equality Operator
        // ------------------------------------------
        // Two nodes are considered equal if they have the
        // same X and Y position
        public static bool operator ==(Node n1, Node n2)
        {
            // Covers the case where both operands are null. The object casts below avoid recursing
            // into this operator.
            if (object.ReferenceEquals(n1, n2))
                return true;
            if ((object)n1 == null || (object)n2 == null)
                return false;

            // Identity is the grid cell, not the instance. List lookups and == match any node at
            // the same X and Y.
            if (n1.X == n2.X && n1.Y == n2.Y)
                return true;
            return false;
        }

        // Inequality Operator
        // ------------------------------------------
        // Returns the opposite of the equality operator
        public static bool operator !=(Node n1, Node n2)
        {
            return !(n1 == n2);
        }

        // GetHashCode
        // ------------------------------------------
        // Base hash-code, needed for equality operator
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        // Equals
        // ------------------------------------------
        // Base equals condition
        public override bool Equals(object obj)
        {
            // Delegates to the position-based == so that List.Contains and List.Remove follow the
            // same rule.
            return obj is Node && (Node)obj == this;
        }
    }
}
