using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace ThirtySevenDaysToDie.Comic_Player
{
    //FOR SERIALIZATION
    public class ComicFrame
    {
        //FIELDS FOR SERIALIZATION
        private int frameID = 0;
        private List<ComicObject> comicObjects = new List<ComicObject>();    //List of comics with text, transitions, etc
        /// <summary>
        /// New frames last 3 seconds unless set otherwise.
        /// </summary>
        private TimeSpan frameLength = TimeSpan.FromSeconds(3);
        private List<ZoomPoint> zoomPath = new List<ZoomPoint>();

        
        //--PROPERTIES
        // We use [XmlIgnoreAttribute]s when we want the object to not serialize 
        // the public member, and to serialize the XmlProperty instead.
        // If you don't want a property to be serialized at all, 
        // make the property private, or remove it
        
        #region XML stuff
        [XmlIgnoreAttribute]
        public int FrameID
        {
            get { return frameID; }
        }
        // When we want Xml serialization to handle conversion to and from our objects,
        // we create an Xml property that does the conversion
        [XmlAttributeAttribute("FrameID", DataType = "int")]
        public int XmlFrameID
        {
            // Mirror of FrameID used only by the serializer, which needs a setter.
            get { return frameID; }
            set { frameID = value; }
        }

        public List<ComicObject> ListOfComicObjects
        {
            get { return comicObjects; }
        }

        [XmlIgnoreAttribute]
        public TimeSpan FrameLength
        {
            get { return frameLength; }
            set { frameLength = value; }
        }

        [XmlAttributeAttribute("FrameLength", DataType = "duration")]
        public string XmlFrameLength
        {
            // Written as an XML duration; a 3-second frame serializes as "PT3S".
            get { return XmlConvert.ToString(frameLength); }

            set { frameLength = XmlConvert.ToTimeSpan(value); }
        }

        public List<ZoomPoint> ZoomPath
        {
            get { return zoomPath; }
        }
        #endregion

        //***********************************************************************************
        /// <summary>
        /// This is the XML Serializer constructor
        /// </summary>
        public ComicFrame()
        {}//we need this, used for xml serialization

        //***********************************************************************************
        public ComicFrame(int frameID)
        {
            this.frameID = frameID;
            // A new frame gets fixed start and end zoom points covering the whole 1280x720 view.
            // AddZoomPoint and DeleteZoomPoint never touch index 0 or the last index.
            zoomPath.Add(new ZoomPoint(0, new Vector4(0, 0, 1280, 720), TimeSpan.Zero));
            zoomPath.Add(new ZoomPoint(1, new Vector4(0, 0, 1280, 720), TimeSpan.Zero, TimeSpan.FromSeconds(59.99)));
        }

        //*********************************** CLASS METHODS *****************************************
        public void IncrementFrameID(){ frameID++; }
        public void DecrementFrameID() { frameID--; }
        public void Add(ComicObject co){ comicObjects.Add(co); }
        public void Remove(ComicObject co) { comicObjects.Remove(co); }
        public int NumberOfObjects() { return comicObjects.Count(); }
       
        //***********************************************************************************
        public int NumberOfSoundObjects()
        {
            int count = 0;
            foreach (ComicObject comic in comicObjects)
            {
                if (comic.ObjectType == ComicObjectType.Sound)
                    count++;
            }
            return count;
        }

        //***********************************************************************************
        /// <summary>
        /// This function returns the index where the zoom point was inserted
        /// </summary>
        public int AddZoomPoint(int pointIndex, Vector4 window)
        {
            //illegal to add the first and last zoompoint
            if (pointIndex <= 0 || pointIndex >= zoomPath.Count) return -1;
            // The new point's start time is halfway between the previous point's start and the
            // time at its slot.
            TimeSpan Midpoint = TimeSpan.Zero;

            if (pointIndex < zoomPath.Count - 1)
            {
                // Example: neighbours starting at 1000 ms and 3000 ms give a midpoint of 2000 ms.
                Midpoint = TimeSpan.FromMilliseconds(((zoomPath.ElementAt(pointIndex).StartTime.TotalMilliseconds - zoomPath.ElementAt(pointIndex - 1).StartTime.TotalMilliseconds) / 2)) + zoomPath.ElementAt(pointIndex - 1).StartTime;
            }
            else
            {
                TimeSpan endTime = zoomPath.ElementAt(pointIndex).EndTime;
                // Inserting before the end point, the end time (59.99 s by default) is clamped to
                // the frame length, so a 3 s frame starting from 0 puts the new point at 1.5 s.
                if (endTime > frameLength && zoomPath.ElementAt(pointIndex - 1).StartTime < frameLength)
                {
                    endTime = frameLength;
                }

                Midpoint = TimeSpan.FromMilliseconds(((endTime.TotalMilliseconds - zoomPath.ElementAt(pointIndex - 1).StartTime.TotalMilliseconds) / 2)) + zoomPath.ElementAt(pointIndex - 1).StartTime;
            }

            ZoomPoint zp = new ZoomPoint(pointIndex, window, Midpoint);

            // IDs at or above the slot shift up by one, keeping PointID equal to the list index
            // after the insert.
            foreach (ZoomPoint z in zoomPath)
            {
                if (z.PointID > pointIndex - 1)
                {
                    z.IncrementPointID();
                }
            }

            //now add the point
            zoomPath.Insert(pointIndex, zp);
            return pointIndex;
        }

        //***********************************************************************************
        public bool DeleteZoomPoint(int pointIndex)
        {
            // Only interior points can be deleted; the first and last always stay.
            if (pointIndex < 1 || pointIndex > (zoomPath.Count - 2)) return false;
            zoomPath.RemoveAt(pointIndex);
            // After removal the following points sit one index lower. Only IDs above pointIndex
            // are decremented, so the point now at pointIndex keeps ID pointIndex+1.
            foreach (ZoomPoint z in zoomPath)
            {
                if (z.PointID > pointIndex)
                {
                    z.DecrementPointID();
                }
            }
            return true;
        }
    }
}
