/*
 * An asteroid flying object whose tuning lives in one static settings object shared by all
 * asteroids. The texture name is picked between two assets once, when the static field
 * initializes, so every asteroid uses that one until Settings is replaced. GetMatrix gives the
 * camera matrix adjusted for the settings' scroll speed.
 */
using ThirtySevenDaysToDie.Resources;
using Microsoft.Xna.Framework;

namespace ThirtySevenDaysToDie.Objects.Effect_Objects {
    public class Asteroid : FlyingObject {
        private static FlyingObjectSettings settings_ = new FlyingObjectSettings(10, 0.01f, new Vector2(0.8f, 0.8f),
            new Vector2(0.1f, -1.0f), new Vector2(5.0f, 1.0f), new Vector2(0.1f, 0.1f), new Vector2(0.5f, 1.0f),
            new Vector2(0.0f, 0.1f), GlobalData.RND.Next(0, 2) == 0 ? "ASTEROID1" : "ASTEROID2", "ASTEROID");

        public Asteroid() : base(Asteroid.settings_) {
        }

        public static Matrix GetMatrix(int cameraID) {
            Matrix m = GlobalData.Camera[cameraID].CameraMatrix;
            if (Asteroid.settings_.SCROLL_SPEED != Vector2.One) {
                // Adds back (1 - SCROLL_SPEED) of the camera translation. With SCROLL_SPEED 0.5
                // and a camera X translation of -100, the extra offset is +50, so asteroids shift
                // half as far.
                m = m * Matrix.CreateTranslation(GlobalData.Camera[cameraID].CameraMatrix.Translation * new Vector3(1.0f - Asteroid.settings_.SCROLL_SPEED.X, 1.0f - Asteroid.settings_.SCROLL_SPEED.Y, 0.0f) * -1.0f);
            }

            return m;
        }

        public static FlyingObjectSettings Settings {
            get { return settings_; }
            set { settings_ = value; }
        }
    }
}
