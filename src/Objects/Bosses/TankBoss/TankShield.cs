/*
 * Shield piece of the tank boss that reacts to hits and to its destruction with sound and
 * particles, and worth a score of 100. The constructor sets 15 maximum health and builds a 140×140
 * sprite with two registered animations, starting on "healthy". It fills the per-pixel color array
 * from a separate SHIELD_CMAP texture. Initialize must run before use to set color, placement and
 * scale and to restore health. The per-frame methods only pass through to GameObject.
 */
using System;
using Microsoft.Xna.Framework;
using ThirtySevenDaysToDie.Resources;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Graphics;

namespace ThirtySevenDaysToDie.Objects.Bosses.TankBoss
{
    public class TankShield : GameObject
    {
        float size_ = 1;
        public TankShield()
            : base("TANKBOSS", BossesResource.getInstance, 3)
        {
            SCORE = 100;
            HPMax = 15;

            GraphicsComponent comp = new GraphicsComponent(objectName_, this, res_.LoadAsset(objectName_, "TB_SHIELDR"), res_.LoadAsset(objectName_, "TB_SHIELDB"), new Vector2(140,140));

            // The two animations differ only in the fourth constructor argument, 140 versus 0;
            // "healthy" is selected and started at once.
            Animation healthy = new Animation(140, 140, 1, 140, 0, 1, 1);
            Animation damaged = new Animation(140, 140, 1, 0, 0, 1, 1);
            comp.AnimatingSprite.Animations.Add("healthy", healthy);
            comp.AnimatingSprite.Animations.Add("damaged", damaged);
            comp.AnimatingSprite.CurrentAnimation = "healthy";
            comp.AnimatingSprite.StartAnimation();

            cdata_ = new Color[comp.BoundingBox.Width * comp.BoundingBox.Height];
            // Pixel data is read from SHIELD_CMAP rather than from the red or blue texture that is
            // drawn, copying a region the size of the bounding box.
            this.res_.LoadAsset(objectName_, "SHIELD_CMAP").GetData<Color>(0, new Rectangle(0, 0, comp.BoundingBox.Width, comp.BoundingBox.Height), cdata_, 0, comp.BoundingBox.Width * comp.BoundingBox.Height);
            
            components_.Add(comp);

            OnDamage += new DamageHandler(TankShield_OnDamage);
            OnDeath += new DeathHandler(TankShield_OnDeath);
        }

        void TankShield_OnDeath(GameObject me, GameObject source)
        {
            // The death burst is tinted red for red shields and blue otherwise.
            GameData.LEVEL.LevelData.ParticleSystems[9].AddParticles(position_, 2, ObjectColor == ObjectColor.red ? (Color?)Color.Red : (Color?)Color.Blue);
            SoundsResource.Play(SoundsList.LIGHTNING_IN_SHIELDS, position_, 1);
        }

        void TankShield_OnDamage(Vector2 position)
        {
            // Hit particles appear at the reported impact point, while the hit sound is placed at
            // the shield's own position.
            GameData.LEVEL.LevelData.ParticleSystems[10].AddParticles(position, 2, (Color?)Color.White);
            SoundsResource.Play(SoundsList.SHIELD_HIT, position_, 1);
        }

        public void Initialize(ObjectColor color, Vector2 position, Vector2 positionOffset, float rotation, float size)
        {
            size_ = size;
            color_ = color;
            position_ = position;

            components_.GraphicsComponent.ObjectColor = color;
            // The graphic is turned an extra π/4 radians beyond the requested rotation.
            components_.GraphicsComponent.Rotation_Offset = (float)(Math.PI / 4) + rotation;
            // The offset scales with size: an offset of (50, 0) at size 2 becomes (100, 0).
            components_.GraphicsComponent.PositionOffset = positionOffset * size;
            components_.GraphicsComponent.SetTransform(position, rotation);
            components_.GraphicsComponent.Size = size;
            // Health goes back to the maximum on every Initialize, so a reused shield starts whole
            // again.
            hp_ = hpMax_;
            isAlive_ = true;
            base.Initialize();
        }

        #region public methods
        public override void Delete()
        {
            base.Delete();
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
        }

        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
        }
        #endregion
    }
}
