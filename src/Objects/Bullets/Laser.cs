/*
 * Draws a lightning-style beam between two points, with an optional fade-in. Setup passes the
 * endpoints to the wrapped LightningBolt at z = 0. Update advances the bolt and raises opacity_.
 * GenerateTexture (camera-based) or GenerateCenterTexture (screen-based) then builds an
 * orthographic view and projection plus a reflection across the y = 0 plane, writes the opacity
 * into the bolt's interior and exterior alpha, and has the bolt render. The static Draw then blits
 * the bolt's shared texture. Update and both texture methods return at once while Enabled is
 * false. time_ is set only by Update, so Update must run before a texture is generated.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Graphics;
using ThirtySevenDaysToDie.Objects;

namespace ThirtySevenDaysToDie.Objects.Bullets
{
    public class Laser
    {
        private LightningBolt lightning_;
        /// <summary>
        /// Stays null until the first Update while enabled, and this value is what the texture
        /// methods pass on to the bolt.
        /// </summary>
        private GameTime time_ = null;
        private bool enabled_ = false;  // set to false by default
        /// <summary>
        /// Alpha from 0 to 255, copied into both bolt colors each time a texture is generated.
        /// </summary>
        private byte opacity_ = 0;
        private bool smooth_ = false;
        private Vector2[] segment_ = new Vector2[2];
        /// <summary>
        /// Added to opacity on every enabled Update while smoothing is on. At 1 a full fade takes
        /// 255 updates; at 5 it takes 51.
        /// </summary>
        private byte step_ = 1;

        /// <summary>
        /// A plane with normal +Y through the origin. Its reflection negates Y, and the view
        /// matrices below also look at the negated Y of their center.
        /// </summary>
        Plane rPlane = new Plane(new Vector3(0, 1f, 0), 0);

        public Laser(LightningBolt lightning)
        {
            lightning_ = lightning;
        }

        /// <summary>
        /// Setups up beams starting and ending points
        /// </summary>
        /// <param name="segment">Point1 is staring point, Point2 is ending point</param>
        public void Setup(Vector2[] segment)
        {
            // Stores the caller's array itself, and index 0 is the source, 1 the destination. The
            // array needs at least two elements, and later changes to it reach the bolt only when
            // Setup is called again.
            segment_ = segment;
            lightning_.Source = new Vector3(segment_[0],0);
            lightning_.Destination = new Vector3(segment_[1], 0);
        }

        public void Update(GameTime time)
        {
            if (!enabled_) { return; }
            time_ = time;
            lightning_.Update(time);
            // Math.Min caps the sum at 255, so 250 + step 10 gives 255. When smoothing is off, the
            // else branch pins opacity at 255 on every update.
            if (smooth_ && opacity_ < 255) { opacity_ = (byte)Math.Min(255, opacity_ + step_); }
            else { opacity_ = 255; }
        }

        public void GenerateTexture(int cameraID)
        {
            if (!enabled_) { return; }
            // The eye sits at z = 1 above the camera position, with Y negated, looking straight
            // down to z = 0 with +Y as up.
            Matrix view = Matrix.CreateLookAt(new Vector3(GlobalData.Camera[cameraID].Position.X,
                                                        -GlobalData.Camera[cameraID].Position.Y,
                                                        1),
                    new Vector3(GlobalData.Camera[cameraID].Position.X,
                               -GlobalData.Camera[cameraID].Position.Y, 0),
                    new Vector3(0, 1, 0));
            // The visible area equals the camera's current size, with depth clipping between 0.01
            // and 50.
            Matrix projection = Matrix.CreateOrthographic(
               (GlobalData.Camera[cameraID].CurSize.X),
               (GlobalData.Camera[cameraID].CurSize.Y),
               0.01f, 50f);

            Matrix reflection = Matrix.CreateReflection(rPlane);

            // Color is rebuilt because only the alpha changes; red, green and blue are carried
            // over unchanged.
            lightning_.LightningDescriptor.InteriorColor = new Color(lightning_.LightningDescriptor.InteriorColor.R,
                                                                         lightning_.LightningDescriptor.InteriorColor.G,
                                                                         lightning_.LightningDescriptor.InteriorColor.B,
                                                                         (int)opacity_);
            lightning_.LightningDescriptor.ExteriorColor = new Color(lightning_.LightningDescriptor.ExteriorColor.R,
                                                                         lightning_.LightningDescriptor.ExteriorColor.G,
                                                                         lightning_.LightningDescriptor.ExteriorColor.B,
                                                                         (int)opacity_);

            lightning_.GenerateTexture(time_,
                                            ref reflection,
                                            ref view,
                                            ref projection);
        }

        public void GenerateCenterTexture()
        {
            if (!enabled_) { return; }
            // The same construction as GenerateTexture, but centered on the screen and sized to
            // the whole screen, so no camera is involved.
            Matrix view = Matrix.CreateLookAt(new Vector3(GlobalData.ScreenCenter.X,
                                                        -GlobalData.ScreenCenter.Y,
                                                        1),
                    new Vector3(GlobalData.ScreenCenter.X,
                               -GlobalData.ScreenCenter.Y, 0),
                    new Vector3(0, 1, 0));
            Matrix projection = Matrix.CreateOrthographic(
               (GlobalData.ScreenSize.X),
               (GlobalData.ScreenSize.Y),
               0.01f, 50f);

            Matrix reflection = Matrix.CreateReflection(rPlane);

            lightning_.LightningDescriptor.InteriorColor = new Color(lightning_.LightningDescriptor.InteriorColor.R,
                                                                         lightning_.LightningDescriptor.InteriorColor.G,
                                                                         lightning_.LightningDescriptor.InteriorColor.B,
                                                                         (int)opacity_);
            lightning_.LightningDescriptor.ExteriorColor = new Color(lightning_.LightningDescriptor.ExteriorColor.R,
                                                                         lightning_.LightningDescriptor.ExteriorColor.G,
                                                                         lightning_.LightningDescriptor.ExteriorColor.B,
                                                                         (int)opacity_);

            lightning_.GenerateTexture(time_,
                                            ref reflection,
                                            ref view,
                                            ref projection);
        }

        public static void Draw(SpriteBatch batch)
        {
            // Static: draws the shared LightningBolt.LightningTexture, not a texture belonging to
            // this instance, stretched over FinalDrawRect with no tint.
            batch.Draw(LightningBolt.LightningTexture, GraphicsData.FinalDrawRect, Color.White);
        }

        /// <summary>
        /// Laser beam enabled?
        /// </summary>
        public bool Enabled
        {
            get { return enabled_; }
            // Disabling while smoothing resets opacity to 0, so the next enable fades in again.
            // Without smoothing, opacity is left as it is.
            set { enabled_ = value; if (!value && smooth_) { enabled_ = value; opacity_ = 0; } }
        }

        /// <summary>
        /// Change this to false to get rid of "fade in" effect
        /// </summary>
        public bool Smooth
        {
            get { return smooth_; }
            // Turning smoothing on restarts the fade from fully transparent.
            set { smooth_ = value; if (value) { opacity_ = 0; } }
        }

        /// <summary>
        /// Gets or sets how fast to turn up the opacity (if smooth_ is set to true)
        /// </summary>
        public byte Step
        {
            get { return step_; }
            set { step_ = value; }
        }

        public LightningBolt Lightning
        {
            get { return lightning_; }
        }
    }
}
