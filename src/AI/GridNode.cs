/*
 * Splits a rectangular world area into a grid of 100-by-100 cells, each holding its corner
 * coordinates, links to its four neighbours and a list of game objects. Initialize must run first,
 * because it stores the bounds, sizes and fills the static node array, and then links the
 * neighbours. FindNode and CalculateNumberOfObjects both read that array: the first maps a
 * position to the cell that contains it, and the second sums the object counts over every cell.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.GamePlay;
using ThirtySevenDaysToDie.Objects;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Resources;

namespace ThirtySevenDaysToDie.AI
{
    /// <summary>
    /// One grid cell; X and Y are its minimum corner in world units, and a neighbour field is null
    /// where the cell lies on the grid border.
    /// </summary>
    public class GridNode
    {
        public int X, Y;
        public GridNode Left, Right, Top, Bottom;
        public List<GameObject> objects = new List<GameObject>();
        public GridNode()
        {

        }
    }

    public static class AIGrid
    {
        private const int WIDTH = 100;
        private const int HEIGHT = 100;
        public static GridNode[,] nodes;
        private static Vector2 MIN, MAX;

        public static void Initialize(Vector2 min, Vector2 max)
        {
            MIN = min;
            MAX = max;
            // Each dimension is the truncated cell span plus one, so the last cell reaches the max
            // edge; for example min.X = 0 and max.X = 250 gives (int)2.5 + 1 = 3 columns, starting
            // at 0, 100 and 200.
            nodes = new GridNode[(int)((max.X / WIDTH) - (min.X / WIDTH)) + 1,
                                     (int)((max.Y / HEIGHT) - (min.Y / HEIGHT)) + 1];

            for (int i = 0; i <= nodes.GetUpperBound(0); i++)
            {
                for (int j = 0; j <= nodes.GetUpperBound(1); j++)
                {
                    GridNode newNode = new GridNode();
                    // A cell's corner is its index times the cell size, offset by the minimum;
                    // with min.X = -50, column 2 gets X = 150.
                    newNode.X = (i * WIDTH) + (int)min.X;
                    newNode.Y = (j * HEIGHT) + (int)min.Y;
                    nodes[i, j] = newNode;
                }
            }

            // Linking is a second pass because a cell's right and bottom neighbours do not exist
            // yet while the first pass is filling the array.
            for (int i = 0; i <= nodes.GetUpperBound(0); i++)
            {
                for (int j = 0; j <= nodes.GetUpperBound(1); j++)
                {
                    nodes[i, j].Left = i > 0 ? nodes[i - 1, j] : null;
                    nodes[i, j].Top = j > 0 ? nodes[i, j - 1] : null;
                    nodes[i, j].Right = i < nodes.GetUpperBound(0) ? nodes[i + 1, j] : null;
                    nodes[i, j].Bottom = j < nodes.GetUpperBound(1) ? nodes[i, j + 1] : null;
                }
            }
        }

        /// <summary>
        /// Returns null for any position outside MIN..MAX on either axis, and otherwise returns a
        /// cell; the comp argument is not read.
        /// </summary>
        public static GridNode FindNode(Vector2 position, Component comp)
        {

            if (position.X > MAX.X)
            {
                return null;
            }
            else
            if (position.Y > MAX.Y)
            {
                return null;
            }
            else
            if (position.X < MIN.X)
            {
                return null;
            }
            else
            if (position.Y < MIN.Y)
            {
                return null;
            }
            else 
            {
                int x, y;
                // The offset from the min is divided and truncated, and kept within the cells
                // sized in Initialize.
                x = Math.Min((int)((position.X - MIN.X) / WIDTH), nodes.GetUpperBound(0));
                y = Math.Min((int)((position.Y - MIN.Y) / HEIGHT), nodes.GetUpperBound(1));
                // With MIN at (0, 0), the position (150, 320) truncates to indices 1 and 3 and
                // returns nodes[1, 3].
                return nodes[x, y];
            }
        }

        /// <summary>
        /// Visits every cell, so Initialize must have run or the array is null; an empty grid of
        /// object lists gives 0.
        /// </summary>
        public static int CalculateNumberOfObjects()
        {
            int tempN = 0;
            for (int i = 0; i <= nodes.GetUpperBound(0); i++)
            {
                for (int j = 0; j <= nodes.GetUpperBound(1); j++)
                {
                    tempN += nodes[i, j].objects.Count;
                }
            }
            return tempN;
        }

    }
}
