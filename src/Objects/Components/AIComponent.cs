/*
 * A generic AI component that chooses a movement path for its owner and exposes the next waypoint
 * as Destination. Hostile instances first pick a player target, on a timer in multiplayer and by
 * distance or at random. Then, if the owner has not had its AI update and the level-wide budget
 * allows, FindDestination tries its strategies in priority order: Avoid, TracePath, Chase,
 * Chase_Player, Wander. The next waypoint is the last entry of path_.Positions, and the owner
 * calls MoveCompleted to drop it. Scripted routes use a fixed pool of ten PathTracing objects that
 * are recycled through a queue. Shoot_Player runs separately and raises OnShoot after a warm-up
 * and then every ShootDelay milliseconds.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using ThirtySevenDaysToDie.AI;
using Microsoft.Xna.Framework.Graphics;

namespace ThirtySevenDaysToDie.Objects.Components
{
    public class AIComponent<T> : Component where T:GameObject
    {
        public delegate void ShootHandler(Vector2 shootDirection);
        /// <summary>
        /// Warm-up in milliseconds before the first shot. It is counted in curShootDelay_, the same
        /// counter later used for ShootDelay.
        /// </summary>
        private const int START_SHOOT_DELAY = 3000;
        public event ShootHandler OnShoot;

        public delegate void CaptureHandler(GameObject gameObject);
        public event CaptureHandler OnCapture;

        public delegate void PathTraceHandler();
        public event PathTraceHandler OnPathComplete;

        private const int UPDATE_COUNTER = 100;
        /// <summary>
        /// Size of the tracer pool. At most ten routes can be held at once, because AddPath
        /// dequeues from the pool and Queue.Dequeue throws InvalidOperationException when it is
        /// empty.
        /// </summary>
        private const int MAX_PATHS = 10;
        /// <summary>
        /// Milliseconds between target re-evaluations for hostile AI in multiplayer.
        /// </summary>
        private const int TARGET_SWITCH_DELAY = 5000;
        private TargetSelection targetSelection_;

        private List<PathTracing> pathTracing_ = new List<PathTracing>();

        /// <summary>
        /// Searched in insertion order. The first non-empty list decides the chase target.
        /// </summary>
        private List<GameObjectList<T>> chasePriorityList_ = new List<GameObjectList<T>>(); 
        private List<GameObjectList<T>> avoidPriorityList_ = new List<GameObjectList<T>>(); 

        private Vector2 destination_;
        private AI.Pathfinding pathFinding_;
        private AI.AIPath path_;
        private AI.RandomMovement rm_;
        private Queue<PathTracing> freePathTracing_;
        
        private bool isChasing_ = false;
        private bool chasePlayer_ = false;
        private bool paused_ = false;
        private bool isWandering_ = false;
        private bool shootReady_ = false;
        private bool shootPlayer_ = false;
        private bool destinationExists_ = false;
        private bool hostile_ = false;

        private int sideLength_;
        private int shootDelay_ = 0;
        private int curShootDelay_ = 0;
        private int posCount_;
        private int targetSwitchCtr_ = 0;
        private int targetId_ = 0;

        private GameObject target_ = null;
        private List<GameObject> avoidList_ = new List<GameObject>();

        private ObjectAvoiding oA_;
        private bool avoid_ = false;


        /// <summary>
        /// sideLength_ sets the grid size for both pathfinding and random movement, and is also the
        /// capture distance used in Chase.
        /// </summary>
        public AIComponent(int sideLength, T gameObject)
            : base("AIComponent", gameObject)
        {

            sideLength_ = sideLength;
            pathFinding_ = new AI.Pathfinding();
            pathFinding_.Initialize(sideLength_);

            freePathTracing_ = new Queue<PathTracing>(MAX_PATHS);
            for (int i = 0; i < MAX_PATHS; i++)
            {
                freePathTracing_.Enqueue(new PathTracing());
            }
            rm_ = new RandomMovement();
            rm_.Initialize(sideLength_, 500);
            oA_ = new ObjectAvoiding();

            // OnShoot, OnCapture and OnPathComplete are invoked without null checks. These empty
            // handlers keep the events non-null even when no one else subscribes.
            OnShoot +=new ShootHandler(AIComponent_OnShoot);
            OnCapture += new CaptureHandler(AIComponent_OnCapture);
            OnPathComplete += new PathTraceHandler(AIComponent_OnPathComplete);
        }
        /// <summary>
        /// Random.Next(0, 2) yields 0 or 1. A hostile AI in single player always targets player 0,
        /// while every other case picks a player at random.
        /// </summary>
        public void Initialize(bool hostile,TargetSelection targetSelection)
        {
            this.hostile_ = hostile;
            this.targetSelection_ = targetSelection;
            targetSwitchCtr_ = 0;
            if (GlobalData.GameType == GameType.Single)
            {
                if (hostile)
                    targetId_ = 0;
                else
                    targetId_ = GlobalData.RND.Next(0, 2);
            }
            else
            {
                targetId_ = GlobalData.RND.Next(0, 2);
            }
        }
        private void AIComponent_OnPathComplete()
        {
        }

        private void AIComponent_OnCapture(GameObject gameObject)
        {
        }

        private void AIComponent_OnShoot(Vector2 shootDirection)
        {
        }

        /// <summary>
        /// Copies the route into a pooled tracer rather than keeping the caller's object. Looping
        /// is copied separately because Initialize does not take it.
        /// </summary>
        public void AddPath(PathTracing path)
        {
            PathTracing pt = freePathTracing_.Dequeue();
            pt.Initialize(sideLength_, path.Name, path.TracePath,path.IgnoreObstacles);
            pt.Looping = path.Looping;
            pathTracing_.Add(pt);
        }
        public void ClearPath()
        {
            foreach (PathTracing pt in pathTracing_)
            {
                freePathTracing_.Enqueue(pt);
            }
            pathTracing_.Clear();
        }
        public void AddChaseList(GameObjectList<T> gList)
        {
            chasePriorityList_.Add(gList);
        }

        /// <summary>
        /// The first strategy that returns true wins and leaves its result in path_. The flag
        /// cleared here is recomputed from path_ at the end of Update.
        /// </summary>
        private void FindDestination()
        {
            if (!Avoid())
                if (!TracePath())
                    if (!Chase())
                        if (!Chase_Player())
                            if (!Wander())                          
                                destinationExists_ = false;
        }

        public override void Update(GameTime time)
        {
            // In single player this counter stays at 0, so retargeting happens only when the
            // target is null, dead or dying.
            if (hostile_ && GlobalData.GameType==GameType.Multiplayer)
            {
                targetSwitchCtr_ += time.ElapsedGameTime.Milliseconds;
            }
            // AIupdated is set here and never cleared in this class. An owner whose update was
            // refused by the budget below keeps trying on later updates.
            if (!gameObject_.AIupdated)
            {
                if(hostile_)
                {
                    if (targetSwitchCtr_ >= TARGET_SWITCH_DELAY || target_==null || target_.isAlive==false || target_.isDying==true)
                    {
                        targetSwitchCtr_ = 0;
                        // If the current player is dead or dying, multiplayer flips targetId_
                        // between 0 and 1 (1 - 0 = 1, 1 - 1 = 0) and takes that player only if
                        // alive. Single player just drops the target.
                        if (!GameData.LEVEL.LevelData.Players.GameObjects[this.targetId_].isAlive ||
                            GameData.LEVEL.LevelData.Players.GameObjects[this.targetId_].isDying)
                        {
                            if (GlobalData.GameType == GameType.Multiplayer)
                            {
                                targetId_ = 1 - targetId_;
                                if (GameData.LEVEL.LevelData.Players.GameObjects[this.targetId_].isAlive)
                                    target_ = GameData.LEVEL.LevelData.Players.GameObjects[this.targetId_];
                                else
                                    target_ = null;
                            }
                            else
                            {
                                target_ = null;
                            }
                        }
                        else
                        {
                            if (GlobalData.GameType == GameType.Multiplayer)
                            {

                                switch(this.targetSelection_)
                                {
                                        // Squared distances are compared to avoid a square root,
                                        // and the int casts drop fractions. For example, with the
                                        // owner at (100,100), player 0 at (130,140) and player 1
                                        // at (90,100): dist0 = 900 + 1600 = 2500 and dist1 = 100,
                                        // so player 1 is chosen. A tie picks player 0.
                                        case TargetSelection.Closest:

                                        int dx = (int)(this.gameObject_.Position.X - GameData.LEVEL.LevelData.Players.GameObjects[0].Position.X);
                                        int dy = (int)(this.gameObject_.Position.Y - GameData.LEVEL.LevelData.Players.GameObjects[0].Position.Y);

                                        int dist0 = (dx*dx) + (dy*dy);
                                        dx = (int)(this.gameObject_.Position.X - GameData.LEVEL.LevelData.Players.GameObjects[1].Position.X);
                                        dy = (int)(this.gameObject_.Position.Y - GameData.LEVEL.LevelData.Players.GameObjects[1].Position.Y);

                                        int dist1 = (dx*dx) + (dy*dy);
                                        targetId_ = (dist0 > dist1)?1:0;
                                        break;
                                        case TargetSelection.Random:

                                        targetId_=GlobalData.RND.Next(0,2);
                                        break;




                                }


                            }
                            else
                            {
                                targetId_ = 0;
                            }
                            target_ = GameData.LEVEL.LevelData.Players.GameObjects[this.targetId_];
                        }
                    }

                }
                // A level-wide counter caps how many objects run FindDestination. Once the cap is
                // reached, this owner keeps its old path_ until a later update gets a turn.
                if (GameData.LEVEL.LevelData.aiUpdateCtr_ < GameData.LEVEL.LevelData.MAXAIUPDATES)
                {
                    FindDestination();
                    GameData.LEVEL.LevelData.aiUpdateCtr_ += 1;
                    gameObject_.AIupdated = true;
                }
            }
            // The next waypoint sits at the end of Positions, and its rectangle's center becomes
            // destination_. When Positions is empty, destination_ and destinationExists_ keep
            // their previous values.
            if (path_ != null)
            {
                posCount_ = path_.Positions.Count;
                if (posCount_ > 0)
                {
                    destination_ = new Vector2(path_.Positions[posCount_ - 1].Center.X, path_.Positions[posCount_ - 1].Center.Y);
                    destinationExists_ = true;
                }
            }
            else
            {
                destinationExists_ = false;
            }
        }

        /// <summary>
        /// Called by the owner when a waypoint is reached. It removes the last entry, so the next
        /// Update exposes the one before it.
        /// </summary>
        public void MoveCompleted()
        {
            if (path_ == null)
                return;
            if (path_.Positions.Count > 0)
                path_.Positions.RemoveAt(path_.Positions.Count - 1);
        }

        public override void Draw(SpriteBatch batch)
        {
            
        }

        /// <summary>
        /// Returns the active tracers to the pool, the same way ClearPath does.
        /// </summary>
        public override void Dispose()
        {
            while (pathTracing_.Count > 0)
            {
                freePathTracing_.Enqueue(pathTracing_[0]);
                pathTracing_.RemoveAt(0);
            }
        }

        /// <summary>
        /// Works in two phases. During warm-up the counter climbs to 3000, and the update that
        /// crosses it only resets the counter and sets shootReady_, without firing. After that, a
        /// shot fires once the counter reaches ShootDelay. For example, with ShootDelay 500 and 16
        /// ms frames, the counter reaches 512 after 32 frames and the next frame fires. shootReady_
        /// is never cleared in this class, so the warm-up happens once.
        /// </summary>
        public void Shoot_Player(GameTime time)
        {
            if (target_ == null) return;
            if (target_.isAlive && shootPlayer_)
            {
                if (!shootReady_)
                {
                    if (curShootDelay_ < START_SHOOT_DELAY)
                    {
                        curShootDelay_ += time.ElapsedGameTime.Milliseconds;
                        return;
                    }
                    else
                    {
                        curShootDelay_ = 0;
                        shootReady_ = true;
                        return;
                    }
                }
                if (curShootDelay_ >= shootDelay_)
                {
                    curShootDelay_ = 0;
                    // The direction is the unit vector from the target toward this object (own
                    // position minus target position).
                    Vector2 shootDirection = Vector2.Normalize(this.gameObject_.Position - target_.Position);
                    OnShoot(shootDirection);
                }
                else
                {
                    curShootDelay_ += time.ElapsedGameTime.Milliseconds;
                }
            }
        }

        /// <summary>
        /// Keeps the current random path until all its waypoints are used, then asks rm_ for a new
        /// one. Whenever wandering is on it reports success.
        /// </summary>
        private bool Wander()
        {
            if (!isWandering_)
                return false;

            if (path_ != null)
            {
                if (path_.Positions.Count != 0)
                {                    
                    return true;
                }
            }
            path_ = rm_.FindNextRandom(this.gameObject_.Position);
            return true;
        }
       
        /// <summary>
        /// Recomputes a full path to the target's current position on every AI update that reaches
        /// this strategy.
        /// </summary>
        private bool Chase_Player()
        {
           if (target_ == null) return false;
          
            if (target_.isAlive && chasePlayer_)
            {
                path_ = pathFinding_.FindPath(this.gameObject_.Position, target_.Position);             
                return true;
            }
            return false;
        }

        
        private bool Chase()
        {
            // Clears a previous chase path first, so a failed chase leaves the next fallback to set
            // path_.
            if (isChasing_)
                path_ = null;
            isChasing_ = false;            

            if (chasePriorityList_.Count == 0)
                return false;

            GameObject closestObject = null;

            // Only the first non-empty list is searched. Objects in lower-priority lists are
            // ignored even when they are nearer.
            foreach (GameObjectList<T> gol in chasePriorityList_)
            {
                if (gol.Count > 0)
                {
                    closestObject = FindClosestObject(gol);
                    break;
                }
            }
            
            if (closestObject == null)
                return false;
            // The capture radius is half of sideLength_, using integer division, so a side of 33
            // gives 16. On capture, path_ stays cleared and isChasing_ stays false.
            if (Vector2.Distance(this.gameObject_.Position, closestObject.Position) < this.sideLength_/2)
            {
                OnCapture(closestObject);
                return true;
            }
            path_ = pathFinding_.FindPath(this.gameObject_.Position, closestObject.Position);
            isChasing_ = true;
            return true;
        }

        /// <summary>
        /// The list must be non-empty because element 0 seeds the search. The strict comparison
        /// keeps the earliest object when distances tie.
        /// </summary>
        private GameObject FindClosestObject(GameObjectList<T> objectList)
        {
            float closestValue = Vector2.Distance(objectList.GameObjects[0].Position, gameObject_.Position);
            float currentValue = closestValue;
            GameObject closestObject = (GameObject)objectList.GameObjects[0];
            Vector2 closestPosition = objectList.GameObjects[0].Position;
          
            foreach (T t in objectList.GameObjects)
            {
                GameObject gObj = (GameObject)t;
                currentValue = Vector2.Distance(gObj.Position, this.gameObject_.Position);
                if (closestValue > currentValue)
                {
                    closestValue = currentValue;
                    closestPosition = gObj.Position;
                    closestObject = gObj;
                }
            }
            return closestObject;
        }

        /// <summary>
        /// An active route supplies path_ until its tracer returns null, which means the route is
        /// finished. A finished non-looping route goes back to the pool. A looping route is
        /// re-added at the back as a fresh copy. Either way, the call then recurses to try the new
        /// first route, and OnPathComplete fires when no routes remain.
        /// </summary>
        private bool TracePath()
        {
            if (pathTracing_.Count > 0)
            {
                path_ = pathTracing_[0].FindPath(this.gameObject_.Position);
                if (path_ == null)
                {
                    posCount_ = 0;
                    if (pathTracing_[0].Looping == false)
                    {
                        freePathTracing_.Enqueue(pathTracing_[0]);
                        pathTracing_.RemoveAt(0);
                    }
                    else
                    {
                        if (freePathTracing_.Count > 0)
                        {
                            // Re-adding a looping route needs a free tracer; with none free the
                            // route stays first and no traced path is used this update.
                            AddPath(pathTracing_[0]);
                            freePathTracing_.Enqueue(pathTracing_[0]);
                            pathTracing_.RemoveAt(0);
                        }
                        else
                        {
                            return false;
                        }

                    }
                    if (pathTracing_.Count == 0)
                    {
                        OnPathComplete();
                    }
                    return TracePath();
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs only after AvoidObjects and while a target exists. AvoidObject must return a
        /// non-null path because its Positions is read directly, and an empty result passes control
        /// to the lower-priority strategies.
        /// </summary>
        private bool Avoid()
        {
            if (!avoid_)
                return false;
            if (target_ == null)
                return false;
            avoidList_.Clear();
            path_ = oA_.AvoidObject(this.gameObject_, avoidList_, target_);
            if (path_.Positions.Count == 0)
                return false;
            return avoid_;
        }
        public bool AvoidObjects()
        {
            avoid_ = true;
            oA_.Initialize(sideLength_);
            return true;
        }

        public Vector2 Destination
        {
            get { return destination_; }
        }
        public bool isChasingPlayer
        {
            get { return chasePlayer_; }
            set { chasePlayer_ = value; }
        }
        public bool DestinationExists
        {
            get { return destinationExists_; }
        }

        public int SideLength
        {
            get { return sideLength_; }
        }

        public int ShootDelay
        {
            get { return shootDelay_; }
            set { shootDelay_ = value; }
        }

        public bool isShootingPlayer
        {
            get { return shootPlayer_; }
            set { shootPlayer_ = value; }
        }

        public bool isChasing
        {
            get { return isChasing_; }
        }

        public bool isPaused
        {
            get { return paused_; }
            set { paused_ = value; }
        }

        /// <summary>
        /// Turns the Wander fallback on or off.
        /// </summary>
        public bool isWondering
        {
            get { return isWandering_; }
            set { isWandering_ = value; }
        }

        public GameObject Target
        {
            get { return target_; }
            set { target_ = value; }
        }

     
        
    }
}
