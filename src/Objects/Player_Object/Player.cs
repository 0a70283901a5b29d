/*
 * Drives one gamepad-controlled ship. Each Update reads that pad's sticks and shoulder buttons to
 * move, fire, switch between red and blue, and plant or detonate a bomb. Score, kills and rescues
 * feed weapon, bomb, life and multiplier rewards through properties that, in two-player ColorLock
 * mode, redirect to static fields, so both Player instances share one pool and HUD slot 0. The
 * constructor subscribes the private handlers to the custom events, so shooting, dying, death and
 * color changes all flow through those delegates. Initialize must run before the first Update
 * because it caches the ColorLock flag and the respawn pose; dying blasts nearby enemies and
 * resets progress, and death then respawns or raises the lose event.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ThirtySevenDaysToDie.Camera;
using ThirtySevenDaysToDie.Graphics;
using ThirtySevenDaysToDie.Objects.Bullets;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Objects.Effect_Objects;
using ThirtySevenDaysToDie.Objects.Enemies;
using ThirtySevenDaysToDie.Resources;
using ThirtySevenDaysToDie.UI;

namespace ThirtySevenDaysToDie.Objects.Player_Object
{
	//////////////////////////////////////////
	//CLASS
	//////////////////////////////////////////
	public class Player : GameObject
	{
		#region FIELDS
		//CONSTANS
		public static int SLOWDOWN = 100;
		/// <summary>
		/// Score per weapon level: GainScore divides the accumulated ScoreToNextWeaponUpgrade by
		/// this, so 2000 gives level 1, 4000 level 2, and 6000 or more the capped level 3.
		/// </summary>
		public static int GUNUPGRADE = 2000;
		/// <summary>
		/// Amount ScoreToNextBomb must reach to grant one bomb; the counter then restarts at 0.
		/// </summary>
		public static int BOMBUPGRADE = 10000;
		/// <summary>
		/// Amount ScoreToNextLife must reach to grant one life; the counter then restarts at 0.
		/// </summary>
		public static int LIVESUPGRADE = 25000;
		/// <summary>
		/// Damage the dying blast deals to each enemy or boss part it reaches.
		/// </summary>
		private const int DAMAGE = 10;
		/// <summary>
		/// Blast radius for the dying explosion, compared with a strict less-than; boss checks
		/// first use a wider coarse radius, then this one for individual parts.
		/// </summary>
		private const int EXPLOSION_RADIUS = 500;
		private const int AUTOCHANGECOLOR = 2000;
		/// <summary>
		/// Starting lives and bombs written by Initialize; later changes come from GainScore,
		/// planting bombs and dying.
		/// </summary>
		public const int DEFAULT_LIVES = 3;
		public const int DEFAULT_BOMBS = 3;
		//AI FIELDS
		private int rescueMultiplier_ = 1;
		/// <summary>
		/// Per-instance counters, used whenever the game is not a Multiplayer ColorLock match;
		/// multiplier starts at 1.
		/// </summary>
		private int score_, rescues_, kills_, bombs_, lives_, multiplier_ = 1, killsToNextMultiplier_,
			weaponUpgrade_, scoreToNextWeaponUpgrade_, scoreToNextLife_, scoreToNextBomb_,
			slowDownCtr_, autoCCtr_, deaths_;
		//SLAVE FIELDS
		private static int scoreS_, rescuesS_, killsS_, bombsS_, livesS_, killsToNextMultiplierS_,
			scoreToNextWeaponUpgradeS_, cumulativeScoreS_, scoreToNextLifeS_, scoreToNextBombS_;
		/// <summary>
		/// Static counterparts shared by every Player instance, used in Multiplayer ColorLock so
		/// both players pool score, lives, bombs and upgrades. Being static, they keep their values
		/// between Player instances; Initialize resets only lives and bombs through the properties.
		/// </summary>
		private static int rescueMultiplierS_ = 1, weaponUpgradeS_ = 0, multiplierS_ = 1;
		/// <summary>
		/// slowed_ is set by SlowDown and cleared by Update; bombPlanted_ switches the right
		/// shoulder between planting and detonating; mmLock_ caches the ColorLock test made in
		/// Initialize.
		/// </summary>
		private bool slowed_, bombPlanted_, redInverse_, blueInverse_, mmLock_;
		private static bool auto_;
		private float aspectRatio = GlobalData.GraphicsDevice.Viewport.AspectRatio;
		/// <summary>
		/// Set to 0 on every volley and raised by 0.1 per Update until it reaches 1.
		/// </summary>
		private float specPower_ = 1.0f;
		/// <summary>
		/// Respawn pose captured in Initialize and restored by Respawn.
		/// </summary>
		private Vector2 originalPosition_;
		private float originalRotation_;
		/// <summary>
		/// Minimum milliseconds between volleys; fireInterval_ is reloaded with this and counted
		/// down by frame time.
		/// </summary>
		private static int FIRE_INTERVAL = 100;
		private int fireInterval_;
		//COMPONENTS
		private GraphicsComponent colorChange_, colorChangeGC_, pGC_;
		//SHIELD
		private GlowyShield shield_;
		/// <summary>
		/// The shield is updated and drawn only while indestructable_ is true.
		/// </summary>
		public GlowyShield Shield { get { return shield_; } }
		//EVENTS
		private ShootHandler shootS;
		private BombExpHandler bombExpS;
		private LoseHandler loseS;
		private LoseHandler loseSS;
		private ChangeColorHandler changeColorS;
		#endregion

		/// <summary>
		/// The id builds the asset name and also indexes the gamepad, the HUD slot and the partner
		/// lookup (1 - id_), so two-player code expects ids 0 and 1.
		/// </summary>
		public Player(int id)
			: base("PLAYER" + id.ToString(), EnemiesResource.getInstance, 1)
		{
			// Initialize copies this into curInd_ at the start of a life.
			INDESTRUCTABLE_COUNTDOWN = 3000;
			deathCD_ = AUTOCHANGECOLOR;
			id_ = id;
			Texture2D ps = res_.LoadAsset(objectName_, "PLAYER");
			// The same texture serves both sprite arguments; frames are 71×60.
			pGC_ = new GraphicsComponent(objectName_, this, ps, ps, new Vector2(71, 60));

			// Two single-frame animations cut from one sheet: red at x 0 and blue at x 72, just
			// past the first 71-pixel frame.
			Animation redP = new Animation(71, 60, 1, 0, 0, 1, 1),
						blueP = new Animation(71, 60, 1, 72, 0, 1, 1);

			//ADD ANIMATIONS
			pGC_.AnimatingSprite.Animations.Add("Red", redP);
			pGC_.AnimatingSprite.Animations.Add("Blue", blueP);

			// Red is the starting frame; Spawn and Player_OnChangeColor switch it to match
			// ObjectColor.
			pGC_.AnimatingSprite.CurrentAnimation = "Red";
			pGC_.AnimatingSprite.StartAnimation();

			shield_ = new GlowyShield(1.0f);

			// Movement limits: top speed 400, which SlowDown temporarily lowers to 100 and Update
			// and Respawn restore.
			PhysicsComponent p_pC = new PhysicsComponent(50.0f, false, this);
			p_pC.MaxVelocity = 400.0f;
			p_pC.Acceleration_Factor = 100.0f;
			p_pC.weight4 = 4f;
			Components.Add(p_pC);

			// Delegate.Combine appends, so these handlers run ahead of any handler subscribed
			// later.
			OnShoot += new ShootHandler(Player_OnShoot);
			OnDeath += new DeathHandler(Player_OnDeath);
			OnDying += new DeathHandler(Player_OnDying);
			OnLoseInvulnerability += new LoseInvulnerabilityHandler(Player_OnLoseInvulnerability);
			OnChangeColor += new ChangeColorHandler(Player_OnChangeColor);
		}

		/// <summary>
		/// Resets the player for a new game; call it before Update, because mmLock_ and the respawn
		/// pose are only set here.
		/// </summary>
		public void Initialize(Vector2 position, float rotation)
		{
			// Cached once here; Multiplier and the HUD slot choice read this flag, while the other
			// properties recheck GlobalData on each access.
			mmLock_ = GlobalData.MultiplayerMode == MultiplayerMode.ColorLock && GlobalData.GameType == GameType.Multiplayer;
			position_ = position;
			rotation_ = rotation;
			Lives = DEFAULT_LIVES;
			Bombs = DEFAULT_BOMBS;
			// HUD slot 0 is shared in ColorLock mode; otherwise each player writes to its own id
			// slot.
			UIData.SetLives(Lives, mmLock_ ? 0 : id_);
			UIData.SetBombs(Bombs, mmLock_ ? 0 : id_);
			shield_.Initialize(position);
			// Physics position and rotation are set before PhysicsComponent.Initialize, so
			// initialization starts from the spawn pose.
			Components.PhysicsComponent.Position = position;
			Components.PhysicsComponent.Rotation = rotation;
			Components.PhysicsComponent.Initialize();
			originalPosition_ = position;
			originalRotation_ = rotation;
			isAlive_ = true;
			// A new game starts curInd_ at the full countdown, whereas Respawn sets it to 0 and
			// forces indestructable_ on.
			curInd_ = INDESTRUCTABLE_COUNTDOWN;
			bombPlanted_ = false;
		}

		#region EVENTS

		#region EVENT HANDLERS
		//EVENT COLOR CHANGE
		private void Player_OnChangeColor()
		{
			// Keeps the sprite in step with ObjectColor and clears the inverse flag for the color
			// now shown.
			if (ObjectColor == ObjectColor.red)
			{
				redInverse_ = false;
				pGC_.AnimatingSprite.CurrentAnimation = "Red";
			}
			else
			{
				blueInverse_ = false;
				pGC_.AnimatingSprite.CurrentAnimation = "Blue";
			}
		}

		public void Spawn()
		{
			// Player 0 starts red and any other id blue. The handler is called directly here, so
			// only this player's sprite is updated and other OnChangeColor subscribers are not
			// notified.
			ObjectColor = id_ == 0 ? ObjectColor.red : ObjectColor.blue;
			Player_OnChangeColor();
		}

		//EVENT LOSE INDESTRUCTABILITY
		private void Player_OnLoseInvulnerability()
		{
		}

		//EVENT DYING
		private void Player_OnDying(GameObject me, GameObject source)
		{
			// Runs when the player starts dying: it plays the screen shake, effects and sound,
			// damages everything nearby, then resets progress and takes one life.
			Camera2D.ScreenShake(50, 15);

			//EXPLOSION EFFECT
			ExplosionC e = GameData.LEVEL.LevelData.ExplosionsC.AddObject();
			// A null from AddObject skips that effect without failing; the same check guards the
			// explosion ring.
			if (e != null) e.Initialize(position_, ObjectColor.none, 1f);

			GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.Explosion].AddParticles(position_, 1.5f);
			GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.SmallExplosion].AddParticles(position_, 1.5f);
			GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.ClusterExplosion].AddParticles(position_, 1f, ObjectColor == ObjectColor.red ? Color.Red : Color.Blue);

			ExplosionRing er = GameData.LEVEL.LevelData.ExplosionRings.AddObject();
			if (er != null) er.Initialize(1.5f, 0.075f, position_, Color.White);

			GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.PixelDust].AddParticles(position_, 4f);

			SoundsResource.Play(SoundsList.PLAYER_DEATH);

			//DAMAGE ALL ENEMIES WITHIN A RADIUS OF:
			//TankChick
			if (GameData.LEVEL.LevelData.TankChicks != null) foreach (GameObject g in GameData.LEVEL.LevelData.TankChicks.GameObjects)
				{
					// Each enemy list follows the same rule: a null list is skipped, dead members
					// are ignored, and members strictly closer than EXPLOSION_RADIUS take DAMAGE
					// once.
					if (g.isAlive)
						if (Vector2.Distance(g.Position, position_) < EXPLOSION_RADIUS)
						{
							g.TakeDamage(DAMAGE, this);
						}
				}
			//BALL
			if (GameData.LEVEL.LevelData.Balls != null) foreach (GameObject g in GameData.LEVEL.LevelData.Balls.GameObjects)
				{
					if (g.isAlive)
						if (Vector2.Distance(g.Position, position_) < EXPLOSION_RADIUS)
						{
							g.TakeDamage(DAMAGE, this);
						}
				}
			//UFO
			if (GameData.LEVEL.LevelData.UFOs != null) foreach (GameObject g in GameData.LEVEL.LevelData.UFOs.GameObjects)
				{
					if (g.isAlive)
						if (Vector2.Distance(g.Position, position_) < EXPLOSION_RADIUS)
						{
							g.TakeDamage(DAMAGE, this);
						}
				}
			//BLOB
			if (GameData.LEVEL.LevelData.Blobs != null) foreach (GameObject g in GameData.LEVEL.LevelData.Blobs.GameObjects)
				{
					if (g.isAlive)
						if (Vector2.Distance(g.Position, position_) < EXPLOSION_RADIUS)
						{
							g.TakeDamage(DAMAGE, this);
						}
				}
			//EYE
			if (GameData.LEVEL.LevelData.Eyes != null) foreach (GameObject g in GameData.LEVEL.LevelData.Eyes.GameObjects)
				{
					if (g.isAlive)
						if (Vector2.Distance(g.Position, position_) < EXPLOSION_RADIUS)
						{
							g.TakeDamage(DAMAGE, this);
						}
				}
			if (GameData.LEVEL.LevelData.EliteEyes != null) foreach (GameObject g in GameData.LEVEL.LevelData.EliteEyes.GameObjects)
				{
					if (g.isAlive)
						if (Vector2.Distance(g.Position, position_) < EXPLOSION_RADIUS)
						{
							g.TakeDamage(DAMAGE, this);
						}
				}
			//CARRIER
			if (GameData.LEVEL.LevelData.Carriers != null) foreach (GameObject g in GameData.LEVEL.LevelData.Carriers.GameObjects)
				{
					if (g.isAlive)
						if (Vector2.Distance(g.Position, position_) < EXPLOSION_RADIUS)
						{
							g.TakeDamage(DAMAGE, this);
						}
				}
			//SPAWN
			if (GameData.LEVEL.LevelData.Spawns != null) foreach (GameObject g in GameData.LEVEL.LevelData.Spawns.GameObjects)
				{
					if (g.isAlive)
						if (Vector2.Distance(g.Position, position_) < EXPLOSION_RADIUS)
						{
							g.TakeDamage(DAMAGE, this);
						}
				}
			//ZOOMER
			if (GameData.LEVEL.LevelData.Zoomers != null) foreach (GameObject g in GameData.LEVEL.LevelData.Zoomers.GameObjects)
				{
					if (g.isAlive)
						if (Vector2.Distance(g.Position, position_) < EXPLOSION_RADIUS)
						{
							g.TakeDamage(DAMAGE, this);
						}
				}
			//BLADE
			if (GameData.LEVEL.LevelData.Blades != null) foreach (GameObject g in GameData.LEVEL.LevelData.Blades.GameObjects)
				{
					if (g.isAlive)
						if (Vector2.Distance(g.Position, position_) < EXPLOSION_RADIUS)
						{
							g.TakeDamage(DAMAGE, this);
						}
				}
			//PINCHER
			if (GameData.LEVEL.LevelData.Pinchers != null) foreach (GameObject g in GameData.LEVEL.LevelData.Pinchers.GameObjects)
				{
					// Pinchers that are indestructable are skipped entirely; otherwise head and
					// body are tested and damaged separately, each from its own position.
					if (g.isAlive && !g.Indestructable)
					{
						Pincher r = (Pincher)g;
						if (r.Head.isAlive)
							if (Vector2.Distance(r.Head.Position, position_) < EXPLOSION_RADIUS)
							{
								r.Head.TakeDamage(DAMAGE, this);
							}
						if (r.Body.isAlive)
							if (Vector2.Distance(r.Body.Position, position_) < EXPLOSION_RADIUS)
							{
								r.Body.TakeDamage(DAMAGE, this);
							}
					}
				}
			//TANKBOSS
			if (GameData.LEVEL.LevelData.TankBosses != null)
				foreach (Bosses.TankBoss.TankBoss g in GameData.LEVEL.LevelData.TankBosses.GameObjects)
				{
					if (g.isAlive)
					{
						float distance = Vector2.Distance(position_, g.Position);
						// Coarse test against the boss centre, widened by 200 per unit of Size.
						// For example, with Size 2 the boss is considered within 900 units, then
						// each part is checked at 500.
						if (distance < EXPLOSION_RADIUS + 200f * g.Size)
						{
							// Parts are damaged in layers: living shields absorb the blast first,
							// guns only once no shields remain, and the hull only when both are
							// gone.
							if (g.Shields.Count > 0)
							{
								foreach (GameObject p in g.Shields.GameObjects)
								{
									if (p.isAlive)
										if (Vector2.Distance(p.Position, position_) < EXPLOSION_RADIUS)
										{
											p.TakeDamage(DAMAGE, this);
										}
								}
							}
							else
							{
								if (g.Guns.Count > 0)
								{
									foreach (GameObject p in g.Guns.GameObjects)
									{
										if (p.isAlive)
											if (Vector2.Distance(p.Position, position_) < EXPLOSION_RADIUS)
											{
												p.TakeDamage(DAMAGE, this);
											}
									}
								}
								else
								{
									// The hull itself still has to be within the normal 500
									// radius, not the widened one.
									if (distance < EXPLOSION_RADIUS)
									{
										g.TakeDamage(DAMAGE, this);
									}
								}
							}

						}
					}
				}
			//SPIDERBOSS
			if (GameData.LEVEL.LevelData.SpiderBoss != null) foreach (Bosses.SpiderBoss.SpiderBoss g in GameData.LEVEL.LevelData.SpiderBoss.GameObjects)
					if (g.isAlive)
					{
						float distance = Vector2.Distance(position_, g.Position);
						// SpiderBoss uses a fixed 700-unit gate, and a living shield takes all of
						// the damage.
						if (distance < 700f)
						{
							if (g.Shield.isAlive)
							{
								g.Shield.TakeDamage(DAMAGE, this);
							}
							else
							{
								// In phase p2, eyeballs and horns within 500 are hit instead of
								// the body; in any other phase the body takes the damage directly.
								if (g.BossPhase == GameObjectPhase.p2)
								{
									foreach (Bosses.SpiderBoss.SpiderEyeBall p in g.Eyeballs.GameObjects)
									{
										if (p.isAlive)
											if (Vector2.Distance(p.Position, position_) < EXPLOSION_RADIUS)
											{
												p.TakeDamage(DAMAGE, this);
											}
									}
									foreach (Bosses.SpiderBoss.SpiderHorn p in g.Horns.GameObjects)
									{
										if (p.isAlive)
											if (Vector2.Distance(p.Position, position_) < EXPLOSION_RADIUS)
											{
												p.TakeDamage(DAMAGE, this);
											}
									}
								}
								else
								{
									g.TakeDamage(DAMAGE, this);
								}
							}
						}
					}
			//MOTHERSHIP
			if (GameData.LEVEL.LevelData.Mothership != null) foreach (Bosses.Mothership.Mothership g in GameData.LEVEL.LevelData.Mothership.GameObjects)
					if (g.isAlive)
					{
						float distance = Vector2.Distance(position_, g.Position);
						if (distance < 700f)
						{
							// Only phases p2 and p3 react to the blast; other Mothership phases
							// take no damage.
							if (g.BossPhase == GameObjectPhase.p2)
							{
								foreach (GameObject p in g.Guns)
								{
									// Guns are hit only if their color matches this player's
									// color_, both on the hull and on the wings.
									if (p.isAlive && p.ObjectColor == color_)
									{
										if (Vector2.Distance(p.Position, position_) < EXPLOSION_RADIUS)
										{
											p.TakeDamage(DAMAGE, this);
										}
									}
								}
								int activeWings = 0;
								foreach (Bosses.Mothership.MothershipWing p in g.Wings.GameObjects)
								{
									foreach (GameObject q in p.Guns)
									{
										if (q.isAlive && q.ObjectColor == color_)
										{
											if (Vector2.Distance(q.Position, position_) < EXPLOSION_RADIUS)
											{
												q.TakeDamage(DAMAGE, this);
											}
										}
									}
								}
								// activeWings starts at two and drops once per dead wing in the
								// loop below, so the body is hit only after both wings are
								// destroyed.
								activeWings = 2;
								foreach (Bosses.Mothership.MothershipWing p in g.Wings.GameObjects)
								{
									if (p.isAlive)
									{
										if (Vector2.Distance(p.Position, position_) < EXPLOSION_RADIUS)
										{
											p.TakeDamage(DAMAGE, this);
										}
									}
									else
									{
										activeWings--;
									}
								}
								if (g.Body.isAlive && activeWings == 0)
								{
									g.Body.TakeDamage(DAMAGE, this);
								}
							}
							else if (g.BossPhase == GameObjectPhase.p3)
							{
								g.TakeDamage(DAMAGE, this);
							}
						}
					}
			//END OF EXPLOSION EFFECTS

			deaths_++;
			// Dying discards progress: rescue multiplier, kill multiplier, weapon level and its
			// score counter are reset. Bomb and life counters keep their values.
			RescueMultiplier = 1;
			Multiplier = 1;
			KillsToNextMultiplier = 0;
			ScoreToNextWeaponUpgrade = 0;
			WeaponUpgrade = 0;

			// Lives never go below 0; Player_OnDeath then decides between respawning and losing.
			Lives = Math.Max(Lives - 1, 0);
			UIData.SetLives(Lives, mmLock_ ? 0 : id_);
		}

		//EVENT DELETE
		public override void Delete()
		{
			base.Delete();
		}

		/// <summary>
		/// The shield is released along with the player.
		/// </summary>
		public override void Release()
		{
			shield_.Release();
			base.Release();
		}

		//EVENT DEATH
		private void Player_OnDeath(GameObject me, GameObject source)
		{
			// Runs after dying completes. While lives remain the player respawns; otherwise the
			// outcome depends on game type.
			if (Lives > 0)
			{
				Respawn();
			}
			else
			{
				if (GlobalData.GameType == GameType.Single)
				{
					loseS();
				}
				else
				{
					if (mmLock_)
					{
						// ColorLock pools lives, so when one player runs out the partner at index
						// 1 - id_ is killed too; lose fires only once the partner is already dead.
						if (!GameData.LEVEL.LevelData.Players.GameObjects[(1 - id_)].isAlive)
						{
							loseS();
						}
						else
						{
							GameData.LEVEL.LevelData.Players.GameObjects[(1 - id_)].Kill();
						}
					}
					else
					{
						// In other multiplayer modes the game is lost only when the partner also
						// has no lives left.
						if (GameData.LEVEL.LevelData.Players.GameObjects[(1 - id_)].Lives <= 0)
						{
							loseS();
						}
					}
				}
			}
		}

		private void Respawn()
		{
			// Restarts the ship at the Initialize pose with indestructable_ on and curInd_ at 0.
			// changeColorS notifies every color subscriber before Spawn resets the color by id.
			deathCtr_ = 0;
			curInd_ = 0;
			indestructable_ = true;
			isAlive_ = true;
			changeColorS();
			position_ = originalPosition_;
			rotation_ = originalRotation_;
			Components.PhysicsComponent.Position = originalPosition_;
			Components.PhysicsComponent.Rotation = originalRotation_;
			// Undoes any active SlowDown limit.
			Components.PhysicsComponent.MaxVelocity = 400.0f;
			Components.PhysicsComponent.Initialize();
			Spawn();
		}

		/// <summary>
		/// Adds to the score and to the three reward counters. For example,
		/// ScoreToNextWeaponUpgrade 3500 plus 1000 gives 4500, so 4500 / 2000 = 2 and the level
		/// rises from 1 to 2, with a sound and floating text.
		/// </summary>
		public void GainScore(int score)
		{
			Score += score;
			ScoreToNextWeaponUpgrade += score;
			int oldU = WeaponUpgrade;
			// Integer division gives the level, capped at 3; the sound and text fire only when the
			// level goes up.
			WeaponUpgrade = Math.Min(ScoreToNextWeaponUpgrade / GUNUPGRADE, 3);
			if (oldU < WeaponUpgrade)
			{
				SoundsResource.Play(SoundsList.PLAYER_GUN_UPGRADE);
				FloatingText ft = GameData.LEVEL.LevelData.FloatingScores.AddObject();
				if (ft != null) ft.Initialize(FloatingTextType.weap, position_, 0, 0, ObjectColor);
			}
			ScoreToNextBomb += score;
			ScoreToNextLife += score;
			// At most one bomb is granted per call, and any excess is dropped. For example, 9000
			// plus 3000 reaches 12000, grants a bomb and resets to 0, not 2000.
			if (ScoreToNextBomb >= BOMBUPGRADE)
			{
				ScoreToNextBomb = 0;
				SoundsResource.Play(SoundsList.EXTRA_BOMB);
				Bombs += 1;
				UIData.SetBombs(Bombs, mmLock_ ? 0 : id_);
				FloatingText ft = GameData.LEVEL.LevelData.FloatingScores.AddObject();
				if (ft != null) ft.Initialize(FloatingTextType.bombs, position_, 0, 0, ObjectColor);
			}
			// Lives follow the same rule at 25000, again one per call with the remainder
			// discarded.
			if (ScoreToNextLife >= LIVESUPGRADE)
			{
				ScoreToNextLife = 0;
				SoundsResource.Play(SoundsList.EXTRA_LIFE);
				Lives += 1;
				UIData.SetLives(Lives, mmLock_ ? 0 : id_);
				FloatingText ft = GameData.LEVEL.LevelData.FloatingScores.AddObject();
				if (ft != null) ft.Initialize(FloatingTextType.lives, position_, 0, 0, ObjectColor);
			}
			UIData.SetScore(Score, mmLock_ ? 0 : id_);
		}

		/// <summary>
		/// The multiplier is the integer square root of the kill streak, clamped to 1..5: kills 1–3
		/// give 1, 4–8 give 2, 9–15 give 3, 16–24 give 4, and 25 or more give 5.
		/// </summary>
		public void GainKill()
		{
			Kills += 1;
			KillsToNextMultiplier += 1;
			int oldM = Multiplier;
			int newM = Math.Min(Math.Max((int)Math.Sqrt(KillsToNextMultiplier), 1), 5);
			// The setter and floating text run only when the value actually changes.
			if (oldM != newM)
			{
				Multiplier = newM;
				FloatingText ft = GameData.LEVEL.LevelData.FloatingScores.AddObject();
				if (ft != null) ft.Initialize(FloatingTextType.mult, position_, id_, 0, ObjectColor);
			}
		}

		/// <summary>
		/// Each rescue raises the rescue multiplier by one, up to 5; dying resets it to 1.
		/// </summary>
		public void GainRescue()
		{
			RescueMultiplier = Math.Min(5, RescueMultiplier + 1);
			Rescues += 1;
		}
		//EVENT SHOOT
		private void Player_OnShoot(Vector2 position, float rotation)
		{
			// The volley shape depends on WeaponUpgrade: 1, 2, 3 or 4 projectiles. Offsets are
			// rotated by the firing angle so the pattern turns with the aim.
			switch (WeaponUpgrade)
			{
				case 0:
					ProjectileA p = GameData.LEVEL.LevelData.PlayerProjectiles.AddObject();
					// When the pool returns null the method returns at once: projectiles already
					// placed in this volley stay, no sound plays and specPower_ is not reset.
					if (p == null) return;
					p.Initialize(ObjectColor, position, rotation, id_);
					SoundsResource.Play(SoundsList.SINGLESHOT);
					break;
				case 1:
					//SHOOT TWO UNITS BESIDE EACH OTHER
					ProjectileA p2 = GameData.LEVEL.LevelData.PlayerProjectiles.AddObject();
					if (p2 == null) return;
					// ±10 units sideways of the muzzle, rotated into the aim direction.
					Vector2 b2 = position + Vector2.Transform(new Vector2(10, 0), Matrix.CreateRotationZ(rotation));
					p2.Initialize(ObjectColor, b2, rotation, id_);
					ProjectileA p3 = GameData.LEVEL.LevelData.PlayerProjectiles.AddObject();
					if (p3 == null) return;
					Vector2 c2 = position + Vector2.Transform(new Vector2(-10, 0), Matrix.CreateRotationZ(rotation));
					p3.Initialize(ObjectColor, c2, rotation, id_);
					SoundsResource.Play(SoundsList.DOUBLESHOT);
					break;
				case 2:
					//SHOOT THREE UNITS IN TRIANGLE SHAPE
					ProjectileA p4 = GameData.LEVEL.LevelData.PlayerProjectiles.AddObject();
					if (p4 == null) return;
					p4.Initialize(ObjectColor, position, rotation, id_);
					ProjectileA p5 = GameData.LEVEL.LevelData.PlayerProjectiles.AddObject();
					if (p5 == null) return;
					// The two side shots sit 20 units sideways and 20 units along local +Y,
					// forming a triangle with the centre shot.
					Vector2 b4 = position + Vector2.Transform(new Vector2(20, 20), Matrix.CreateRotationZ(rotation));
					p5.Initialize(ObjectColor, b4, rotation, id_);
					ProjectileA p6 = GameData.LEVEL.LevelData.PlayerProjectiles.AddObject();
					if (p6 == null) return;
					Vector2 c4 = position + Vector2.Transform(new Vector2(-20, 20), Matrix.CreateRotationZ(rotation));
					p6.Initialize(ObjectColor, c4, rotation, id_);
					SoundsResource.Play(SoundsList.TRIPPLESHOT);
					break;
				case 3:
					//SHOOT FOUR UNIT IN A V SHAPE
					ProjectileA p7 = GameData.LEVEL.LevelData.PlayerProjectiles.AddObject();
					if (p7 == null) return;
					// Inner pair at ±10 and outer pair at ±30 pushed 20 along local +Y, giving the
					// V.
					Vector2 b7 = position + Vector2.Transform(new Vector2(10, 0), Matrix.CreateRotationZ(rotation));
					p7.Initialize(ObjectColor, b7, rotation, id_);
					ProjectileA p8 = GameData.LEVEL.LevelData.PlayerProjectiles.AddObject();
					if (p8 == null) return;
					Vector2 c7 = position + Vector2.Transform(new Vector2(-10, 0), Matrix.CreateRotationZ(rotation));
					p8.Initialize(ObjectColor, c7, rotation, id_);
					ProjectileA p9 = GameData.LEVEL.LevelData.PlayerProjectiles.AddObject();
					if (p9 == null) return;
					Vector2 d7 = position + Vector2.Transform(new Vector2(30, 20), Matrix.CreateRotationZ(rotation));
					p9.Initialize(ObjectColor, d7, rotation, id_);
					ProjectileA p10 = GameData.LEVEL.LevelData.PlayerProjectiles.AddObject();
					if (p10 == null) return;
					Vector2 e7 = position + Vector2.Transform(new Vector2(-30, 20), Matrix.CreateRotationZ(rotation));
					p10.Initialize(ObjectColor, e7, rotation, id_);
					SoundsResource.Play(SoundsList.QUADSHOT);
					break;
			}
			specPower_ = 0f;
		}
		#endregion

		/// <summary>
		/// Caps speed at 100 and restarts the timer; Update restores 400 after SLOWDOWN
		/// milliseconds. Calling it again while slowed only restarts the timer.
		/// </summary>
		public void SlowDown()
		{
			slowDownCtr_ = 0;
			slowed_ = true;
			components_.PhysicsComponent.MaxVelocity = 100f;
		}

		public override void Update(GameTime gameTime)
		{
			// The base update runs even while dead or dying; the shield also keeps animating
			// during invulnerability.
			base.Update(gameTime);

			if (indestructable_)
			{
				shield_.Update(gameTime);
			}

			//RETURN IF NOT ALIVE
			if (!isAlive_ || dying_) return;

			// Everything from here on runs only for a live player that is not dying.
			pGC_.Update(gameTime);

			#region SLOWDOWN
			if (slowed_)
			{
				// With 16 ms frames the counter reaches 112 on the seventh slowed frame, and speed
				// is restored on the eighth.
				if (slowDownCtr_ < SLOWDOWN) slowDownCtr_ += gameTime.ElapsedGameTime.Milliseconds;
				else
				{
					slowDownCtr_ = 0;
					slowed_ = false;
					components_.PhysicsComponent.MaxVelocity = 400f;
				}
			}
			#endregion

			//CHANGE COLOR (LEFT SHOULDER)
			if (!mmLock_ && GlobalData.Input[id_].IsNewPress(Buttons.LeftShoulder))
			{
				// Free color switching is disabled in ColorLock mode.
				ChangeColor();
			}

			//SHOOT (RIGHT STICK)
			if (GlobalData.Input[id_].RightStickPosition.X != 0 || GlobalData.Input[id_].RightStickPosition.Y != 0)
			{
				// The stick's Y is negated before the angle is computed.
				Vector2 f = Vector2.Normalize(GlobalData.Input[id_].RightStickPosition);
				f.Y *= -1;
				if (fireInterval_ <= 0)
				{
					fireInterval_ = FIRE_INTERVAL;
					Vector2 b;
					float offset;
					// Acos returns only 0..π, so the sign of Y picks a reference axis and offset
					// that cover the whole circle. The first branch yields −π/2..π/2 and the
					// second π/2..3π/2.
					if (f.Y >= 0)
					{
						offset = -MathHelper.PiOver2;
						b = -Vector2.UnitX;
					}
					else
					{
						b = Vector2.UnitX;
						offset = MathHelper.PiOver2;
					}
					// Trace: f = (1,0) takes the first branch; the dot with (−1,0) is −1 and acos
					// gives π, so the rotation is π/2. A raw stick of (0,1) becomes f = (0,−1);
					// the dot with UnitX is 0, giving π/2 + π/2 = π.
					float radRotation = (float)Math.Acos(Vector2.Dot(f, b)) + offset;
					// The muzzle sits 30 units from the centre; at rotation π/2, (0,−30) becomes
					// (30,0), and at π it becomes (0,30).
					Vector2 position = Position + Vector2.Transform(new Vector2(0, -30), Matrix.CreateRotationZ(radRotation));
					shootS(position, radRotation);
				}
			}

			//PLANT BOMB (RIGHT SHOULDER)
			if (GlobalData.Input[id_].IsNewPress(Buttons.RightShoulder))
			{
				// The first press plants a bomb when one is available and none is planted. The
				// next press, or any press with zero bombs, clears the flag and raises OnExplode
				// with this player's id.
				if (Bombs > 0 && !bombPlanted_)
				{
					Bomb b = GameData.LEVEL.LevelData.Bombs.AddObject();
					b.Initialize(color_, position_, id_);
					Bombs -= 1;
					UIData.SetBombs(Bombs, mmLock_ ? 0 : id_);
					bombPlanted_ = true;
					SoundsResource.Play(SoundsList.BOMB_DROP);
				}
				else
				{
					bombPlanted_ = false;
					bombExpS(id_);
				}
			}

			//MOVE (LEFT STICK)
			Vector2 movementDirection = Vector2.Zero;
			// The raw stick vector becomes the displacement step, so partial tilt gives a shorter
			// step while velocity is set to the maximum.
			if (GlobalData.Input[id_].LeftStickPosition.X != 0 || GlobalData.Input[id_].LeftStickPosition.Y != 0)
			{
				movementDirection = new Vector2(GlobalData.Input[id_].LeftStickPosition.X, GlobalData.Input[id_].LeftStickPosition.Y);
			}

			if (movementDirection.X != 0 || movementDirection.Y != 0)
			{
				// Engine trail particles are emitted at three points behind the ship (centre and
				// ±10 sideways), each with three tinted layers that depend on the current color.
				Vector2 pos = position_ + Vector2.Transform(new Vector2(0, 20), Matrix.CreateRotationZ(rotation_));
				GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.PlayerTrace].AddParticles(pos, 3f,
					ObjectColor == ObjectColor.red ? new Color(255, 165, 0, 50) : new Color(173, 216, 230, 50));
				GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.PlayerTrace].AddParticles(pos, 3f,
					ObjectColor == ObjectColor.red ? new Color(255, 0, 0, 50) : new Color(0, 0, 255, 100));
				GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.PlayerTrace].AddParticles(pos, 3f,
					ObjectColor == ObjectColor.red ? new Color(255, 192, 203, 50) : new Color(0, 255, 255, 100));

				Vector2 pos2 = position_ + Vector2.Transform(new Vector2(10, 15), Matrix.CreateRotationZ(rotation_));
				GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.PlayerTrace].AddParticles(pos2, 3f,
					ObjectColor == ObjectColor.red ? new Color(255, 165, 0, 50) : new Color(173, 216, 230, 50));
				GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.PlayerTrace].AddParticles(pos2, 3f,
					ObjectColor == ObjectColor.red ? new Color(255, 0, 0, 50) : new Color(0, 0, 255, 100));
				GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.PlayerTrace].AddParticles(pos2, 3f,
					ObjectColor == ObjectColor.red ? new Color(255, 192, 203, 50) : new Color(0, 255, 255, 100));

				Vector2 pos3 = position_ + Vector2.Transform(new Vector2(-10, 15), Matrix.CreateRotationZ(rotation_));
				GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.PlayerTrace].AddParticles(pos3, 3f,
					ObjectColor == ObjectColor.red ? new Color(255, 165, 0, 50) : new Color(173, 216, 230, 50));
				GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.PlayerTrace].AddParticles(pos3, 3f,
					ObjectColor == ObjectColor.red ? new Color(255, 0, 0, 50) : new Color(0, 0, 255, 100));
				GameData.LEVEL.LevelData.ParticleSystems[(int)Particles.ParticleSystemSlot.PlayerTrace].AddParticles(pos3, 3f,
					ObjectColor == ObjectColor.red ? new Color(255, 192, 203, 50) : new Color(0, 255, 255, 100));

				Components.PhysicsComponent.DisplacementStep = movementDirection;
				Components.PhysicsComponent.Velocity = MaxVelocity;
				Components.PhysicsComponent.IsAccelerating = true;
			}
			else
			{
				// Releasing the stick stops the ship immediately instead of letting it coast.
				Components.PhysicsComponent.Velocity = 0.0f;
				Components.PhysicsComponent.DisplacementStep = Vector2.Zero;
				Components.PhysicsComponent.IsAccelerating = false;
			}
			// The countdown runs after the shoot check, so a fresh 100 ms interval loses the
			// current frame's time at once; at 16 ms frames the next volley comes seven frames
			// later.
			if (fireInterval_ > 0) fireInterval_ -= gameTime.ElapsedGameTime.Milliseconds;
			if (specPower_ < 1.0f) specPower_ += 0.1f;
		}

		/// <summary>
		/// Switching color costs the kill streak: the multiplier returns to 1 before the color
		/// toggles and subscribers are notified.
		/// </summary>
		private void ChangeColor()
		{
			SoundsResource.Play(SoundsList.PLAYER_CHANGE_COLOR, Vector2.Zero, 0.5f);
			Multiplier = 1;
			KillsToNextMultiplier = 0;
			Toggle_Color();
			changeColorS();
		}

		private void AutoShoot(GameTime time)
		{
			// Aim direction sweeps a circle driven by total game time, completing one turn every
			// 2000·2π ms, about 12.6 seconds.
			float x = (float)Math.Sin((float)time.TotalGameTime.TotalMilliseconds / 2000f);
			float y = (float)Math.Cos((float)time.TotalGameTime.TotalMilliseconds / 2000f);
			Vector2 aimDirection = Vector2.Normalize(new Vector2(x, y));

			//shooting
			if (fireInterval_ <= 0)
			{
				fireInterval_ = FIRE_INTERVAL;
				Vector2 nDir;
				float offset;
				if (aimDirection.Y >= 0)
				{
					offset = -MathHelper.PiOver2;
					nDir = -Vector2.UnitX;
				}
				else
				{
					nDir = Vector2.UnitX;
					offset = MathHelper.PiOver2;
				}
				float radRotation = 2 * MathHelper.Pi * (float)Math.Acos(Vector2.Dot(aimDirection, nDir)) + offset;
				Vector2 position = Position + Vector2.Transform(new Vector2(0, -30), Matrix.CreateRotationZ(radRotation));
				shootS(position, radRotation);
			}
		}

		#region DRAW
		/// <summary>
		/// Nothing is drawn while dying; during invulnerability the shield is drawn beneath the
		/// ship.
		/// </summary>
		public override void Draw(SpriteBatch batch)
		{
			if (!dying_)
			{
				if (indestructable_)
				{
					shield_.Draw(batch);
				}
				pGC_.SetTransform(position_, rotation_);
				pGC_.Draw(batch);
			}
		}
		#endregion
		#region PROPERTIES
		/// <summary>
		/// Like every counter below, this routes to the shared static field when the game is
		/// Multiplayer ColorLock and to the instance field otherwise, checking GlobalData on each
		/// access.
		/// </summary>
		public int Score
		{
			get
			{
				if (GlobalData.GameType == GameType.Multiplayer && GlobalData.MultiplayerMode == MultiplayerMode.ColorLock)
				{
					return scoreS_;
				}
				return score_;
			}
			set
			{
				if (GlobalData.GameType == GameType.Multiplayer && GlobalData.MultiplayerMode == MultiplayerMode.ColorLock)
				{
					scoreS_ = value;
				}
				else
				{
					score_ = value;
				}
			}
		}
		public int Kills
		{
			get
			{
				if (GlobalData.GameType == GameType.Multiplayer && GlobalData.MultiplayerMode == MultiplayerMode.ColorLock)
				{
					return killsS_;
				}
				return kills_;
			}
			set
			{
				if (GlobalData.GameType == GameType.Multiplayer && GlobalData.MultiplayerMode == MultiplayerMode.ColorLock)
				{
					killsS_ = value;
				}
				else
				{
					kills_ = value;
				}
			}
		}
		public int Rescues
		{
			get
			{
				if (GlobalData.GameType == GameType.Multiplayer && GlobalData.MultiplayerMode == MultiplayerMode.ColorLock)
				{
					return rescuesS_;
				}
				return rescues_;
			}
			set
			{
				if (GlobalData.GameType == GameType.Multiplayer && GlobalData.MultiplayerMode == MultiplayerMode.ColorLock)
				{
					rescuesS_ = value;
				}
				else
				{
					rescues_ = value;
				}
			}
		}
		/// <summary>
		/// Setting lives also updates the HUD: slot 0 for the shared pool, or this player's id slot
		/// otherwise.
		/// </summary>
		public int Lives
		{
			get
			{
				if (GlobalData.GameType == GameType.Multiplayer && GlobalData.MultiplayerMode == MultiplayerMode.ColorLock)
				{
					return livesS_;
				}
				return lives_;
			}
			set
			{
				if (GlobalData.GameType == GameType.Multiplayer && GlobalData.MultiplayerMode == MultiplayerMode.ColorLock)
				{
					livesS_ = value;
					UIData.SetLives(livesS_, 0);
				}
				else
				{
					lives_ = value;
					UIData.SetLives(lives_, id_);
				}
			}
		}
		/// <summary>
		/// Same HUD update as Lives, for bombs.
		/// </summary>
		public int Bombs
		{
			get
			{
				if (GlobalData.GameType == GameType.Multiplayer && GlobalData.MultiplayerMode == MultiplayerMode.ColorLock)
				{
					return bombsS_;
				}
				return bombs_;
			}
			set
			{
				if (GlobalData.GameType == GameType.Multiplayer && GlobalData.MultiplayerMode == MultiplayerMode.ColorLock)
				{
					bombsS_ = value;
					UIData.SetBombs(bombsS_, 0);
				}
				else
				{
					bombs_ = value;
					UIData.SetBombs(bombs_, id_);
				}
			}
		}
		public int RescueMultiplier
		{
			get
			{
				if (GlobalData.GameType == GameType.Multiplayer && GlobalData.MultiplayerMode == MultiplayerMode.ColorLock)
				{
					return rescueMultiplierS_;
				}
				return rescueMultiplier_;
			}
			set
			{
				if (GlobalData.GameType == GameType.Multiplayer && GlobalData.MultiplayerMode == MultiplayerMode.ColorLock)
				{
					rescueMultiplierS_ = value;
				}
				else
				{
					rescueMultiplier_ = value;
				}
			}
		}
		/// <summary>
		/// Unlike the other counters, this property switches on the mmLock_ flag cached in
		/// Initialize.
		/// </summary>
		public int Multiplier
		{
			get
			{
				return mmLock_ ? multiplierS_ : multiplier_;
			}
			set
			{
				int i = mmLock_ ? 0 : id_;
				// Only 2–5 get their own digit; any other value, including 1, shows '1' in the
				// first character of the HUD multiplier text.
				char x = '1';
				switch (value)
				{
					case 2:
						x = '2';
						break;
					case 3:
						x = '3';
						break;
					case 4:
						x = '4';
						break;
					case 5:
						x = '5';
						break;
				}
				UIData.MULTIPLIER[i][0] = x;
				if (mmLock_)
				{
					multiplierS_ = value;
				}
				else
				{
					multiplier_ = value;
				}
			}
		}
		public int WeaponUpgrade
		{
			get
			{
				if (GlobalData.GameType == GameType.Multiplayer && GlobalData.MultiplayerMode == MultiplayerMode.ColorLock)
				{
					return weaponUpgradeS_;
				}
				return weaponUpgrade_;
			}
			set
			{
				if (GlobalData.GameType == GameType.Multiplayer && GlobalData.MultiplayerMode == MultiplayerMode.ColorLock)
				{
					weaponUpgradeS_ = value;
				}
				else
				{
					weaponUpgrade_ = value;
				}
			}
		}
		public int ScoreToNextLife
		{
			get
			{
				if (GlobalData.GameType == GameType.Multiplayer && GlobalData.MultiplayerMode == MultiplayerMode.ColorLock)
				{
					return scoreToNextLifeS_;
				}
				return scoreToNextLife_;
			}
			set
			{
				if (GlobalData.GameType == GameType.Multiplayer && GlobalData.MultiplayerMode == MultiplayerMode.ColorLock)
				{
					scoreToNextLifeS_ = value;
				}
				else
				{
					scoreToNextLife_ = value;
				}
			}
		}
		public int ScoreToNextBomb
		{
			get
			{
				if (GlobalData.GameType == GameType.Multiplayer && GlobalData.MultiplayerMode == MultiplayerMode.ColorLock)
				{
					return scoreToNextBombS_;
				}
				return scoreToNextBomb_;
			}
			set
			{
				if (GlobalData.GameType == GameType.Multiplayer && GlobalData.MultiplayerMode == MultiplayerMode.ColorLock)
				{
					scoreToNextBombS_ = value;
				}
				else
				{
					scoreToNextBomb_ = value;
				}
			}
		}
		public int ScoreToNextWeaponUpgrade
		{
			get
			{
				if (GlobalData.GameType == GameType.Multiplayer && GlobalData.MultiplayerMode == MultiplayerMode.ColorLock)
				{
					return scoreToNextWeaponUpgradeS_;
				}
				return scoreToNextWeaponUpgrade_;
			}
			set
			{
				if (GlobalData.GameType == GameType.Multiplayer && GlobalData.MultiplayerMode == MultiplayerMode.ColorLock)
				{
					scoreToNextWeaponUpgradeS_ = value;
				}
				else
				{
					scoreToNextWeaponUpgrade_ = value;
				}
			}
		}
		public int KillsToNextMultiplier
		{
			get
			{
				if (GlobalData.GameType == GameType.Multiplayer && GlobalData.MultiplayerMode == MultiplayerMode.ColorLock)
				{
					return killsToNextMultiplierS_;
				}
				return killsToNextMultiplier_;
			}
			set
			{
				if (GlobalData.GameType == GameType.Multiplayer && GlobalData.MultiplayerMode == MultiplayerMode.ColorLock)
				{
					killsToNextMultiplierS_ = value;
				}
				else
				{
					killsToNextMultiplier_ = value;
				}
			}
		}
		/// <summary>
		/// Deaths stays per instance even in ColorLock and is incremented only while dying.
		/// </summary>
		public int Deaths
		{
			get { return deaths_; }
		}
		/// <summary>
		/// Static flag shared by all players; only this property reads or writes it.
		/// </summary>
		public static bool Auto
		{
			get
			{
				return auto_;
			}
			set
			{
				auto_ = value;
			}
		}
		#endregion

		#region DELEGATES
		public delegate void ShootHandler(Vector2 position, float rotation);
		public delegate void BombExpHandler(int id);
		public delegate void LoseHandler();
		public delegate void ChangeColorHandler();
		#endregion
		#region HANDLERS
		/// <summary>
		/// Custom add and remove retry a compare-exchange until no other change slipped in between
		/// reading the delegate and swapping it, so concurrent subscriptions are not lost. The same
		/// loop backs each event below.
		/// </summary>
		public event ShootHandler OnShoot
		{
			add
			{
				ShootHandler methodHandler = shootS;
				ShootHandler sHandler;
				do
				{
					sHandler = methodHandler;
					ShootHandler combined = (ShootHandler)Delegate.Combine(sHandler, value);
					methodHandler = System.Threading.Interlocked.CompareExchange(ref shootS, combined, sHandler);
				} while (methodHandler != sHandler);
			}
			remove
			{
				ShootHandler methodHandler = shootS;
				ShootHandler sHandler;
				do
				{
					sHandler = methodHandler;
					ShootHandler combined = (ShootHandler)Delegate.Remove(sHandler, value);
					methodHandler = System.Threading.Interlocked.CompareExchange(ref shootS, combined, sHandler);
				} while (methodHandler != sHandler);
			}
		}

		public event BombExpHandler OnExplode
		{
			add
			{
				BombExpHandler methodHandler = bombExpS;
				BombExpHandler sHandler;
				do
				{
					sHandler = methodHandler;
					BombExpHandler combined = (BombExpHandler)Delegate.Combine(sHandler, value);
					methodHandler = System.Threading.Interlocked.CompareExchange(ref bombExpS, combined, sHandler);
				} while (methodHandler != sHandler);
			}
			remove
			{
				BombExpHandler methodHandler = bombExpS;
				BombExpHandler sHandler;
				do
				{
					sHandler = methodHandler;
					BombExpHandler combined = (BombExpHandler)Delegate.Remove(sHandler, value);
					methodHandler = System.Threading.Interlocked.CompareExchange(ref bombExpS, combined, sHandler);
				} while (methodHandler != sHandler);
			}
		}

		public event LoseHandler OnLose
		{
			add
			{
				LoseHandler methodHandler = loseS;
				LoseHandler sHandler;
				do
				{
					sHandler = methodHandler;
					LoseHandler combined = (LoseHandler)Delegate.Combine(sHandler, value);
					methodHandler = System.Threading.Interlocked.CompareExchange(ref loseS, combined, sHandler);
				} while (methodHandler != sHandler);
			}
			remove
			{
				LoseHandler methodHandler = loseS;
				LoseHandler sHandler;
				do
				{
					sHandler = methodHandler;
					LoseHandler combined = (LoseHandler)Delegate.Remove(sHandler, value);
					methodHandler = System.Threading.Interlocked.CompareExchange(ref loseS, combined, sHandler);
				} while (methodHandler != sHandler);
			}
		}
		/// <summary>
		/// Backs loseSS, a delegate separate from OnLose's loseS.
		/// </summary>
		public event LoseHandler OnLoseS
		{
			add
			{
				LoseHandler methodHandler = loseSS;
				LoseHandler sHandler;
				do
				{
					sHandler = methodHandler;
					LoseHandler combined = (LoseHandler)Delegate.Combine(sHandler, value);
					methodHandler = System.Threading.Interlocked.CompareExchange(ref loseSS, combined, sHandler);
				} while (methodHandler != sHandler);
			}
			remove
			{
				LoseHandler methodHandler = loseSS;
				LoseHandler sHandler;
				do
				{
					sHandler = methodHandler;
					LoseHandler combined = (LoseHandler)Delegate.Remove(sHandler, value);
					methodHandler = System.Threading.Interlocked.CompareExchange(ref loseSS, combined, sHandler);
				} while (methodHandler != sHandler);
			}
		}

		public event ChangeColorHandler OnChangeColor
		{
			add
			{
				ChangeColorHandler methodHandler = changeColorS;
				ChangeColorHandler sHandler;
				do
				{
					sHandler = methodHandler;
					ChangeColorHandler combined = (ChangeColorHandler)Delegate.Combine(sHandler, value);
					methodHandler = System.Threading.Interlocked.CompareExchange(ref changeColorS, combined, sHandler);
				} while (methodHandler != sHandler);
			}
			remove
			{
				ChangeColorHandler methodHandler = changeColorS;
				ChangeColorHandler sHandler;
				do
				{
					sHandler = methodHandler;
					ChangeColorHandler combined = (ChangeColorHandler)Delegate.Remove(sHandler, value);
					methodHandler = System.Threading.Interlocked.CompareExchange(ref changeColorS, combined, sHandler);
				} while (methodHandler != sHandler);
			}
		}
		#endregion
		#endregion
	}
}
