/*
 * A boss wing that carries two turret objects, a cannon and a triple gun, and is killed once both
 * guns have died. The constructor loads two textures, copies the current texture's pixels into
 * cdata_ for per-pixel collisions, creates the guns and subscribes one shared handler to their
 * death events and another to the wing's own death. Initialize must run before use: it restores
 * hp, position and color, and places each gun at an offset and rotation chosen by whether the wing
 * is blue. Each Update snaps the live guns to the wing's position and rotation and, while dying,
 * spawns randomly placed explosion particles every EXPLOSIONCD ms; Draw draws the wing and then
 * its live guns.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Objects.Effect_Objects;
using ThirtySevenDaysToDie.Graphics;


namespace ThirtySevenDaysToDie.Objects.Bosses.Mothership
{
    public class MothershipWing : GameObject
    {
        #region Fields
        //interval between explosions while dying in ms
        private const int EXPLOSIONCD = 100;
        /// <summary>
        /// Milliseconds gathered since the last dying explosion; it is set back to 0 each time it
        /// reaches EXPLOSIONCD.
        /// </summary>
        private int expCtr_;

        private MothershipGun2 msCanon_;
        private MothershipGun3 msTripple_;
        /// <summary>
        /// Live guns remaining; Initialize sets it to the array length and guns__OnDeath counts it
        /// down, killing the wing at 0.
        /// </summary>
        private int gunCount_;

        /// <summary>
        /// Index 0 holds the cannon and index 1 the triple gun; Update, Draw and the Guns property
        /// all walk this array.
        /// </summary>
        private GameObject[] guns_ = new GameObject[2];

        #endregion

        #region Constructors
        public MothershipWing()
            : base("MOTHERSHIP", BossesResource.getInstance, 2)
        {
            deathCD_ = 1000;

            hpMax_ = 20;

            GraphicsComponent graphics = new GraphicsComponent(objectName_, 
                                                                this, 
                                                                res_.LoadAsset(objectName_, "MS_WINGR"),
                                                                res_.LoadAsset(objectName_, "MS_WINGL"));

            this.Components.Add(graphics);

            //colored per-pixel collisions
            cdata_ = new Color[graphics.BoundingBox.Width * graphics.BoundingBox.Height];

            // Reads a region the size of the bounding box into cdata_, whose length is width times
            // height, so the element count matches the array exactly.
            graphics.TextureCurrent.GetData(0,
                                            new Rectangle(0, 0, graphics.BoundingBox.Width, graphics.BoundingBox.Height),
                                            cdata_,
                                            0,
                                            graphics.BoundingBox.Width * graphics.BoundingBox.Height);

            msCanon_ = new MothershipGun2();
            guns_[0] = msCanon_;

            msTripple_ = new MothershipGun3();
            guns_[1] = msTripple_;

            // Both guns share one handler, so each gun death lowers gunCount_ by one.
            msTripple_.OnDeath += new DeathHandler(guns__OnDeath);
            msCanon_.OnDeath += new DeathHandler(guns__OnDeath);
            this.OnDeath += new DeathHandler(MothershipWing_OnDeath);
        }


        #endregion

        #region Methods
        /// <summary>
        /// this object must be reset before being used, 
        /// all components must be reset in ideal situation before you use object
        /// </summary>
        public void Initialize(Vector2 position, Vector2 positionOffset, ObjectColor color)
        {
            hp_ = hpMax_;
            position_ = position;
            color_ = color;
            this.Components.GraphicsComponent.ObjectColor = color;
            this.Components.GraphicsComponent.PositionOffset = positionOffset;
            this.Components.GraphicsComponent.SetTransform(position, 0f);

            // Blue places the guns on the left (negative x), any other color on the right; for
            // example a blue wing puts the cannon at (-175, 35).
            Vector2 posMSCanon = color == ObjectColor.blue
                                                ? new Vector2(-175f, 35f)
                                                : new Vector2(175f, 35f);

            float rotMSCanon = color == ObjectColor.blue
                                                ? -1.7707964f
                                                : 1.7707964f;

            Vector2 posMSTripple = color == ObjectColor.blue
                                                ? new Vector2(-173f, -22f)
                                                : new Vector2(173f, -22f);
            float rotMSTripple = color == ObjectColor.blue
                                                ? -1.4707963f
                                                : 1.2707963f;

            msCanon_.Initialize(position, posMSCanon, color);
            msCanon_.Components.GraphicsComponent.Rotation_Offset = rotMSCanon;
            // The triple gun gets the color whose integer value is 1 minus the wing's, so with
            // colors 0 and 1 it takes the other one.
            msTripple_.Initialize(position, posMSTripple, (ObjectColor)(1 - (int)color));
            msTripple_.Components.GraphicsComponent.Rotation_Offset = rotMSTripple;
           
            
            isAlive_ = true;

            // Reset after the guns are set up, so a reused wing again needs both guns to die;
            // Count() on this array gives 2.
            gunCount_ = guns_.Count();
        }
        /// <summary>
        /// Spawns particles in systems 1 and 2 at the bounding box's top-left corner, plus a green
        /// explosion ring when the pool hands one out.
        /// </summary>
        private void MothershipWing_OnDeath(GameObject me, GameObject source)
        {
            //explosion 
            Vector2 pos = new Vector2(components_.GraphicsComponent.BoundingBox.X,
                                       components_.GraphicsComponent.BoundingBox.Y);
            GameData.LEVEL.LevelData.ParticleSystems[1].AddParticles(pos , 1.5f, null);
            GameData.LEVEL.LevelData.ParticleSystems[2].AddParticles(pos, 1.5f, null);
            // AddObject can return null, which the check below handles by skipping the ring.
            ExplosionRing exrEx = GameData.LEVEL.LevelData.ExplosionRings.AddObject();
            if (exrEx != null)
                exrEx.Initialize(1f, 0.05f, pos, Color.Green);
        }
        /// <summary>
        /// Runs when either gun dies; the wing dies only when the count reaches exactly 0.
        /// </summary>
        private void guns__OnDeath(GameObject me, GameObject source)
        {
            gunCount_--;
            if (gunCount_ == 0)
                Kill();
        }

        public override void Delete()
        {
            base.Delete();
        }
        public override void Update(GameTime time)
        {
            if (dying_)
            {
                // Example with 16 ms frames: the counter climbs 0, 16, … 96, then 112, and on the
                // next update it is at least 100, so a burst fires about every eighth update.
                if (expCtr_ >= EXPLOSIONCD)
                {
                    Vector2 pos;
                    Rectangle rec = components_.GraphicsComponent.BoundingBox;
                    // Random.Next(-50, 50) yields -50 to 49, scattering each burst within about 50
                    // pixels of the box's center.
                    pos = new Vector2(rec.Center.X + GlobalData.RND.Next(-50, 50),
                                                    components_.GraphicsComponent.BoundingBox.Center.Y + GlobalData.RND.Next(-50, 50));
                    GameData.LEVEL.LevelData.ParticleSystems[1].AddParticles(pos, 1f, null);
                    GameData.LEVEL.LevelData.ParticleSystems[2].AddParticles(pos, 1f, null);
                    GameData.LEVEL.LevelData.ParticleSystems[4].AddParticles(pos, 1f, null);
                    expCtr_ = 0;
                }
                else
                {
                    expCtr_ += time.ElapsedGameTime.Milliseconds;
                }

            }


            // Dead guns are neither updated nor repositioned, so they stay where they were.
            foreach (var item in guns_)
            {
                if (item.isAlive)
                {
                    item.Update(time);
                    item.Position = this.position_;
                    // Guns follow the wing's rotation plus the wing's graphics rotation offset,
                    // and the guns' own Rotation_Offset set in Initialize is applied on top of
                    // this.
                    item.Rotation = this.rotation_ + components_.GraphicsComponent.Rotation_Offset;
                }
            }

            base.Update(time);
        }

        public override void Draw(SpriteBatch batch)
        {
            // The wing is drawn first so its guns appear on top of it.
            base.Draw(batch);

            foreach (GameObject gun in guns_)
            {
                if (gun.isAlive)
                    gun.Draw(batch);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Returns the internal array itself, so callers see live gun state.
        /// </summary>
        public GameObject[] Guns
        {
            get
            {
                return guns_;
            }
        }

        #endregion
    }
}
