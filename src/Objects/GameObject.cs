/*
 * Base game entity that holds health, position, rotation, a color tag and a component list for
 * physics, graphics and AI. Update advances the invulnerability timer and updates the components.
 * It then copies position and rotation back from physics, or pushes them to graphics when there is
 * no physics, and finally calls Die. Damage runs through TakeDamage into OnDying, which sets the
 * dying phase and disposes the components; after deathCD_ milliseconds, Die raises OnDeath. Both
 * constructors subscribe the object's own handlers to every event, so raising them from here finds
 * a non-null event.
 */
using System.Collections.Generic;
using ThirtySevenDaysToDie;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.Objects.Player_Object;
using ThirtySevenDaysToDie.Objects.Effect_Objects;
using ThirtySevenDaysToDie.GamePlay;
using System;

namespace ThirtySevenDaysToDie.Objects
{
	public class GameObject
	{
        // The eventhandler - Callbacks
		public delegate void DamageHandler(Vector2 position);
		/// <summary>
		/// Shared by OnDeath and OnDying; the source argument is null when the object was ended
		/// through Kill.
		/// </summary>
		public delegate void DeathHandler(GameObject me, GameObject source);
		public delegate void LoseInvulnerabilityHandler();
        public delegate void PlayDialogHandler(Dialog d);

        public event DeathHandler OnDeath;
        public event DeathHandler OnDying;
        public event DamageHandler OnDamage;
        public event LoseInvulnerabilityHandler OnLoseInvulnerability;
        public event PlayDialogHandler OnPlayDialog;
        
		protected string name_ = null;
		protected string objectName_ = null;
		protected ComponentList<GameObject> components_ = new ComponentList<GameObject>();
		protected Vector2 position_ = new Vector2();
		protected Vector2 lastPosition_ = new Vector2();
		protected float rotation_ = 0f;
		public bool AIupdated = false;

		/// <summary>
		/// Milliseconds the object stays dying before Die raises OnDeath; it starts at 0, so
		/// without a larger value death follows on the first Die call after dying_ is set.
		/// </summary>
		protected int deathCD_ = 0;
		protected int deathCtr_ = 0;
		/// <summary>
		/// Milliseconds counted since Indestructable was last set to true, compared against
		/// INDESTRUCTABLE_COUNTDOWN in Update.
		/// </summary>
		protected int curInd_ = 0;
        public int SCORE = 0;
        public int INDESTRUCTABLE_COUNTDOWN = 0;
		protected int hp_;
		protected int hpMax_;
		protected int id_ = 0;
		protected bool dying_ = false;
		/// <summary>
		/// Starts false, so Draw and Update do nothing until isAlive is set to true.
		/// </summary>
		protected bool isAlive_ = false;
        protected bool indestructable_ = false;
		protected bool highlightOnDamage_ = false;
		protected ObjectColor color_ = ObjectColor.none;
		private Healthbar hBar_ = new Healthbar();
        protected GameObjectPhase phase_ = GameObjectPhase.p1;
		
		/// <summary>
		/// The killer of this object
		/// </summary>
		private GameObject killer_ = null;
        /// <summary>
        /// Stays null until the first AddDialog call.
        /// </summary>
        protected Dictionary<GameObjectPhase, Dialog> phaseTransitionDialogs_ = null;

		protected TextureResource res_;
		protected Color[] cdata_; // Holds color data of the Object for pixel precise collision detection
		private int resUsed_ = 1;

        public Color[] CData
        {
            get
            {
                return this.cdata_;
            }
        }
		
		/// <summary>
		/// objectName and res are kept so Release can hand one instance back to the resource.
		/// </summary>
		public GameObject(string objectName, TextureResource res, int resUsed)
		{
			objectName_ = objectName;
			res_ = res;
			resUsed_ = resUsed;
			highlightOnDamage_ = true;

            this.OnDamage += new DamageHandler(this.GameObject_OnDamage);
            this.OnDeath += new DeathHandler(this.GameObject_OnDeath);
            this.OnDying += new DeathHandler(this.GameObject_OnDying);
            this.OnLoseInvulnerability += new LoseInvulnerabilityHandler(this.GameObject_OnLoseInvulnerability);
            this.OnPlayDialog += new PlayDialogHandler(this.GameObject_OnPlayDialog);
		}
		
