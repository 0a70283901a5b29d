/*
 * A flying object using the fixed DEADMAN asset, configured by a static settings object shared by
 * all instances. GetMatrix supplies the camera transform that draws it at its own scroll rate.
 */
using ThirtySevenDaysToDie.Resources;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ThirtySevenDaysToDie.Objects.Effect_Objects {
    public class DeadMan : FlyingObject {
        private static FlyingObjectSettings settings_ = new FlyingObjectSettings(10,
            0.01f,
            new Vector2(0.8f, 0.8f),
            new Vector2(0.1f, -0.5f),
            new Vector2(2.0f, 1.0f),
            new Vector2(0.1f, 0.1f),
            new Vector2(0.05f, 0.2f),
            new Vector2(0.0f, 0.02f),
            "DEADMAN",
            "DEADMAN");

        public DeadMan() : base (DeadMan.settings_) {
        }

        public static Matrix GetMatrix(int cameraID) {
            Matrix m = GlobalData.Camera[cameraID].CameraMatrix;
            // When SCROLL_SPEED is one on both axes, the plain camera matrix is used. Otherwise
            // SCROLL_SPEED 0.25 adds -0.75 of the camera translation, leaving a quarter of the
            // camera's shift.
            if (DeadMan.settings_.SCROLL_SPEED != Vector2.One) {
                m = m * Matrix.CreateTranslation(GlobalData.Camera[cameraID].CameraMatrix.Translation * new Vector3(1.0f - DeadMan.settings_.SCROLL_SPEED.X, 1.0f - DeadMan.settings_.SCROLL_SPEED.Y, 0.0f) * -1.0f);
            }

            return m;
        }

        /// <summary>
        /// A replaced Settings is read at once by GetMatrix and by instances constructed
        /// afterwards.
        /// </summary>
        public static FlyingObjectSettings Settings {
            get { return settings_; }
            set { settings_ = value; }
        }
    }
}
