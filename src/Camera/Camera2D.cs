using System;
using Microsoft.Xna.Framework;
using ThirtySevenDaysToDie.Objects;

namespace ThirtySevenDaysToDie.Camera
{
    /// <summary>
    /// A 2D camera over the level. It follows its tracking body, keeps its view inside the
    /// level's camera bounds, shakes on request and builds the matrix the level is drawn with:
    /// world position minus camera position, scaled by the zoom, moved to the centre of the
    /// camera's part of the screen.
    /// </summary>
    public class Camera2D
    {
        /// <summary>
        /// Index of each camera in GlobalData.Camera.
        /// </summary>
        public enum Camera
        {
            PLAYER_ONE,
            PLAYER_TWO,
            SHARED,
        }

        /// <summary>
        /// Whether the level is drawn through the shared camera or through the two player cameras.
        /// </summary>
        public static CameraMode CameraMode { get; set; }

        /// <summary>
        /// Option setting: always split the screen in multiplayer. Saved with the game settings.
        /// </summary>
        public static bool AlwaysSplitScreen { get; set; }

        private Vector2 size_;
        private Vector2 center_;
        private Vector2 target_;
        private Vector2 position_;
        private float zoom_ = 1f;
        private Matrix cameraMatrix_;

        private int shakeFrames_;
        private int shakeLength_;
        private float shakeIntensity_;

        /// <summary>
        /// size is the part of the screen this camera fills, center the screen point the camera
        /// position is drawn at.
        /// </summary>
        public Camera2D(Vector2 size, Vector2 center)
        {
            size_ = size;
            center_ = center;
            target_ = center;
            position_ = center;
            cameraMatrix_ = Matrix.Identity;
        }

        /// <summary>
        /// Shakes every camera for the given number of frames; the offset starts at intensity
        /// pixels and dies away to nothing.
        /// </summary>
        public static void ScreenShake(int frames, int intensity)
        {
            foreach (Camera2D c in GlobalData.Camera)
            {
                if (c != null)
                {
                    c.shakeFrames_ = frames;
                    c.shakeLength_ = frames;
                    c.shakeIntensity_ = intensity;
                }
            }
        }

        /// <summary>
        /// Called once per drawn frame before the level is drawn through this camera.
        /// </summary>
        public void Update(InputHelper input)
        {
            if (TrackingBody != null)
                target_ = TrackingBody.Position;

            // Keep the view inside the level's camera bounds. A view larger than the bounds is
            // centred on them.
            if (GameData.LEVEL != null)
            {
                Vector2 min = GameData.LEVEL.LevelData.Bounds[0];
                Vector2 max = GameData.LEVEL.LevelData.Bounds[1];
                Vector2 half = CurSize / 2f;
                target_.X = (max.X - min.X > half.X * 2f) ? MathHelper.Clamp(target_.X, min.X + half.X, max.X - half.X) : (min.X + max.X) / 2f;
                target_.Y = (max.Y - min.Y > half.Y * 2f) ? MathHelper.Clamp(target_.Y, min.Y + half.Y, max.Y - half.Y) : (min.Y + max.Y) / 2f;
            }

            position_ = target_;
            if (shakeFrames_ > 0)
            {
                float strength = shakeIntensity_ * shakeFrames_ / shakeLength_;
                position_ += new Vector2((float)(GlobalData.RND.NextDouble() * 2 - 1), (float)(GlobalData.RND.NextDouble() * 2 - 1)) * strength;
                shakeFrames_--;
            }

            cameraMatrix_ = Matrix.CreateTranslation(-position_.X, -position_.Y, 0f) *
                            Matrix.CreateScale(zoom_, zoom_, 1f) *
                            Matrix.CreateTranslation(center_.X, center_.Y, 0f);
        }

        /// <summary>
        /// The body the camera follows; null leaves the camera where it is.
        /// </summary>
        public GameObject TrackingBody { get; set; }

        public float Zoom
        {
            get { return zoom_; }
            set { zoom_ = value; }
        }

        /// <summary>
        /// World point at the centre of the view, shake included.
        /// </summary>
        public Vector2 Position
        {
            get { return position_; }
        }

        /// <summary>
        /// World size of the view: the camera's screen size divided by the zoom.
        /// </summary>
        public Vector2 CurSize
        {
            get { return size_ / zoom_; }
        }

        public Matrix CameraMatrix
        {
            get { return cameraMatrix_; }
        }
    }
}
