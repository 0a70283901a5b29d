/*
 * A mothership gun that, while the object is in phase p2, alternates between a cooldown and a
 * firing window, and during firing emits a three-bullet spread every SHOOTDELAY milliseconds. The
 * constructor loads red and blue textures and copies the current texture's pixels into cdata_.
 * Initialize must then place, color and revive the gun before Update runs. Bullets come from the
 * level's shared enemy projectile pool. Death spawns particles from three of the level's particle
 * systems, and one of them is tinted to the gun's color.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Objects;
using ThirtySevenDaysToDie.Objects.Bullets;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Resources;

namespace ThirtySevenDaysToDie.Objects.Bosses.Mothership {
	public class MothershipGun3 : GameObject {
		private int tmrAction_;
		private int tmrFire_;
		/// <summary>
		/// These three values are milliseconds, compared against timers that add up
		/// ElapsedGameTime.
		/// </summary>
		public int COOLDOWN = 1000;
		public int FIRETIME = 100;
		public int SHOOTDELAY = 100;

		public int BULLETSPEED { get; set; }
		public int BULLETLIFE { get; set; }

		private GunPhase gunPhase_;
		private Vector2 shootOffset_;

		public MothershipGun3()
			: base("MOTHERSHIP", BossesResource.getInstance, 2) {
			// Maximum health is 1, and Initialize copies it into hp_.
			hpMax_ = 1;
			this.BULLETSPEED = 800;
			this.BULLETLIFE = 2000;

			this.Components.Add(new GraphicsComponent(objectName_, this, res_.LoadAsset(objectName_, "MS_GUN3R"), res_.LoadAsset(objectName_, "MS_GUN3B")));

			// One Color per pixel of the bounding box, so GetData can fill the top-left
			// width-by-height region of mip level 0.
			cdata_ = new Color[this.Components.GraphicsComponent.BoundingBox.Width * this.Components.GraphicsComponent.BoundingBox.Height];
			this.Components.GraphicsComponent.TextureCurrent.GetData<Color>(0, new Rectangle(0, 0, this.Components.GraphicsComponent.BoundingBox.Width, this.Components.GraphicsComponent.BoundingBox.Height), cdata_, 0, this.Components.GraphicsComponent.BoundingBox.Width * this.Components.GraphicsComponent.BoundingBox.Height);

			// Muzzle point 25 units above the gun's origin before any rotation.
			this.shootOffset_ = new Vector2(0, -25.0f);

			this.OnDeath += new GameObject.DeathHandler(MothershipGun3_OnDeath);
		}

		public void Initialize(Vector2 position, Vector2 positionOffset, ObjectColor color) {

			// Starting in cooldown means the first volley waits at least COOLDOWN milliseconds
			// after Initialize.
			this.gunPhase_ = GunPhase.onCoolDown;
			this.position_ = position;
			this.color_ = color;
			this.Components.GraphicsComponent.PositionOffset = positionOffset;
			this.Components.GraphicsComponent.SetTransform(position, 0);
			this.Components.GraphicsComponent.ObjectColor = this.color_;

			hp_ = hpMax_;
			isAlive_ = true;

			base.Initialize();
		}

		void MothershipGun3_OnDeath(GameObject me, GameObject source) {
			Vector2 pos;
			Rectangle rec = this.components_.GraphicsComponent.BoundingBox;
			pos = new Vector2(rec.Center.X, this.components_.GraphicsComponent.BoundingBox.Center.Y);

			GameData.LEVEL.LevelData.ParticleSystems[1].AddParticles(pos, 0.5f);
			GameData.LEVEL.LevelData.ParticleSystems[2].AddParticles(pos, 0.5f);
			GameData.LEVEL.LevelData.ParticleSystems[4].AddParticles(pos, 0.5f, ((this.ObjectColor == ObjectColor.red ? Color.Red : Color.Blue)));
		}

		private void Shoot() {

			float rot;
			// The bullet heading combines the object's rotation with the graphic's rotation
			// offset.
			rot = this.rotation_ + this.components_.GraphicsComponent.Rotation_Offset;

			// AddObject can return null; when it does, that bullet is skipped and the other two
			// are still tried.
			ProjectileB Bullet = GameData.LEVEL.LevelData.EnemyProjectiles.AddObject();
			if (Bullet != null) {
				// The muzzle is shootOffset_ rotated by the graphic's rotation offset, added to
				// PositionOffset, rotated by the object's rotation and added to the position. With
				// both rotations 0 and a zero PositionOffset, this is position_ + (0, -25).
				Bullet.Initialize(position_ + Vector2.Transform(components_.GraphicsComponent.PositionOffset + Vector2.Transform(this.shootOffset_, Matrix.CreateRotationZ(this.components_.GraphicsComponent.Rotation_Offset)), Matrix.CreateRotationZ(this.rotation_)), rot, BULLETSPEED);
				Bullet.LIFE = BULLETLIFE;
			}
			ProjectileB Bullet2 = GameData.LEVEL.LevelData.EnemyProjectiles.AddObject();
			if (Bullet2 != null) {
				// The second and third bullets leave at 45 degrees either side of the first.
				Bullet2.Initialize(position_ + Vector2.Transform(components_.GraphicsComponent.PositionOffset + Vector2.Transform(this.shootOffset_, Matrix.CreateRotationZ(this.components_.GraphicsComponent.Rotation_Offset)), Matrix.CreateRotationZ(this.rotation_)), rot - MathHelper.PiOver4, BULLETSPEED);
				Bullet2.LIFE = BULLETLIFE;
			}
			ProjectileB Bullet3 = GameData.LEVEL.LevelData.EnemyProjectiles.AddObject();
			if (Bullet3 != null) {
				Bullet3.Initialize(position_ + Vector2.Transform(components_.GraphicsComponent.PositionOffset + Vector2.Transform(this.shootOffset_, Matrix.CreateRotationZ(this.components_.GraphicsComponent.Rotation_Offset)), Matrix.CreateRotationZ(this.rotation_)), rot + MathHelper.PiOver4, BULLETSPEED);
				Bullet3.LIFE = BULLETLIFE;
			}

		}

		public override void Delete() {
			base.Delete();
		}

		public override void Update(GameTime time) {
			base.Update(time);

			// In any other phase both timers are frozen and the gun never fires.
			if (phase_ == GameObjectPhase.p2) {
				switch (this.gunPhase_) {
					case GunPhase.onCoolDown:
						// The phase switches on the frame after the timer reaches COOLDOWN. With
						// 16 ms frames the timer reads 1008 after 63 frames, and frame 64 starts
						// firing.
						if (tmrAction_ < COOLDOWN) {
							tmrAction_ += time.ElapsedGameTime.Milliseconds;
						}
						else {
							gunPhase_ = GunPhase.firing;
							tmrAction_ = 0;
						}
						break;
					case GunPhase.firing:
						if (tmrAction_ < FIRETIME) {
							tmrAction_ += time.ElapsedGameTime.Milliseconds;
						}
						else {
							gunPhase_ = GunPhase.onCoolDown;
							tmrAction_ = 0;
						}

						// The fire timer runs on its own counter beside the window timer. With the
						// defaults and 16 ms frames, both reach 112 after 7 frames. On frame 8 the
						// window closes and one volley fires, so each window yields a single
						// spread.
						if (tmrFire_ < SHOOTDELAY) {
							tmrFire_ += time.ElapsedGameTime.Milliseconds;
						}
						else {
							this.tmrFire_ = 0;
							this.Shoot();
						}
						break;

				}
			}
		}

		public override void Draw(SpriteBatch batch) {
			base.Draw(batch);
		}
	}
}
