/*
 * Moves a game object each update in two separate ways: a straight linear velocity that bounces
 * off busy level cells and raises OnCollision, and a steered step whose length follows a speed
 * that MoveToPoint raises and Update lowers. For AI objects the steered step blends a pull toward
 * the target, a push away from nearby objects of similar speed found through AIGrid nodes, and the
 * previous direction. The component keeps its object listed in the grid node returned for its
 * position. Rotation is derived from the step direction, the bounding box is recentred on the
 * position after each update, and an object more than 100 units outside the level bounds is
 * killed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using ThirtySevenDaysToDie.AI;

namespace ThirtySevenDaysToDie.Objects.Components
{
    /// <summary>
    /// The bounding box is recentred on the position by the Position setter and at the end of each
    /// Update, and the busy-cell tests inside Update use that last placement.
    /// </summary>
    public class PhysicsComponent : Component
    {
        #region Fields
        #region Constants
        /// <summary>
        /// In CheckCollisions another object pushes this one only if their Velocity values differ
        /// by at most 10, e.g. 340 and 350 interact while 300 and 350 do not.
        /// </summary>
        private const int VELOCITYTHRESHOLD = 10;
        #endregion
        #region FAtributos de los GridNodes
       
        /// <summary>
        /// Blend weights for the AI step: weight1 scales the summed neighbour push, weight2 the
        /// unit pull toward the target, and weight4 the previous step direction, so each new
        /// direction lies between the old one and the new pulls.
        /// </summary>
        public float weight1 = 1f;
        public float weight2 = 1f;
        public float weight3 = 0.05f;
        public float weight4 = 1f;

        /// <summary>
        /// Scratch rectangle reused each update to test the bounding box against busy level cells
        /// after a trial offset on one axis.
        /// </summary>
        Rectangle testRec = new Rectangle();
        /// <summary>
        /// Per-update step: rebuilt from steering in the AI branch, otherwise taken from
        /// DisplacementStep, then scaled in place by velocity_/50 in Update.
        /// </summary>
        Vector2 displacementStep = Vector2.Zero;

      
        /// <summary>
        /// CheckCollisions writes each neighbour's position to gpos before calling CalculatePush,
        /// which leaves its push vector in dir.
        /// </summary>
        Vector2 gpos = Vector2.Zero;
        Vector2 dir = Vector2.Zero;

        
        /// <summary>
        /// Point that MoveToPoint sets; null means no pull, so the AI step is made only of push and
        /// last direction.
        /// </summary>
        Vector2? target_ = null;
        /// <summary>
        /// Unit direction of the latest nonzero step, fed back through weight4.
        /// </summary>
        Vector2 lastDir = Vector2.Zero;
        Vector2 rndDir = Vector2.Zero;
        /// <summary>
        /// Sum of neighbour pushes from CheckCollisions, already scaled by weight1.
        /// </summary>
        Vector2 pushDirection = Vector2.Zero;
        /// <summary>
        /// When false the object skips grid registration, neighbour pushes and all busy-cell
        /// checks, and moves freely.
        /// </summary>
        bool collidable_ = true;
        #endregion
        
       

        /// <summary>
        /// When true and velocity_ is positive, Update builds the step from target, neighbours and
        /// last direction; otherwise it uses a step set from outside.
        /// </summary>
        public bool AI ;

        private Vector2 position_;
        /// <summary>
        /// Raw per-update offset, independent of velocity_ and not scaled by elapsed time; each
        /// axis is reversed when the next position on that axis is busy.
        /// </summary>
        private Vector2 linearVelocity_;
        private float rotation_;
        /// <summary>
        /// Scalar speed, clamped to [0, maxVelocity_] by Accelerate and the Velocity setter; the
        /// step length is velocity_/50, e.g. 350 gives 7 units per update.
        /// </summary>
        private float velocity_;
        private float maxVelocity_;
        /// <summary>
        /// Divides maxVelocity_ to give one speed unit: Accelerate adds one unit and each
        /// non-accelerating update removes five, e.g. 350/100 gives +3.5 and -17.5.
        /// </summary>
        private float accFactor_ = 150f;
        /// <summary>
        /// When false, Update skips the whole step, rotation and grid block, leaving only linear
        /// velocity to move the object.
        /// </summary>
        private bool followRotation_ = true;
        private bool isRotating_ = true;
        /// <summary>
        /// Set by MoveToPoint; while false, Update decelerates velocity_.
        /// </summary>
        private bool accelerating_;
        /// <summary>
        /// Makes Update return at once and makes MoveToPoint stop accelerating.
        /// </summary>
        private bool paused_;
        /// <summary>
        /// Set only by the steered-step block, so linear velocity alone does not change it.
        /// </summary>
        private bool isMoving_;

        private bool collide_;

        private Matrix world_ = Matrix.Identity;
        

        
        /// <summary>
        /// Width and height are fixed at construction; X and Y hold the top-left corner recentred
        /// on position_.
        /// </summary>
        private Rectangle boundingBox_;
        /// <summary>
        /// AIGrid node whose objects list holds this object; Update moves the membership when the
        /// node changes and Dispose removes it.
        /// </summary>
        private GridNode gnode_ = null;

        #endregion

        #region Events
        public delegate void MovementCompleteHandler();

        /// <summary>
        /// Both events are invoked without a null check; the constructors subscribe empty handlers
        /// so raising them with no outside subscriber does not throw.
        /// </summary>
        public event MovementCompleteHandler OnMovComplete;
        public event MovementCompleteHandler OnCollision;
        #endregion

        public void Initialize()
        {

        }

        #region Event Handlers
        void PhysicsComponent_OnMovComplete()
        {

        }
        #endregion

        /// <summary>
        /// Takes the box size and initial corner from boundingBox and hooks the empty handlers so
        /// both events have a subscriber.
        /// </summary>
        public PhysicsComponent(Rectangle boundingBox, bool isStatic, GameObject gameObject)
            : base("PhysicsComponent", gameObject)
        {
            boundingBox_ = boundingBox;
            OnMovComplete += new MovementCompleteHandler(PhysicsComponent_OnMovComplete);
            OnCollision += new MovementCompleteHandler(PhysicsComponent_OnCollision);
        }
        private void PhysicsComponent_OnCollision()
        {

        }
        /// <summary>
        /// The radius becomes both width and height of a box at the origin, truncated to int, e.g.
        /// 50 gives a 50 by 50 box; Position or Update later centres it.
        /// </summary>
        public PhysicsComponent(float radius, bool isStatic, GameObject gameObject)
            : base("PhysicsComponent", gameObject)
        {
            boundingBox_ = new Rectangle(0, 0, (int)radius, (int)radius);
            OnMovComplete += new MovementCompleteHandler(PhysicsComponent_OnMovComplete);
            OnCollision += new MovementCompleteHandler(PhysicsComponent_OnCollision);
        }

        public void Reset()
        {
        }

        /// <summary>
        /// Order matters: linear velocity is applied first, then the steered step tested against
        /// the box from the last update, then speed decay, box recentring and the out-of-bounds
        /// check.
        /// </summary>
        public override void Update(GameTime time)
        {
            if (isPaused)
            {
                return;
            }
            if (linearVelocity_.X != 0 || linearVelocity_.Y != 0)
            {
                // Each axis is probed alone from the current position, so a diagonal move into a
                // wall reverses only the blocked component, e.g. (8,3) against a wall to the right
                // becomes (-8,3); OnCollision can fire twice in one update.
                if (collidable_)
                {
                    Vector2 pos = position_;
                    pos.X += linearVelocity_.X;
                    if (GameData.LEVEL.LevelData.CheckIfBusy(pos))
                    {
                        linearVelocity_.X *= -1.0f;
                        OnCollision();
                    }

                    pos = position_;
                    pos.Y += linearVelocity_.Y;
                    if (GameData.LEVEL.LevelData.CheckIfBusy(pos))
                    {
                        linearVelocity_.Y *= -1.0f;
                        OnCollision();
                    }
                }

                // The possibly reversed velocity is applied without a further check, so the object
                // bounces back.
                position_.X = position_.X + linearVelocity_.X;
                position_.Y = position_.Y + linearVelocity_.Y;
            }
            if (followRotation_)
            {
                // The test box copies the bounding box size and corner.
                testRec.Width = boundingBox_.Width; testRec.Height = boundingBox_.Height; testRec.X = boundingBox_.X; testRec.Y = boundingBox_.Y;
                if (AI && velocity_ > 0.0f)
                {
                    // The step is rebuilt from scratch; clearing the push here means a
                    // non-collidable object gets none.
                    displacementStep = Vector2.Zero;
                    pushDirection = Vector2.Zero;
                    GridNode gnode;
                    if (collidable_)
                    {
                        // Moves the object's listing from the old node to the node for its current
                        // position so CheckCollisions sees current neighbours; a null node leaves
                        // it unlisted.
                        gnode = AIGrid.FindNode(position_, this);

                        if (gnode_ != gnode)
                        {
                            if (gnode_ != null)
                            {
                                gnode_.objects.Remove(gameObject_);
                            }

                            gnode_ = gnode;
                            if (gnode_ != null)
                            {
                                gnode_.objects.Add(gameObject_);
                            }
                        }

                        CheckCollisions();
                        
                    }
                    
                    Vector2 steering = Vector2.Zero;
                    // The pull is a unit vector times weight2; a target exactly at the position
                    // gives no pull rather than normalizing a zero vector.
                    if (target_ != null)
                    {
                        Vector2 target = (Vector2)target_;
                        steering.X = target.X - position_.X;
                        steering.Y = target.Y - position_.Y;

                        if (steering.X != 0 || steering.Y != 0)
                        {
                            Vector2.Normalize(ref steering, out steering);
                            steering.X = steering.X * weight2;
                            steering.Y = steering.Y * weight2;
                        }
                    }
                    // With all weights 1, a target due right (1,0) and last direction down (0,1),
                    // the sum (1,1) normalizes to about (0.71,0.71), a 45 degree turn.
                    displacementStep.X += steering.X + pushDirection.X + lastDir.X * weight4;
                    displacementStep.Y += steering.Y + pushDirection.Y + lastDir.Y * weight4;

                    // A zero sum leaves the step zero, so lastDir and rotation keep their old
                    // values and the object does not move.
                    if (displacementStep.X != 0 || displacementStep.Y != 0)
                    {
                        Vector2.Normalize(ref displacementStep, out displacementStep);
                        lastDir = displacementStep;
                        Vector2 dummyNormal;  // Solo para usar el preset de Rotation
                        float dummyAngle;

                        //if the y component of the displacement vector
                        //is non-negative then use the default unit x vector, otherwise use negative x.
                        if (displacementStep.Y >= 0)
                        {
                            dummyAngle = -(float)Math.PI / 2f;
                            dummyNormal = Vector2.UnitX;
                        }
                        else
                        {
                            dummyNormal = -Vector2.UnitX;
                            dummyAngle = (float)Math.PI / 2f;
                        }

                        // Angle of the step, 0 for straight up the screen (negative Y) and growing
                        // clockwise: (1,0) gives acos(1)+π/2 = π/2, (0,1) gives π, and (0,-1)
                        // takes the other branch, acos(0)-π/2 = 0; splitting on Y covers the full
                        // circle, which acos alone cannot.
                        rotation_ = (float)Math.Acos(Vector2.Dot(displacementStep, dummyNormal)) - dummyAngle;

                   
                        // Scale the unit step to the speed: velocity_ 350 gives a 7-unit step.
                        displacementStep *= (velocity_ / 50f);
                    }
                }
                else
                {
                    // Outside the AI branch the step comes from DisplacementStep; a normalized
                    // copy gives rotation and lastDir while the stored step is scaled by
                    // velocity_/50.
                    if (displacementStep.X != 0 || displacementStep.Y !=0 )
                    {
                        Vector2 tempStep = displacementStep;
                        Vector2.Normalize(ref tempStep, out tempStep);
                        lastDir = tempStep;
                        Vector2 dummyNormal;  // Solo para usar el preset de Rotation
                        float dummyAngle;

                        //if the y component of the displacement vector
                        //is non-negative then use the default unit x vector, otherwise use negative x.
                        if (tempStep.Y >= 0)
                        {
                            dummyAngle = -(float)Math.PI / 2f;
                            dummyNormal = Vector2.UnitX;
                        }
                        else
                        {
                            dummyNormal = -Vector2.UnitX;
                            dummyAngle = (float)Math.PI / 2f;
                        }

                        rotation_ = (float)Math.Acos(Vector2.Dot(tempStep, dummyNormal)) - dummyAngle;

                        displacementStep.X *= (velocity_ / 50f);
                        displacementStep.Y *= (velocity_ / 50f);
                    }
                }

                if (displacementStep.X != 0 || displacementStep.Y !=0)
                {
                    // If the box already overlaps a busy cell, or the object is not collidable,
                    // the step is applied freely, so an object that starts inside a blocked area
                    // can still move out.
                    if (GameData.LEVEL.LevelData.CheckIfBusy(testRec) || !collidable_)
                    {
                        position_.X += displacementStep.X;
                        position_.Y += displacementStep.Y;
                    }
                    else
                    {
                        
                        // Each axis is tried alone from the last box placement; offsets are
                        // truncated to int, so under one unit does nothing on that axis, and a
                        // free axis snaps position_ to the box centre, e.g. X step 6.8 moves the
                        // truncated centre 6 units.
                        testRec.X += (int)displacementStep.X;
                        if (!GameData.LEVEL.LevelData.CheckIfBusy(testRec))
                        {
                           position_.X = testRec.Center.X;
                        }

                        // Resetting X before the Y trial tests the axes independently, so the
                        // object can slide along a wall.
                        testRec.X = boundingBox_.X;
                        testRec.Y += (int)displacementStep.Y;
                        if (!GameData.LEVEL.LevelData.CheckIfBusy(testRec))
                        {
                          position_.Y = testRec.Center.Y;
                        }
                    }
                    
                    isMoving_ = true;
                }
                else
                {
                    isMoving_ = false;
                }
            }
            // Without acceleration the speed drops five units per update and is zeroed once below
            // one unit; with 350/100, full speed 350 reaches 0 after 20 updates of 17.5.
            if (!accelerating_)
            {
                if (velocity_ < maxVelocity_ / accFactor_)
                {
                    velocity_ = 0.0f;
                }
                else
                    velocity_ = velocity_ - 5f * maxVelocity_ / accFactor_;
            }

            // Recentre the box on the moved position for the next update and for callers of
            // BoundingBox.
            boundingBox_.X = (int)position_.X - (boundingBox_.Width/2);
            boundingBox_.Y = (int)position_.Y - (boundingBox_.Height/2);

            // More than 100 units outside the level bounds on any side, the object is killed and
            // its position reset to half the span from Bounds[0] to Bounds[1].
            if (position_.X < GameData.LEVEL.LevelData.Bounds[0].X - 100 || position_.Y < GameData.LEVEL.LevelData.Bounds[0].Y - 100 || position_.X > GameData.LEVEL.LevelData.Bounds[1].X + 100 || position_.Y > GameData.LEVEL.LevelData.Bounds[1].Y + 100)
            {
                gameObject_.Kill();
            position_= new Vector2((GameData.LEVEL.LevelData.Bounds[1].X - GameData.LEVEL.LevelData.Bounds[0].X) / 2, (GameData.LEVEL.LevelData.Bounds[1].Y - GameData.LEVEL.LevelData.Bounds[0].Y) / 2);
            }
            

            
        }

        /// <summary>
        /// Sums pushes from alive objects in the current node, skipping this object, and in the
        /// Left, Right, Top and Bottom nodes, counting only those within VELOCITYTHRESHOLD of this
        /// speed; diagonal nodes are not searched, and with no node the push stays zero.
        /// </summary>
        private void CheckCollisions()
        {
            pushDirection = Vector2.Zero;
            if (gnode_ != null)
            {
                GameObject g;
                for (int i = 0; i < gnode_.objects.Count; i++)
                {
                    g = gnode_.objects[i];            
                        if (g != gameObject_ && g.isAlive && Math.Abs(g.Components.PhysicsComponent.Velocity - velocity_ ) <= VELOCITYTHRESHOLD)
                        { 
                            gpos = g.Position;
                            if (CalculatePush())
                            {
                                pushDirection.X += dir.X;
                                pushDirection.Y += dir.Y;
                            }
                        }
                }


                if (gnode_.Left != null)
                {

                    for (int i = 0; i < gnode_.Left.objects.Count; i++)
                    {
                        g = gnode_.Left.objects[i];
                        {
                            if (g.isAlive && Math.Abs(g.Components.PhysicsComponent.Velocity - velocity_) <= VELOCITYTHRESHOLD)
                            {
                                gpos = g.Position;
                                if (CalculatePush())
                                {
                                    pushDirection.X += dir.X;
                                    pushDirection.Y += dir.Y;
                                }

                            }
                        }
                    }
                }
                if (gnode_.Right != null)
                {

                    for (int i = 0; i < gnode_.Right.objects.Count; i++)
                    {
                        g = gnode_.Right.objects[i];
                        {
                            if (g.isAlive && Math.Abs(g.Components.PhysicsComponent.Velocity - velocity_) <= VELOCITYTHRESHOLD)
                            {
                                gpos = g.Position;
                                if (CalculatePush())
                                {
                                    pushDirection.X += dir.X;
                                    pushDirection.Y += dir.Y;
                                }

                            }
                        }
                    }
                }
                if (gnode_.Top != null)
                {

                    for (int i = 0; i < gnode_.Top.objects.Count; i++)
                    {
                        g = gnode_.Top.objects[i];
                        {
                            if (g.isAlive && Math.Abs(g.Components.PhysicsComponent.Velocity - velocity_) <= VELOCITYTHRESHOLD)
                            {
                                gpos = g.Position;
                                if (CalculatePush())
                                {
                                    pushDirection.X += dir.X;
                                    pushDirection.Y += dir.Y;
                                }
                            }
                        }
                    }
                }
                if (gnode_.Bottom != null)
                {

                    for (int i = 0; i < gnode_.Bottom.objects.Count; i++)
                    {
                        g = gnode_.Bottom.objects[i];
                        {
                            if (g.isAlive && Math.Abs(g.Components.PhysicsComponent.Velocity - velocity_) <= VELOCITYTHRESHOLD)
                            {
                                gpos = g.Position;
                                if (CalculatePush())
                                {

                                    pushDirection.X += dir.X;
                                    pushDirection.Y += dir.Y;
                                }
                            }
                        }
                    }
                }
            }
            if (pushDirection != Vector2.Zero)
            {
                pushDirection *= weight1;
            }

        }

        private bool RemoveDead(GridNode node, GameObject g)
        {
            if (!g.isAlive)
            {
                g.Components.PhysicsComponent.GridNode = null;
                gnode_.objects.Remove(g);
                return true;
            }
            return false;
        }

        private bool CalculatePush()
        {
            Vector2 gpos = this.gpos;

            float dist, dx, dy;
            Vector2.Distance(ref position_, ref gpos, out dist);
            dx = position_.X - gpos.X;
            dy = position_.Y - gpos.Y;
            // Squared distance with a floor of 10, so coincident centres do not make nsum/dist
            // infinite.
            dist = Math.Max(dx * dx + dy * dy, 10f);

           
            // Range is twice the box width, squared to match the squared distance: width 50 gives
            // 100² = 10000.
            float nsum = (boundingBox_.Width * 2);
            nsum *= nsum;
            if (dist < nsum)
            {
                gpos = this.gpos;
                dir.X = gpos.X - position_.X;
                dir.Y = gpos.Y - position_.Y;
                // Coincident objects get a random direction, retried until nonzero, so they
                // separate instead of normalizing a zero vector.
                while (dir.X == 0 && dir.Y == 0)
                {
                    dir.X = (float)GlobalData.RND.NextDouble() - 0.5f;
                    dir.Y = (float)GlobalData.RND.NextDouble() - 0.5f;
                }
                Vector2.Normalize(ref dir, out dir);

                // Inside the range nsum/dist exceeds 1, so mul is negative and turns dir away from
                // the neighbour, stronger when closer: with nsum 10000, a squared gap of 2500
                // gives -3 and 5000 gives -1, nearing 0 at the range edge.
                float mul = 1 - (nsum / dist);
                dir.X *= mul;
                dir.Y *= mul;
                return true;
            }

            return false;

        }

        public override void Draw(SpriteBatch batch)
        {
          
        }

        /// <summary>
        /// Removes the object from its grid node so other objects stop being pushed by it.
        /// </summary>
        public override void Dispose()
        {
            if (gnode_ != null)
            {
                gnode_.objects.Remove(gameObject_);
                gnode_ = null;
            }
        }
        #region Movement Operations
        /// <summary>
        /// Adds one speed unit and clamps to [0, maxVelocity_]; with 350/100 that is 3.5 per call,
        /// so reaching full speed from rest takes 100 calls.
        /// </summary>
        private void Accelerate()
        {
            velocity_ += maxVelocity_ / accFactor_ * 1;
            velocity_ = MathHelper.Clamp(velocity_, 0.0f, maxVelocity_);
        }

        /// <summary>
        /// Each call raises speed by one unit only, so it must be called on every update to build
        /// up speed. A point outside the box becomes target_; a point inside it, tested after
        /// truncation to int, clears the target, raises OnMovComplete and starts deceleration.
        /// While paused it only stops accelerating.
        /// </summary>
        public void MoveToPoint(Vector2 position)
        {
            if ( !boundingBox_.Contains((int)position.X, (int)position.Y) && !paused_)
            {
                target_ = position;
                accelerating_ = true;
                Accelerate();
            }
            else if (boundingBox_.Contains((int)position.X, (int)position.Y) && !paused_)
            {
                target_ = null;
                OnMovComplete();
                accelerating_ = false;
            }
            else
                accelerating_ = false;
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets a value indicating whether this PhysicsComponent is rotating.
        /// </summary>
        public bool IsRotating
        {
            get { return isRotating_; }
            set { isRotating_ = value; }
        }

        /// <summary>
        /// Gets or sets the position of this PhysicsComponent.
        /// </summary>
        public Vector2 Position
        {
            get { return position_; }
            set
            {
                // Recentres the box at once so the next Update's busy-cell tests start from the
                // new place.
                position_ = value;
                boundingBox_.X = (int)position_.X-boundingBox_.Width/2;
                boundingBox_.Y = (int)position_.Y-boundingBox_.Height/2;
            }
                
        }
        
        /// <summary>
        /// Gets or sets the rotation of this PhysicsComponent.
        /// </summary>
        public float Rotation
        {
            get { return rotation_; }
            set { rotation_ = value; }
        }

        /// <summary>
        /// Gets or sets the maximum velocity of this PhysicsComponent.
        /// </summary>
        public float MaxVelocity
        {
            get { return maxVelocity_; }
            set { maxVelocity_ = value; }
        }

        /// <summary>
        /// Gets or sets the velocity of this PhysicsComponent.
        /// </summary>
        public float Velocity
        {
            get { return velocity_; }
            // Clamped to the current maxVelocity_, so MaxVelocity must be set first; with
            // maxVelocity_ 0 any value becomes 0.
            set { velocity_ = MathHelper.Clamp(value, 0.0f, maxVelocity_); }
        }

        /// <summary>
        /// Gets or sets the acceleration factor of this PhysicsComponent.
        /// </summary>
        public float Acceleration_Factor
        {
            get { return accFactor_; }
            set { accFactor_ = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this PhysicsComponent is accelerating.
        /// </summary>
        public bool IsAccelerating
        {
            get { return accelerating_; }
            set { accelerating_ = value; }
        }

        /// <summary>
        /// Gets a reference to the bounding box of this PhysicsComponent.
        /// </summary>
        public Rectangle BoundingBox
        {
            // Rectangle is a struct, so callers get a copy and changing it does not move the
            // component.
            get { return boundingBox_; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this PhysicsComponent is following the rotation of the
        /// GameObject's rotation.
        /// </summary>
        public bool FollowRotation
        {
            get { return followRotation_; }
            set { followRotation_ = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the PhysicsComponent is paused.
        /// </summary>
        public bool isPaused
        {
            get { return paused_; }
            set{ paused_ = value; }
        }

        public Vector2 LinearVelocity
        {
            get { return linearVelocity_; }
            set { linearVelocity_ = value; }
        }

        public bool Collide
        {
            get { return collide_; }
            set { collide_ = value; }
        }

        public GridNode GridNode
        {
            get { return gnode_; }
            // Touches no node's objects list; Update compares the node it finds against this value
            // to decide whether to move the listing.
            set { gnode_ = value; }
        }

        public bool Collidable
        {
            get { return collidable_; }
            set { collidable_ = value; }
        }

        /// <summary>
        /// Used as the step when the AI branch does not run; Update scales the stored value in
        /// place by velocity_/50.
        /// </summary>
        public Vector2 DisplacementStep
        {
            get { return displacementStep; }
            set { displacementStep = value; }
        }

        public bool isMoving
        {
            get { return isMoving_; }
        }
        #endregion

    }
}
