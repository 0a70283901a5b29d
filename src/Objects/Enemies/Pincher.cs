/*
 * Alien made of a head and a body that act as one until a part is lost. While both live, the
 * parent places the body at a fixed offset under the head each frame. It also listens to their
 * dying events: losing the body makes the head charge, and losing the head disconnects the body.
 * When the second part goes the whole Pincher is killed, which in turn kills both parts. Update
 * and Draw pass only to live parts.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Resources;

namespace ThirtySevenDaysToDie.Objects.Enemies
{
    /// <summary>
    /// Pincher alien
    /// </summary>
    public class Pincher : GameObject
    {
        #region Declarations
        private PincherHead head_;
        private PincherBody body_;
        /// <summary>
        /// Body position relative to the head before rotation, 15 pixels along local Y.
        /// </summary>
        private Vector2 bodyOffset_ = new Vector2(0, 15);
        #endregion

        #region Constructor
        public Pincher()
        {
            // Object Settings
            hpMax_ = 5;
            rotation_ = 0;
            color_ = ObjectColor.none;
            color_ = ObjectColor.none;

            // Add head
            head_ = new PincherHead();
            head_.OnDying += new GameObject.DeathHandler(head__OnDying);

            // Add body
            body_ = new PincherBody();
            body_.OnDying += new GameObject.DeathHandler(body__OnDying);

            // Event Setup
            OnDeath += new DeathHandler(Pincher_OnDeath);
        }
        #endregion

        #region Properties
        public PincherHead Head
        {
            get { return head_; }
        }

        public PincherBody Body
        {
            get { return body_; }
        }
        #endregion

        #region Initialize
        /// <summary>
        /// Resets health to hpMax_ and clears the dying state, placing both parts from the given
        /// pose.
        /// </summary>
        public void Initialize(Vector2 position, float rotation)
        {
            position_ = position;
            head_.Initialize(position, rotation);
            // The offset turns with the head. Example: rotation π/2 turns (0, 15) into (-15, 0).
            body_.Initialize(position + Vector2.Transform(bodyOffset_, Matrix.CreateRotationZ(rotation)), rotation);
            hp_ = hpMax_;
            isAlive_ = true;
            isDying = false;
        }

        #endregion

        #region Events
        private void Pincher_OnDeath(GameObject me, GameObject source)
        {
            // Death of the whole Pincher kills both parts.
            head_.Kill();
            body_.Kill();
        }

        #endregion

        #region Delete
        public override void Delete()
        {
            base.Delete();
            head_.Delete();
            body_.Delete();
        }

        #endregion

        #region Release
        public override void Release()
        {
            head_.Release();
            body_.Release();
        }

        #endregion

        #region Body Events
        void body__OnDying(GameObject me, GameObject source)
        {
            // If the body dies while the head lives and is not already dying, the head charges
            // with its sound; otherwise both parts are gone and the Pincher itself dies.
            if (!head_.isDying && head_.isAlive) // if head is not alive, then kill this body
            {
                SoundsResource.Play(SoundsList.PINCHER_HEAD_FLY, position_, 1f);
                head_.Charge();
            }
            else
            {
                Kill();
            }
        }

        #endregion

        #region Head Events
        void head__OnDying(GameObject me, GameObject source)
        {
            // Mirror rule: a lost head leaves the body to act alone, while a head dying after the
            // body ends the Pincher.
            if (!body_.isDying && body_.isAlive) // If the body is not alive, then kill the head
            {
                body_.Disconnect();
            }
            else
            {
                Kill();
            }
        }

        #endregion

        #region Update
        public override void Update(GameTime time)
        {
            if (head_.isAlive)
            {
                head_.Update(time);
            }

            if (body_.isAlive)
            {
                body_.Update(time);
            }

            // Once either part is gone, the survivor moves only by its own Update instead of
            // following the head.
            if (head_.isAlive && body_.isAlive)
            {
                Vector2 body_Offset = Vector2.Transform(bodyOffset_, Matrix.CreateRotationZ(head_.Rotation));
                body_.Position = head_.Position + body_Offset;
                body_.Rotation = head_.Rotation;
            }
            
            base.Update(time);
        }

        #endregion

        #region Draw
        public override void Draw(SpriteBatch batch)
        {
            if (head_.isAlive)
            {
                head_.Draw(batch);
            }

            if (body_.isAlive)
            {
                body_.Draw(batch);
            }

            base.Draw(batch);
        }

        #endregion
    }
}