		public GameObject()
		{
			highlightOnDamage_ = true;

            this.OnDamage += new DamageHandler(this.GameObject_OnDamage);
            this.OnDeath += new DeathHandler(this.GameObject_OnDeath);
            this.OnDying += new DeathHandler(this.GameObject_OnDying);
            this.OnLoseInvulnerability += new LoseInvulnerabilityHandler(this.GameObject_OnLoseInvulnerability);
            this.OnPlayDialog += new PlayDialogHandler(this.GameObject_OnPlayDialog);
		}
		
		/// <summary>
		/// The health bar is only kept when HPMax is above 1 and a graphics component exists, so
		/// HPMax and components must be set before this call; otherwise the bar is disposed and
		/// Draw and Update skip it.
		/// </summary>
		public virtual void Initialize()
		{
			if (this.HPMax > 1 && components_.GraphicsComponent != null)
			{
				hBar_.Initialize(hpMax_);
			}
			else
				hBar_.Dispose();
		}

        private void GameObject_OnPlayDialog(Dialog d)
        {
             
        }

        private void GameObject_OnLoseInvulnerability()
        {
            
        }

		/// <summary>
		/// Runs at the start of dying, so the components are disposed right away and ChangePhase
		/// may play a registered dialog.
		/// </summary>
		private void GameObject_OnDying(GameObject me, GameObject source)
		{
			this.ChangePhase(GameObjectPhase.dying);
			this.Delete();
		}

		/// <summary>
		/// The bar is refreshed only while HP stays positive, so a killing blow leaves it showing
		/// the last value.
		/// </summary>
		private void GameObject_OnDamage(Vector2 position)
		{
			if (hBar_.IsActive && ( hp_ > 0 ) )
			{
				hBar_.SetHP(hp_);
			}
		}

		/// <summary>
		/// Physics was paused by Update while dying, so it is unpaused before the components are
		/// disposed.
		/// </summary>
		private void GameObject_OnDeath(GameObject me, GameObject source)
		{
			this.ChangePhase(GameObjectPhase.dead);
			AIupdated = false;
			if (components_.PhysicsComponent != null)
			{
				components_.PhysicsComponent.isPaused = false;
			}

			Delete();
		}

        /// <summary>
        /// Cycles none to blue, then blue and red in turn.
        /// </summary>
        public void Toggle_Color()
        {
            // Assigns through the ObjectColor property, so the graphics component receives the new
            // color too.
            if (this.color_ == ObjectColor.none)
                this.ObjectColor = ObjectColor.blue;
            else if (this.color_ == ObjectColor.blue)
                this.ObjectColor = ObjectColor.red;
            else if (this.color_ == ObjectColor.red)
                this.ObjectColor = ObjectColor.blue;
        }
		public void AddDialog(GameObjectPhase phase, Dialog dialog)
		{
			if (phaseTransitionDialogs_ == null)
			{
				phaseTransitionDialogs_ = new Dictionary<GameObjectPhase, Dialog>();
			}
			// Dictionary.Add throws if a dialog is already registered for this phase.
			this.phaseTransitionDialogs_.Add(phase, dialog);
		}
		protected void ChangePhase(GameObjectPhase phase)
		{
			this.phase_ = phase;
			// A dialog plays only when one was registered for the new phase with AddDialog.
			if (this.phaseTransitionDialogs_ != null && this.phaseTransitionDialogs_.ContainsKey(this.phase_))
			{
				this.OnPlayDialog(this.phaseTransitionDialogs_[this.phase_]);
			}
		}
		
		public virtual void Draw(SpriteBatch batch)
		{
			if (!isAlive_)
				return;
			
			components_.Draw(batch);
			if (hBar_.IsActive)
			{
				// Draw the Healthbar underneath the object with an offset of a halph of the objects height
				hBar_.Draw(batch, components_.GraphicsComponent.Position + new Vector2(0f, components_.GraphicsComponent.SideLength / 2));
			}
		}
		
