/*
 * Describes one camera window in a comic zoom sequence, together with its start and end times and
 * the easing type used to move into it. It maps these values to XML attributes. The runtime
 * properties hold TimeSpan and Type values, and their Xml-prefixed twins convert them to and from
 * duration strings and integer codes for XmlSerializer. After construction, the id changes only
 * through XmlFrameID or the internal increment and decrement methods.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using XNATweener;

namespace ThirtySevenDaysToDie.Comic_Player
{
    public class ZoomPoint
    {
        private int pointID;

        public int PointID
        {
            get { return pointID; }
        }


        /// <summary>
        /// XmlSerializer skips get-only properties such as PointID, so this read/write twin carries
        /// the id under the PointID attribute name.
        /// </summary>
        [XmlAttribute("PointID", DataType = "int")]
        public int XmlFrameID
        {
            get { return pointID; }
            set { pointID = value; }
        }

        /// <summary>
        /// The meaning of each Vector4 component is not fixed here. Having no attribute, Window is
        /// serialized as a child element rather than an attribute.
        /// </summary>
        private Vector4 window;

        public Vector4 Window
        {
            get { return window; }
            set { window = value; }
        }

        private TimeSpan startTime = TimeSpan.Zero;

        [XmlIgnore]
        public TimeSpan StartTime
        {
            get { return startTime; }
            set { startTime = value; }
        }

        /// <summary>
        /// Stored as an xs:duration string, so TimeSpan.Zero is written as PT0S. XmlConvert throws
        /// FormatException when reading a malformed value.
        /// </summary>
        [XmlAttribute("StartTime", DataType = "duration")]
        public string XmlStartTime
        {
            get { return XmlConvert.ToString(startTime); }
            set { startTime = XmlConvert.ToTimeSpan(value); }
        }

        /// <summary>
        /// This 59,990 ms default applies when a file has no EndTime attribute and when the
        /// three-argument constructor is used.
        /// </summary>
        private TimeSpan endTime = TimeSpan.FromMilliseconds(59990.0);

        [XmlIgnore]
        public TimeSpan EndTime
        {
            get { return endTime; }
            set { endTime = value; }
        }

        [XmlAttribute("EndTime", DataType = "duration")]
        public string XmlEndTime
        {
            get { return XmlConvert.ToString(endTime); }
            set { endTime = XmlConvert.ToTimeSpan(value); }
        }

        /// <summary>
        /// Holds the easing class itself, not an instance. Linear is the default, and it is also
        /// the code written for any type not in the list below.
        /// </summary>
        private Type transition = typeof (Linear);

        [XmlIgnore]
        public Type Transition
        {
            get { return transition; }
            set { transition = value; }
        }

        /// <summary>
        /// Codes 1 to 11 follow the order Linear, Quadratic, Cubic, Quartic, Quintic, Sinusoidal,
        /// Exponential, Circular, Elastic, Back, Bounce. Getter and setter must keep the same
        /// numbering, or saved files change meaning.
        /// </summary>
        [XmlAttribute("Transition", DataType = "int")]
        public int XmlTransition
        {
            get
            {
                Type type = Transition;
                if (type == typeof (Quadratic))
                    return 2;
                if (type == typeof (Cubic))
                    return 3;
                if (type == typeof (Quartic))
                    return 4;
                if (type == typeof (Quintic))
                    return 5;
                if (type == typeof (Sinusoidal))
                    return 6;
                if (type == typeof (Exponential))
                    return 7;
                if (type == typeof (Circular))
                    return 8;
                if (type == typeof (Elastic))
                    return 9;
                if (type == typeof (Back))
                    return 10;
                if (type == typeof (Bounce))
                    return 11;
                return 1;
            }
            set
            {
                // An out-of-range code such as 0 or 12 matches no case and leaves Transition as it
                // was, normally Linear.
                switch (value)
                {
                    case 1:
                        Transition = typeof (Linear);
                        break;
                    case 2:
                        Transition = typeof (Quadratic);
                        break;
                    case 3:
                        Transition = typeof (Cubic);
                        break;
                    case 4:
                        Transition = typeof (Quartic);
                        break;
                    case 5:
                        Transition = typeof (Quintic);
                        break;
                    case 6:
                        Transition = typeof (Sinusoidal);
                        break;
                    case 7:
                        Transition = typeof (Exponential);
                        break;
                    case 8:
                        Transition = typeof (Circular);
                        break;
                    case 9:
                        Transition = typeof (Elastic);
                        break;
                    case 10:
                        Transition = typeof (Back);
                        break;
                    case 11:
                        Transition = typeof (Bounce);
                        break;
                }
            }
        }

        private Easing easing;

        public Easing Easing
        {
            get { return easing; }
            set { easing = value; }
        }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create a point before filling its
        /// attributes.
        /// </summary>
        public ZoomPoint()
        {
        }

        public ZoomPoint(int pointID, Vector4 window, TimeSpan startTime)
        {
            this.pointID = pointID;
            this.window = window;
            this.startTime = startTime;
            endTime = TimeSpan.FromMilliseconds(59990.0);
        }

        public ZoomPoint(int pointID, Vector4 window, TimeSpan startTime, TimeSpan endTime)
        {
            this.pointID = pointID;
            this.window = window;
            this.startTime = startTime;
            this.endTime = endTime;
        }

        /// <summary>
        /// These helpers shift the id by exactly one with no bounds check, so repeated decrements
        /// can take it below zero.
        /// </summary>
        internal void IncrementPointID()
        {
            pointID++;
        }

        internal void DecrementPointID()
        {
            pointID--;
        }
    }
}
