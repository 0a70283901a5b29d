/*
 * Holds one wiki entry: a name, a description, an asset family, an asset name, an image name and
 * animation settings. Each value sits behind a public get/set property, so WikiData's
 * XmlSerializer can fill the object from XML through the parameterless constructor. The defaults
 * describe a static, single-frame image from the Enemies family. An entry that omits the animation
 * values is therefore drawn as a still image. The copy constructor lets DrawableWEItem build a
 * drawable from a deserialized entry.
 */
using Microsoft.Xna.Framework;

namespace Storyline
{
    public class WEItem
    {
        protected string path_ = "";
        protected string description_ = "";

        protected string name_ = "";
        /// <summary>
        /// This is the default family. DrawableWEItem only resolves "Enemies" and "Bosses".
        /// </summary>
        protected string assetFamily_ = "Enemies";
        protected string assetName_ = "";
        protected string imageName_ = "";

        /// <summary>
        /// While this is true, DrawableWEItem ignores every animation field below.
        /// </summary>
        private bool isStatic_ = true;
        /// <summary>
        /// DrawableWEItem passes frame size, frame count, offset, speed and rows, in that order, to
        /// Animation.
        /// </summary>
        private Point frameSize_ = new Point(0, 0);
        private Point offset_ = new Point(0, 0);
        private int numOfFrames_ = 1;
        private int speed_ = 10;
        private int rows_ = 1;

        public WEItem()
        {

        }

        /// <summary>
        /// Copies every field, including the private animation fields, which a subclass could not
        /// reach directly.
        /// </summary>
        public WEItem(WEItem item)
        {
            path_ = item.path_;
            description_ = item.description_;
            name_ = item.name_;
            assetFamily_ = item.assetFamily_;
            assetName_ = item.assetName_;
            imageName_ = item.imageName_;
            isStatic_ = item.isStatic_;
            frameSize_ = item.frameSize_;
            offset_ = item.offset_;
            numOfFrames_ = item.numOfFrames_;
            speed_ = item.speed_;
            rows_ = item.rows_;
        }

        /// <summary>
        /// Only the name is set; every other field keeps its default.
        /// </summary>
        public WEItem(string name)
        {
            name_ = name;
        }

        public string Name
        {
            get
            {
                return name_;
            }
            set
            {
                name_ = value;
            }
        }

        public string AssetFamily
        {
            get
            {
                return assetFamily_;
            }
            set
            {
                assetFamily_ = value;
            }
        }

        public string AssetName
        {
            get
            {
                return assetName_;
            }
            set
            {
                assetName_ = value;
            }
        }

        public string ImageName
        {
            get
            {
                return imageName_;
            }
            set
            {
                imageName_ = value;
            }
        }

        public string Path
        {
            get
            {
                return path_;
            }
            set
            {
                path_ = value;
            }
        }

        public string Description
        {
            get
            {
                return description_;
            }
            set
            {
                description_ = value;
            }
        }

        public bool IsStatic
        {
            get
            {
                return isStatic_;
            }
            set
            {
                isStatic_ = value;
            }
        }

        public Point FrameSize
        {
            get
            {
                return frameSize_;
            }
            set
            {
                frameSize_ = value;
            }
        }

        public Point Offset
        {
            get
            {
                return offset_;
            }
            set
            {
                offset_ = value;
            }
        }

        public int NumberOfFrames
        {
            get
            {
                return numOfFrames_;
            }
            set
            {
                numOfFrames_ = value;
            }
        }

        public int Speed
        {
            get
            {
                return speed_;
            }
            set
            {
                speed_ = value;
            }
        }

        public int Rows
        {
            get
            {
                return rows_;
            }
            set
            {
                rows_ = value;
            }
        }

        /// <summary>
        /// Returns the display name. Note that WikiData.Find matches AssetName, not this value.
        /// </summary>
        public override string ToString()
        {
            return name_;
        }
    }
}