		public virtual void Update(GameTime time)
		{
			if (!isAlive_)
				return;
			
            // With INDESTRUCTABLE_COUNTDOWN 2000 and 16 ms frames, curInd_ reaches 2000 after 125
            // updates; from the next update on, the else branch clears the flag and raises
            // OnLoseInvulnerability on every frame.
            if (curInd_ < INDESTRUCTABLE_COUNTDOWN)
            {
			    // TimeSpan.Milliseconds is the millisecond part (0 to 999), not the total elapsed
			    // time.
			    curInd_ += time.ElapsedGameTime.Milliseconds;
            }
            else
            {
                this.indestructable_ = false;
                this.OnLoseInvulnerability();
            }
			//update the individual components
			components_.Update(time, dying_);
			if (components_.PhysicsComponent != null)
			{
				// Physics is the authority for the transform whenever it exists, and lastPosition_
				// keeps the previous frame for the fine collision check.
				this.lastPosition_ = this.position_;
				this.position_ = this.components_.PhysicsComponent.Position;
				this.rotation_ = this.components_.PhysicsComponent.Rotation;
				// Make the object stand still if it is supposed to be dying, else, let it move as always, according to the Physics
				if (dying_)
				{
					components_.PhysicsComponent.isPaused = true;
					components_.PhysicsComponent.IsAccelerating = false;
					components_.PhysicsComponent.MaxVelocity = 0;
				}
			}
			else 
			{
				// Without physics, the stored transform is pushed to the graphics component every
				// frame.
				if (components_.GraphicsComponent != null)
					this.components_.GraphicsComponent.SetTransform(this.position_, this.rotation_);
			}
			// Update the Healthbar
			if (hBar_.IsActive)
				hBar_.Update(time);
			
			// Kill if dying and deathCD is over
			Die(time);
		}

		/// <summary>
		/// Unlike the Position setter, this updates the graphics transform even when a physics
		/// component exists.
		/// </summary>
		public void SetPosition(Vector2 position)
		{
			this.lastPosition_ = this.position_;
			this.position_ = position;
			if (components_.PhysicsComponent != null)
			{
				components_.PhysicsComponent.Position = this.position_;
			}
			if (components_.GraphicsComponent != null)
			{
				components_.GraphicsComponent.SetTransform(this.position_, this.rotation_);
			}
		}
		/// <summary>
		/// Reduces the HP of this object by hp. Kills the object if HP are <= 0
		/// </summary>
		/// <param name="hp">Amount of HP to remove</param>
		/// <param name="source">The killer object - often this is the projectile, but it can be any other GameObject</param>
		public void TakeDamage(int hp, GameObject source)
		{
			// Dead and dying monsters stay dead - calm it down!
			if (!isAlive_ || dying_)
				return;
			
			// The object takes miserable damage!
			hp_ -= hp;
			// source must not be null here, because its position is read for the damage event.
			OnDamage(source.Position);
			// Has the object died?
			if (hp_ <= 0)
			{
				// dying_ is set only after OnDying has run, so its handlers still see isDying as
				// false.
				this.killer_ = source;
				this.OnDying(this, killer_);
				dying_ = true;
                return;
			}
			
			// or just damaged?
			if (highlightOnDamage_ && this.components_.GraphicsComponent != null)
			{
				this.components_.GraphicsComponent.Damage();
			}
		}
		
		/// <summary>
		/// With deathCD_ 500 and 16 ms frames, deathCtr_ reaches 512 after 32 increments, and
		/// OnDeath fires on the 33rd call.
		/// </summary>
		public void Die(GameTime time)
		{
			if (dying_)
			{
				if (deathCtr_ >= deathCD_)
				{
					dying_ = false;
					isAlive_ = false;
					OnDeath(this, killer_);
				}
				else
					deathCtr_ += time.ElapsedGameTime.Milliseconds;
			}
		}
		/// <summary>
		/// Can be used by others to release the object's components.
		/// </summary>
		public virtual void Delete()
		{
			components_.Dispose();
		}
		
		public virtual void Release()
		{
            if (res_ != null && objectName_ != null)
				res_.ReleaseObject(objectName_, 1);
		}

		/// <summary>
		/// Unlike TakeDamage, this does not check isAlive, only whether the object is already
		/// dying.
		/// </summary>
		public void Kill()
		{
            if (this.dying_)
                return;
			hp_ = 0;
			OnDying(this, null);
			killer_ = null;
			dying_ = true;
		}

