/*
 * Holds the data for one timed point: an ID, a position and rotation, a start and end time, a
 * transition type, an easing value and audio volume, pitch and pan. Start time, end time and
 * transition are kept as a TimeSpan or Type for code, and each is mirrored by an Xml-prefixed
 * string or int property that XmlSerializer writes as an attribute. The ID is exposed read-only
 * through PointID, and XmlFrameID is its writable mirror for serialization. The internal increment
 * and decrement methods shift the ID by one.
 */
#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml;
using System.Xml.Serialization;
using XNATweener;
#endregion

namespace ThirtySevenDaysToDie.Comic_Player
{
    /// <summary>
    /// A container class for point data.
    /// </summary>
    public class ObjectPoint
    {
        #region Point Variables

        int pointID;
        Vector2 position;
        float rotation;
        TimeSpan startTime = TimeSpan.Zero;
        /// <summary>
        /// The default end is 59990 ms, which is 59.99 seconds. The four-argument constructor
        /// repeats this value, so both places must change together.
        /// </summary>
        TimeSpan endTime = TimeSpan.FromMilliseconds(59990);
        /// <summary>
        /// Stored as a Type rather than an instance. XmlTransition can only round-trip the eleven
        /// types it lists.
        /// </summary>
        Type transition = typeof(Linear);

        /// <summary>
        /// Has no initializer, so it stays at its type's default until it is set.
        /// </summary>
        Easing easing;

        #region Audio Properties (if Any)

        /// <summary>
        /// Volume starts at full (1.0), while pitch and pan start at 0.
        /// </summary>
        float volume = 1.0f;

        float pitch;

        float pan;

        #endregion

        #endregion


        #region Properties

        #region Point Properties

        /// <summary>
        /// The PointID is read-only here; it is set by the constructor
        /// or through XmlFrameID when deserializing.
        /// </summary>
        public int PointID
        {
            // With no setter, XmlSerializer skips this property, so the ID is written and read
            // only through XmlFrameID.
            get { return pointID; }
        }

        /// <summary>
        /// Reads and writes the same field as PointID, under the attribute name "PointID".
        /// </summary>
        [XmlAttribute("PointID", DataType = "int")]
        public int XmlFrameID
        {
            get { return pointID; }
            set { pointID = value; }
        }

        /// <summary>
        /// Position has no XML attribute, so XmlSerializer writes it as a child element.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        public float Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        [XmlIgnore]
        public TimeSpan StartTime
        {
            get { return startTime; }
            set { startTime = value; }
        }

        /// <summary>
        /// XmlConvert uses ISO 8601 duration text, so 1.5 seconds becomes "PT1.5S". Text that is
        /// not a valid duration makes ToTimeSpan throw a FormatException while loading.
        /// </summary>
        [XmlAttribute("StartTime", DataType = "duration")]
        public string XmlStartTime
        {
            get { return XmlConvert.ToString(startTime); }
            set { startTime = XmlConvert.ToTimeSpan(value); }
        }

        [XmlIgnore]
        public TimeSpan EndTime
        {
            get { return endTime; }
            set { endTime = value; }
        }

        [XmlAttribute("EndTime", DataType = "duration")]
        public string XmlEndTime
        {
            // The default end time is written as "PT59.99S".
            get { return XmlConvert.ToString(endTime); }
            set { endTime = XmlConvert.ToTimeSpan(value); }
        }

        [XmlIgnore]
        public Type Transition
        {
            get { return transition; }
            set { transition = value; }
        }

        [XmlAttribute("Transition", DataType = "int")]
        public int XmlTransition
        {
            // Each type maps to a fixed code from 1 to 11. A null or unlisted type falls through
            // to 1, so it reloads as Linear.
            get
            {
                if (transition == typeof(Linear))
                    return 1;

                if (transition == typeof(Quadratic))
                    return 2;

                if (transition == typeof(Cubic))
                    return 3;

                if (transition == typeof(Quartic))
                    return 4;

                if (transition == typeof(Quintic))
                    return 5;

                if (transition == typeof(Sinusoidal))
                    return 6;

                if (transition == typeof(Exponential))
                    return 7;

                if (transition == typeof(Circular))
                    return 8;

                if (transition == typeof(Elastic))
                    return 9;

                if (transition == typeof(Back))
                    return 10;

                if (transition == typeof(Bounce))
                    return 11;

                return 1;
            }
            set
            {
                // A value outside 1 to 11 matches no case and leaves transition unchanged. On a
                // freshly deserialized point, that means it stays Linear.
                switch (value)
                {
                    case 1:
                        transition = typeof(Linear);
                        break;
                    case 2:
                        transition = typeof(Quadratic);
                        break;
                    case 3:
                        transition = typeof(Cubic);
                        break;
                    case 4:
                        transition = typeof(Quartic);
                        break;
                    case 5:
                        transition = typeof(Quintic);
                        break;
                    case 6:
                        transition = typeof(Sinusoidal);
                        break;
                    case 7:
                        transition = typeof(Exponential);
                        break;
                    case 8:
                        transition = typeof(Circular);
                        break;
                    case 9:
                        transition = typeof(Elastic);
                        break;
                    case 10:
                        transition = typeof(Back);
                        break;
                    case 11:
                        transition = typeof(Bounce);
                        break;
                }
            }
        }

        /// <summary>
        /// Easing is stored separately from Transition and is not validated against it.
        /// </summary>
        public Easing Easing
        {
            get { return easing; }
            set { easing = value; }
        }

        #endregion

        #region Audio Properties

        /// <summary>
        /// Gets or Sets the playback volume of this point.
        /// </summary>
        public float Volume
        {
            get { return volume; }
            set { volume = value; }
        }

        public float Pitch
        {
            get { return pitch; }
            set { pitch = value; }
        }

        public float Pan
        {
            get { return pan; }
            set { pan = value; }
        }

        #endregion

        #endregion


        #region Constructors

        // Needed to serialize.
        public ObjectPoint() { }


        /// <summary>
        /// Creates an object point with the default end time.
        /// </summary>
        /// <param name="pointID"></param>
        /// <param name="position"></param>
        /// <param name="rotation"></param>
        /// <param name="startTime"></param>
        public ObjectPoint(int pointID, Vector2 position, float rotation, TimeSpan startTime)
        {
            this.pointID = pointID;
            this.position = position;
            this.rotation = rotation;
            this.startTime = startTime;
            // Restates the field initializer's default end, since this constructor takes no end
            // time.
            this.endTime = TimeSpan.FromMilliseconds(59990);
        }

        public ObjectPoint(int pointID, Vector2 position, float rotation, TimeSpan startTime, TimeSpan endTime)
        {
            this.pointID = pointID;
            this.position = position;
            this.rotation = rotation;
            this.startTime = startTime;
            // Nothing checks that endTime comes after startTime.
            this.endTime = endTime;
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Useful if your wanting to add a new point to a chain.
        /// </summary>
        internal void IncrementPointID()
        {
            // Nothing bounds or checks the result, and the position and times are left untouched.
            pointID += 1;
        }

        /// <summary>
        /// Useful when your wanting to remove a point from a chain.
        /// </summary>
        internal void DecrementPointID()
        {
            // Calling this on point 0 leaves the ID at -1.
            pointID -= 1;
        }

        #endregion
    }
}
