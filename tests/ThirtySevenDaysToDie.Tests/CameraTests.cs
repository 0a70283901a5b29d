using System;
using Microsoft.Xna.Framework;
using ThirtySevenDaysToDie.Camera;
using ThirtySevenDaysToDie.Objects;
using Xunit;

namespace ThirtySevenDaysToDie.Tests
{
    /// <summary>
    /// The camera outside a level (no level bounds to keep to).
    /// </summary>
    public class CameraTests : IDisposable
    {
        // Other tests leave a level loaded in the shared game: these run with none, and put it back.
        readonly Levels.ASLevel level_ = GameData.LEVEL;

        public CameraTests()
        {
            GameData.LEVEL = null;
        }

        public void Dispose()
        {
            GameData.LEVEL = level_;
        }

        static void Near(Vector2 expected, Vector2 actual)
        {
            Assert.True(Vector2.Distance(expected, actual) < 0.01f, "expected " + expected + " got " + actual);
        }

        [Fact]
        public void TheTrackedBodyIsDrawnAtTheCentreOfTheCamerasPartOfTheScreen()
        {
            // The left half of a 1280x720 split screen.
            Camera2D camera = new Camera2D(new Vector2(640, 720), new Vector2(320, 360));
            GameObject body = new GameObject();
            body.Position = new Vector2(1000, 500);
            camera.TrackingBody = body;

            camera.Update(null);
            Near(new Vector2(1000, 500), camera.Position);
            Near(new Vector2(320, 360), Vector2.Transform(body.Position, camera.CameraMatrix));

            // Zoomed out to half size the camera sees twice as much, and world distances shrink.
            camera.Zoom = 0.5f;
            camera.Update(null);
            Near(new Vector2(1280, 1440), camera.CurSize);
            Near(new Vector2(370, 360), Vector2.Transform(body.Position + new Vector2(100, 0), camera.CameraMatrix));

            // The camera follows the body as it moves.
            body.Position = new Vector2(-200, 40);
            camera.Update(null);
            Near(new Vector2(320, 360), Vector2.Transform(body.Position, camera.CameraMatrix));
        }

        [Fact]
        public void AScreenShakeMovesTheViewForItsFramesOnly()
        {
            Camera2D camera = new Camera2D(new Vector2(1280, 720), new Vector2(640, 360));
            GameObject body = new GameObject();
            body.Position = new Vector2(100, 100);
            camera.TrackingBody = body;

            Camera2D[] cameras = GlobalData.Camera;
            GlobalData.Camera = new Camera2D[] { null, null, camera };
            try
            {
                Camera2D.ScreenShake(10, 20);
                bool moved = false;
                for (int i = 0; i < 10; i++)
                {
                    camera.Update(null);
                    float d = Vector2.Distance(body.Position, camera.Position);
                    Assert.True(d <= 20f * (float)Math.Sqrt(2) + 0.01f);
                    moved |= d > 0.01f;
                }
                Assert.True(moved);

                camera.Update(null);
                Near(body.Position, camera.Position);
            }
            finally
            {
                GlobalData.Camera = cameras;
            }
        }
    }
}