		/// <summary>
		/// Uses Euclidean distance from this object's stored position; players marked
		/// Indestructable or not alive are skipped, and every list entry is cast to Player.
		/// </summary>
		protected void KillPlayerOnContact(int radius)
		{
			foreach (Player p in GameData.LEVEL.LevelData.Players.GameObjects)
			{
				if (p.Indestructable == true)
				{
					continue;
				}
				if (p.isAlive)
				{
					if (Vector2.Distance(p.Position, this.position_) <= radius)
					{
						p.Kill();
					}
					
				}
			}
		}
		
		/// <summary>
		/// Uses the physics bounding box, and edges that only touch count as overlap: a box with
		/// Left 10 against a rectangle with Right 10 returns true.
		/// </summary>
		public bool Intersects(Rectangle rec)
		{
			if (this.components_.PhysicsComponent == null)
				return false;
			
			Rectangle boundingbox = components_.PhysicsComponent.BoundingBox;
			
			if (boundingbox.Left > rec.Right)
				return false;
			if (boundingbox.Right < rec.Left)
				return false;
			if (boundingbox.Top > rec.Bottom)
				return false;
			if (boundingbox.Bottom < rec.Top)
				return false;
			
			return true;
		}

		/// <summary>
		/// Virtual so a subclass can supply a different graphics component for the pixel collision
		/// in IntersectObjects.
		/// </summary>
		public virtual GraphicsComponent getGraphicsComponent()
		{
			return this.Components.GraphicsComponent;
		}
		
		/// <summary>
		/// A projectile color of none hits every object; any other color hits only objects of the
		/// same color.
		/// </summary>
		public bool IntersectsBB(GameObject g, ObjectColor projColor)
		{
			if (projColor != this.color_ && projColor != ObjectColor.none)
			{
				return false;
			}
			
			return (g.Components.GraphicsComponent.BoundingBox.Intersects(components_.GraphicsComponent.BoundingBox));
		}

		public bool IntersectObjects(GameObject g, ObjectColor projColor)
		{
			return IntersectObjects(g, projColor, false);
		}
		
		/// <summary>
		/// Rejects dead objects and mismatched colors, then bounding boxes that do not overlap, and
		/// only then compares pixel data from both objects' CData under their rotation transforms.
		/// </summary>
		public bool IntersectObjects(GameObject g, ObjectColor projColor, bool extraFineCheck)
		{
			bool didCollisionOccur = false;

			if (!this.isAlive_) return false;
			if (projColor != this.color_ && projColor != ObjectColor.none)
			{
				return false;
			}
			GraphicsComponent gc1 = g.getGraphicsComponent();
			GraphicsComponent gc2 = this.getGraphicsComponent();

			if (!gc1.BoundingBox.Intersects(gc2.BoundingBox))
			{
				return false;
			}

			Rectangle rec1 = gc1.BoundingBox;
			// Integer division, so an odd width of 31 gives a center offset of 15.
			Vector2 centerPos1 = new Vector2(rec1.Width / 2, rec1.Height / 2);
			float rotation1 = gc1.Rotation;
			Matrix mat1;
			
			Rectangle rec2 = gc2.BoundingBox;
			Vector2 centerPos2 = new Vector2(rec2.Width / 2, rec2.Height / 2);
			float rotation2 = gc2.Rotation;
			
			// Moves the box center to the origin, rotates around it, then moves the result to the
			// box's top-left corner.
			Matrix mat2 = Matrix.CreateTranslation(new Vector3(-centerPos2, 0.0f)) * Matrix.CreateRotationZ(rotation2) * Matrix.CreateTranslation(new Vector3(new Vector2(rec2.X, rec2.Y), 0));

			// Shifts g's box back by half of its last movement: a move from X 100 to X 120 lowers
			// rec1.X by 10 before the pixel test.
			if (extraFineCheck)
			{
				// Take the last position to better avoid suprise collisions:
				rec1.X -= (int)((g.Position.X - g.LastPosition.X) / 2);
				rec1.Y -= (int)((g.Position.Y - g.LastPosition.Y) / 2);

				mat1 = Matrix.CreateTranslation(new Vector3(-centerPos1, 0.0f)) * Matrix.CreateRotationZ(rotation1) * Matrix.CreateTranslation(new Vector3(new Vector2(rec1.X, rec1.Y), 0));
				didCollisionOccur = GlobalFunctions.IntersectPixels(mat1, rec1.Width, rec1.Height, g.CData, mat2, rec2.Width, rec2.Height, this.CData);
				if (didCollisionOccur == true)
				{
					// On a hit, g is placed at the shifted box corner, pulling it back toward
					// where it came from.
					g.Position = new Vector2(rec1.X, rec1.Y);
				}
			}
			// Falls back to g's current box when the fine check is off or found nothing.
			if (!didCollisionOccur)
			{
				rec1 = gc1.BoundingBox;
				mat1 = Matrix.CreateTranslation(new Vector3(-centerPos1, 0.0f)) * Matrix.CreateRotationZ(rotation1) * Matrix.CreateTranslation(new Vector3(new Vector2(rec1.X, rec1.Y), 0));
				didCollisionOccur = GlobalFunctions.IntersectPixels(mat1, rec1.Width, rec1.Height, g.CData, mat2, rec2.Width, rec2.Height, this.CData);
			}
			return didCollisionOccur;
		}

