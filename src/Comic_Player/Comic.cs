/*
 * Keeps an ordered list of comic frames whose 1-based FrameID values are meant to equal list
 * position plus one. Initialize seeds frame 1. The add and delete methods shift the IDs of later
 * frames by one, then insert or remove at the position derived from the ID, so list order and IDs
 * stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ThirtySevenDaysToDie.Comic_Player
{
    public class Comic
    {

        
#region Private Fields

        private List<ComicFrame> comicFrames = new List<ComicFrame>();


#endregion

#region Public Fields

        public String Title = "Comic Editor";
        public String Descripton = "Animated Comic Xml file";
        public String Company = "ElneRex";
        public String Copyright = "2011";

#endregion

#region Public Properties

        public int NumberOfFrames { get { return comicFrames.Count(); } }

        /// <summary>
        /// Assigning a list here skips the ID renumbering, so the new list should already hold IDs
        /// 1, 2, 3 and so on, in order.
        /// </summary>
        public List<ComicFrame> ListOfComicFrames { get { return comicFrames; } set { comicFrames = value; } }

#endregion

#region Constructors

        /// <summary>
        /// default constructor for a comic
        /// </summary>
        public Comic() { }


        /// <summary>
        /// used by editor to set the base frame used in every new animation
        /// </summary>
        public void Initialize()
        {
            comicFrames.Add(new ComicFrame(1));
        }
#endregion

#region Accessor

        public ComicFrame GetFirstFrame()
        {
            // ElementAt(0) throws on an empty list, so Initialize or a list assignment must come
            // first.
            return comicFrames.ElementAt(0);
        }

        public ComicFrame GetFrame(int frameIndex)
        {
            foreach (ComicFrame frame in comicFrames)
                if (frame.FrameID == frameIndex) return frame;

            return null;
        }
#endregion

#region Mutators
        
        /// <summary>
        /// Adds new ComicFrame right before specified FrameID
        /// </summary>
        public ComicFrame AddFrameBefore(int frameIndex)
        {
            if (frameIndex < 0 || frameIndex > comicFrames.Count()) return null;

            foreach (ComicFrame frame in comicFrames)
            {
                if (frame.FrameID >= frameIndex) frame.IncrementFrameID();
            }

            // Example with IDs 1,2,3 and frameIndex 2: frames 2 and 3 become 3 and 4, then the new
            // frame with ID 2 goes in at list position 1, giving 1,2,3,4.
            comicFrames.Insert(frameIndex - 1, new ComicFrame(frameIndex));

            return comicFrames.ElementAt(frameIndex - 1);
        }

        /// <summary>
        /// Adds new ComicFrame right after specified FrameID
        /// </summary>
        public ComicFrame AddFrameAfter(int frameIndex)
        {
            if (frameIndex < 0 || frameIndex > comicFrames.Count()) return null;

            foreach (ComicFrame frame in comicFrames)
            {
                if (frame.FrameID > frameIndex) frame.IncrementFrameID();
            }

            // Example with IDs 1,2,3 and frameIndex 2: frame 3 becomes 4, and the new frame with
            // ID 3 goes in at list position 2.
            comicFrames.Insert(frameIndex, new ComicFrame(frameIndex + 1));

            return comicFrames.ElementAt(frameIndex);
        }

        public bool DeleteFrame(int frameIndex)
        {
            if (frameIndex < 0 || frameIndex > comicFrames.Count()) return false;


            comicFrames.RemoveAt(frameIndex - 1);

            foreach (ComicFrame frame in comicFrames)
            {
                // Renumbering runs after removal. With IDs 1,2,3 and frameIndex 2, the frame at
                // position 1 goes and the old frame 3 becomes 2.
                if (frame.FrameID > frameIndex) frame.DecrementFrameID();
            }

            return true;
        }
#endregion

    }
}
