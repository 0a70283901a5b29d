/*
 * Holds one comic element's keyframe path and its runtime pose (position, rotation, point).
 * Initialize seeds the path with a start and an end point. AddPoint and DeletePoint then edit only
 * the inner points. Both keep each point's PointID equal to its list index by shifting the IDs of
 * the later points. Call Initialize before AddPoint, since AddPoint rejects every index while the
 * path has fewer than two points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System.Xml.Serialization;

namespace ThirtySevenDaysToDie.Comic_Player
{
    public class ComicObject
    {
        private ComicObjectType objectType;
        private Microsoft.Xna.Framework.Graphics.Texture2D objectImage;
        /// <summary>
        /// The property has only a getter, so XmlSerializer fills this existing list when it
        /// deserializes rather than replacing it.
        /// </summary>
        private List<ObjectPoint> objectPath = new List<ObjectPoint>();
        private string objectName;
        private string fileName;

        private Vector2 currentPosition;
        private float currentRotation;
        private float currentPoint;

        public List<ObjectPoint> ObjectPath
        {
            get { return objectPath; }
        }
        public ComicObjectType ObjectType
        {
            get { return objectType; }
            set { objectType = value; }
        }
        /// <summary>
        /// Textures are not serialized, so after loading, the image has to be assigned again from
        /// FileName.
        /// </summary>
        [XmlIgnore]
        public Texture2D ObjectImage
        {
            get { return objectImage; }
            set { objectImage = value; }
        }
        public string ObjectName
        {
            get { return objectName; }
            set { objectName = value; }
        }
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        public Vector2 CurrentPosition
        {
            get { return currentPosition; }
            set { currentPosition = value; }
        }
        public float CurrentRotation
        {
            get { return currentRotation; }
            set { currentRotation = value; }
        }
        public float CurrentPoint
        {
            get { return currentPoint; }
            set { currentPoint = value; }
        }
        
        public ComicObject()
        {

        }

        public void Initialize()
        {
            // The first point starts at time zero and stays at index 0; neither AddPoint nor
            // DeletePoint can move or remove it.
            objectPath.Add(new ObjectPoint(0, new Vector2(640, 360), 0, TimeSpan.Zero));
            // The last point carries an extra 59990 ms TimeSpan, and AddPoint reads EndTime only
            // from whichever point is last.
            objectPath.Add(new ObjectPoint(1, new Vector2(640, 360), 0, TimeSpan.Zero, TimeSpan.FromMilliseconds(59990)));
        }

        public int AddPoint(int pointIndex, Vector2 position, float rotation, TimeSpan frameLength)
        {
            // Valid indices are 1 to Count-1, so a point can only go between the first point and
            // any later one; all other indices return -1.
            if (pointIndex > 0 && pointIndex < objectPath.Count())
            {
                TimeSpan pointTime = TimeSpan.Zero;
                ObjectPoint newPoint;

                if (pointIndex < objectPath.Count() - 1)
                {
                    // Inner insert: the time is the midpoint of the previous and current points'
                    // start times. For example, starts of 1000 and 3000 ms give 2000 ms.
                    pointTime = TimeSpan.FromMilliseconds((objectPath.ElementAt(pointIndex).StartTime.TotalMilliseconds - objectPath.ElementAt(pointIndex - 1).StartTime.TotalMilliseconds) / 2) + objectPath.ElementAt(pointIndex - 1).StartTime;
                }
                else
                {
                    TimeSpan currentEnd = objectPath.ElementAt(pointIndex).EndTime;

                    // The last point's end is clamped to frameLength only when the previous point
                    // still starts inside the frame. For example, a previous start of 0, an end of
                    // 59990 and a frameLength of 10000 give a midpoint of 5000 ms.
                    if (currentEnd > frameLength && objectPath.ElementAt(pointIndex - 1).StartTime < frameLength)
                    {
                        currentEnd = frameLength;
                    }
                    pointTime = TimeSpan.FromMilliseconds((currentEnd.TotalMilliseconds - objectPath.ElementAt(pointIndex - 1).StartTime.TotalMilliseconds) / 2) + objectPath.ElementAt(pointIndex - 1).StartTime;
                }


                newPoint = new ObjectPoint(pointIndex, position, rotation, pointTime);

                // IDs at or above pointIndex are shifted up before the insert, so the new point
                // can take pointIndex without a duplicate.
                foreach (var p in objectPath)
                {
                    if (p.PointID > pointIndex - 1)
                        p.IncrementPointID();
                }

                objectPath.Insert(pointIndex, newPoint);
                return pointIndex;
            }

            return -1;
        }

        public bool DeletePoint(int pointIndex)
        {
            // Only inner points (1 to Count-2) can be deleted, so the path always keeps its start
            // and end.
            if (pointIndex < 1 || pointIndex > objectPath.Count() - 2)
                return false;

            objectPath.RemoveAt(pointIndex);

            // After removal, the IDs that were above the removed index close the gap and again
            // match list positions.
            foreach (var p in objectPath)
            {
                if (p.PointID > pointIndex)
                    p.DecrementPointID();
            }

            return true;
        }
    }
}