		/// <summary>
		/// Spawn Graphical Transition Effect 
		/// </summary>
		protected static void SpawnEffect(GraphicsComponent spawnGC, Vector2 position, float rotation)
		{
			// Called once per frame; the size shrinks by 0.2 per call while opacity is 1/size, so
			// from the reset size of 5 the effect brightens (4.8 gives about 0.21) and reaches
			// size 1 after about 20 calls, after which it is disabled.
			if (spawnGC.Enabled && spawnGC.Size > 1f)
			{
				spawnGC.Size = Math.Max(1f, spawnGC.Size - 0.2f);
				float opa = 1f / spawnGC.Size;
				spawnGC.Color = new Color(opa, opa, opa, opa);
				spawnGC.SetTransform(position, rotation);
			}
			else if (spawnGC.Enabled == true && spawnGC.Size <= 1f)
			{
				spawnGC.Enabled = false;
				spawnGC.Size = 1f;
			}
		}

		/// <summary>
		/// Starts the spawn effect fully transparent at five times size; SpawnEffect then shrinks
		/// and fades it in.
		/// </summary>
		protected static void ResetSpawnEffect(GraphicsComponent spawnGC, ObjectColor color, Vector2 position, float rotation)
		{
			spawnGC.SetTransform(position, rotation);
			spawnGC.Size = 5f;
			spawnGC.Color = new Color(0f, 0f, 0f, 0f);
			spawnGC.ObjectColor = color;
			spawnGC.Enabled = true;
		}

