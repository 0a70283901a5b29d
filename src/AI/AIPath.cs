using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ThirtySevenDaysToDie.AI
{
    // Class: AIPath
    // ------------------------------------------
    // Represents a path that is found through
    // AIBase's FindPath method. Contains a list
    // of Rectangles representing locations that
    // an object must move to relative to the game.
    public class AIPath
    {

        // ------------------------------------------
        // ATTRIBUTES
        // ------------------------------------------

        // Positions
        // ------------------------------------------
        // The list of Rectangles representing world
        // locations for the path.
        public List<Rectangle> Positions;

        // startPos, endPos
        // ------------------------------------------
        // The starting and ending Rectangles that the
        // path would take if in a straight line.
        public Rectangle startPos;
        public Rectangle endPos;

        // sideLength_
        // ------------------------------------------
        // Width of each rectangle on the corresponding path.
        private int sideLength_ = 1;

        // ------------------------------------------
        // METHODS
        // ------------------------------------------

        // Constructor
        // ------------------------------------------
        // Creates a new list of rectangles, designed
        // to be filled by the pathfinding process.
        public AIPath()
        {
            // Capacity 100 is only a starting size; the list grows past it.
            Positions = new List<Rectangle>(100);
        }

        // AddNode
        // ------------------------------------------
        // Adds a node to the path's list of rectangles.
        public void AddNode(Node n)
        {
            // Pixel rectangle of the cell at this path's side length. With side 16, node (3,-2)
            // gives (48, -32, 16, 16).
            Rectangle temp = new Rectangle(n.X * sideLength_, n.Y * sideLength_, sideLength_, sideLength_);
            // Both searches add nodes walking back from the far end through Parent. Positions
            // therefore runs from the goal side toward the start, and the start cell is never
            // added.
            Positions.Add(temp);
        }

        // Setup
        // ------------------------------------------
        // Sets up the start and end rectangles for the pathfinding
        // process.
        public void Setup(Node start, Node end)
        {
            // Uses the side length current at call time, so set SideLength before Setup or
            // AddNode.
            startPos = new Rectangle(start.X * sideLength_, start.Y * sideLength_, sideLength_, sideLength_);
            endPos = new Rectangle(end.X * sideLength_, end.Y * sideLength_, sideLength_, sideLength_);
        }

        public int SideLength
        {
            get
            {
                return sideLength_;
            }
            set
            {
                sideLength_ = value;
            }
        }
    }
}