		/// <summary>
		/// Square test on each axis with strict bounds: with dist 10, offsets of 9.9 and 5 return
		/// true, while an offset of exactly 10 returns false.
		/// </summary>
		protected static bool SimpleIntersect(GameObject g1, GameObject g2, float dist)
		{
			float x = Math.Abs(g1.Position.X - g2.Position.X);
			float y = Math.Abs(g1.Position.Y - g2.Position.Y);
			if (x < dist && y < dist)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Compares Manhattan distances; a tie returns 1.
		/// </summary>
		protected static int SmallerDistance(Vector2 pMine, Vector2 p1, Vector2 p2)
		{
			// Returns 0 if p1 has a smaller distance to pMine, else it returns 1
			float dx1 = Math.Abs(pMine.X - p1.X);
			float dy1 = Math.Abs(pMine.Y - p1.Y);
			float dist1 = dx1 + dy1;
			float dx2 = Math.Abs(pMine.X - p2.X);
			float dy2 = Math.Abs(pMine.Y - p2.Y);
			float dist2 = dx2 + dy2;

			if (dist1 < dist2)
			{ 
				return 0;
			}
			else
			{
				return 1;
			}
		}
		
		/// <summary>
		/// The physics position wins when physics exists; the setter then updates physics only,
		/// leaving the graphics transform untouched.
		/// </summary>
		public Vector2 Position
		{
			get
            {
                PhysicsComponent physics = components_.PhysicsComponent;
				if (physics != null) return physics.Position;
				else return position_;
            }
            set
            {
				this.lastPosition_ = this.position_; this.position_ = value;
				PhysicsComponent physics = components_.PhysicsComponent;
				if (physics != null)
                {
					physics.Position = position_;
					return;                    
                }
				
				GraphicsComponent graphics = components_.GraphicsComponent;
				if (graphics != null)
					graphics.SetTransform(position_, rotation_);
            }
		}

        public Vector2 LastPosition
        {
            get { return this.lastPosition_; }
        }
		
		/// <summary>
		/// Same split as Position: rotation is read from and written to physics when present, and
		/// otherwise pushed to graphics.
		/// </summary>
		public float Rotation
		{
			get
            {
                PhysicsComponent physics = components_.PhysicsComponent;
				if (physics != null) return physics.Rotation;
                else return rotation_;
            }
            set
            {
                this.rotation_ = value;
				PhysicsComponent physics = components_.PhysicsComponent;
				if (physics != null)
                {
					physics.Rotation = this.rotation_;
					return;                    
                }
				var graphics = this.components_.GraphicsComponent;
				if (graphics != null)
					graphics.SetTransform(this.position_, this.rotation_);
            }
		}
		
		public bool isAlive
		{
			get
            {
				return isAlive_;
            }
			set
			{
				isAlive_ = value;
				
			}
		}
		
		public bool isDying
		{
			get
			{
				return dying_;
			}
            set
            {
                dying_ = value;
            }
		}
		
		public ObjectColor ObjectColor
		{
			get
            {
				return color_;
            }
			set
			{
				color_ = value;
				GraphicsComponent graphics = this.components_.GraphicsComponent;
				if (graphics != null)
					graphics.ObjectColor = value;
			}
		}
		
		public ComponentList<GameObject> Components
		{
			get
            {
				return components_;
            }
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
		
		/// <summary>
		/// Returns the Length of one side of the GameObject
		/// </summary>
		public int SideLength
		{
			// Falls through AI, then the larger side of the physics box, then graphics, and
			// finally a default of 10.
			get
			{
				AIComponent<GameObject> ai = this.components_.AIComponent;
				if (ai != null)
					return ai.SideLength;

				PhysicsComponent physics = this.components_.PhysicsComponent;
				if (physics != null)
				{
					if (physics.BoundingBox.Width > physics.BoundingBox.Height)
						return physics.BoundingBox.Width;
					else
						return physics.BoundingBox.Height;
				}

				GraphicsComponent graphics = this.components_.GraphicsComponent;
				if (graphics != null)
					return graphics.SideLength;

				return (10);
			}
		}
		
		public int HPMax
		{
			get
			{
				return hpMax_;
			}
			// Also resets the current HP to full and resizes an active health bar.
			set
			{
				hpMax_ = value;
				hp_ = value;
				if (hBar_.IsActive)
					hBar_.Initialize(value);
			}
		}
		
		public float MaxVelocity
		{
			get
            {
				if (components_.PhysicsComponent == null)
					return 0f;
				return components_.PhysicsComponent.MaxVelocity;
            }
			// Sets both the cap and the current speed to the same value; it does nothing without
			// physics.
			set
			{
				if (components_.PhysicsComponent != null)
                {
					components_.PhysicsComponent.MaxVelocity = value;
					components_.PhysicsComponent.Velocity = value;
				}
			}
		}
		
		public int HP
		{
			get
            {
				return hp_;
            }
			set
			{
                hp_ = value;
			}
		}

        public bool Indestructable
        {
            get
            {
                return this.indestructable_;
            }
            // Setting true restarts the countdown, and Update clears the flag once curInd_ reaches
            // INDESTRUCTABLE_COUNTDOWN.
            set
            {
                this.indestructable_ = value;
                if (this.indestructable_)
                    this.curInd_ = 0;
            }
        }

        /// <summary>
        /// The setter bypasses ChangePhase, so no phase dialog is played.
        /// </summary>
        public GameObjectPhase BossPhase
        {
            get { return this.phase_; }
            set { this.phase_ = value; }
        }
		
		public int ID
		{
			get
            {
				return id_;
            }
		}
	}
}
