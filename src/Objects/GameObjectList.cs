/*
 * Keeps a fixed-size pool of reusable game objects. A list built with a capacity is filled by
 * Initialize, which subscribes to each object's death events and queues it as free. AddObject
 * hands out free objects in first-in, first-out order. An object returns to the queue when it
 * raises OnDeath or when Update finds it no longer alive, and its death events are forwarded
 * through the list's own events. Update, Draw, FindByName and Refresh walk every slot but act only
 * on living objects. The required order is: construct with a capacity, call Initialize, use the
 * list, then call Release, which leaves the list unusable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.Objects.Components;

namespace ThirtySevenDaysToDie.Objects
{
    public class GameObjectList<T> where T : GameObject
    {
        /// <summary>
        /// Per-colour counters, lowered by GameObjectList_OnDying and never taken below zero.
        /// </summary>
        public int ctRed = 0;
        public int ctBlue = 0;

        protected T[] gameObjects_;
        protected Queue<T> freeObjects_;
        /// <summary>
        /// Readonly, but the sized constructor replaces the default of 100, so it always equals the
        /// array length there.
        /// </summary>
        public readonly int MAX_OBJECTS = 100;
        public readonly int MAX_COLOR = 50;

        /// <summary>
        /// Leaves both arrays null; whoever uses this must fill them itself.
        /// </summary>
        public GameObjectList()
        {
        }
        /// <summary>
        /// Subscribing the list's own handlers means OnDeath and OnDying always have a subscriber,
        /// so obj_OnDeath and obj_OnDying can invoke them without a null check.
        /// </summary>
        public GameObjectList(int maxObjects)
        {
            MAX_OBJECTS = maxObjects;
            this.gameObjects_ = new T[MAX_OBJECTS];
            this.freeObjects_ = new Queue<T>(MAX_OBJECTS);
            OnDeath += GameObjectList_OnDeath;
            OnDying += GameObjectList_OnDying;
        }

        public void Initialize()
        {
            // Activator.CreateInstance<T> needs a public parameterless constructor on T. Every new
            // object starts out in the free queue.
            for (int i = 0; i < MAX_OBJECTS; i++)
            {
                gameObjects_[i] = Activator.CreateInstance<T>();
                gameObjects_[i].OnDeath += new GameObject.DeathHandler(obj_OnDeath);
                gameObjects_[i].OnDying += new GameObject.DeathHandler(obj_OnDying);
                freeObjects_.Enqueue(gameObjects_[i]);
            }
        }
        /// <summary>
        /// Per-slot counterpart of Initialize(): it stores a caller-built object at index, wires
        /// its events and queues it as free.
        /// </summary>
        public void Initialize(int index, T g)
        {
            gameObjects_[index] = g;
            gameObjects_[index].OnDeath += new GameObject.DeathHandler(obj_OnDeath);
            gameObjects_[index].OnDying += new GameObject.DeathHandler(obj_OnDying);
            freeObjects_.Enqueue(gameObjects_[index]);
        }
        /// <summary>
        /// Blue objects lower ctBlue and every other colour lowers ctRed. For example, when ctBlue
        /// is 0 it stays 0.
        /// </summary>
        void GameObjectList_OnDying(GameObject obj, GameObject src)
        {
            if (obj.ObjectColor == ObjectColor.blue)
                ctBlue = Math.Max(0, ctBlue - 1);
            else
                ctRed = Math.Max(0, ctRed - 1);
        }
        void GameObjectList_OnDeath(GameObject obj, GameObject src)
        {
        }


        /// <summary>
        /// With no free object this returns null (default for a class T). Otherwise it returns the
        /// object freed longest ago.
        /// </summary>
        public T AddObject()
        {
            if (freeObjects_.Count == 0)
                return default(T);
            return freeObjects_.Dequeue();
        }
        /// <summary>
        /// After this, gameObjects_ is null, so Update, Draw and the getters would throw on their
        /// foreach.
        /// </summary>
        public void Release()
        {
            freeObjects_.Clear();
            foreach (T obj in gameObjects_)
                obj.Release();
            gameObjects_ = null;
        }

        #region [ Events ]
        public event DeathHandler OnDeath;
        private void obj_OnDeath(GameObject me, GameObject src)
        {
            // The Contains check stops the same object from being queued twice, which would let
            // AddObject hand it out twice. The check is linear in the queue length.
            if (!freeObjects_.Contains((T)me))
                freeObjects_.Enqueue((T)me);
            OnDeath(me, src);
        }
        public event DeathHandler OnDying;
        private void obj_OnDying(GameObject me, GameObject src)
        {
            OnDying(me, src);
        }
        #endregion
        #region [ public: Update, Draw ]
        /// <summary>
        /// An object that dies during its own Update is queued right away. Contains avoids
        /// duplicating an entry that obj_OnDeath may already have added.
        /// </summary>
        public void Update(GameTime time)
        {
            foreach (T obj in gameObjects_)
            {
                if (obj.isAlive)
                {
                    obj.Update(time);
                    if (!obj.isAlive && !freeObjects_.Contains(obj))
                        freeObjects_.Enqueue(obj);
                }
            }
        }

        public void Draw(SpriteBatch batch)
        {
            
            foreach (T obj in gameObjects_)
            {
                if (obj.isAlive)
                {
                    GraphicsComponent graphics = obj.Components.GraphicsComponent;
                    if (graphics != null)
                    {
                        // Damaged objects are handed to the level data instead of being drawn
                        // here. Only the normal state, or an object with no graphics component, is
                        // drawn directly.
                        if (graphics.DrawState == DrawState.damaged)
                            GameData.LEVEL.LevelData.AddToDamaged(obj);
                        else if (graphics.DrawState == DrawState.damagedCustom)
                            GameData.LEVEL.LevelData.AddToDamagedCustom(obj);
                        else
                            obj.Draw(batch);
                    }
                    else
                        obj.Draw(batch);
                }
            }
        }
        #endregion

        #region [ getters ]
        /// <summary>
        /// Only living objects match, so a dead object with the same name is skipped. The result is
        /// null when none matches.
        /// </summary>
        public T FindByName(string name)
        {
            foreach (T obj in gameObjects_)
            {
                if (obj.isAlive && obj.Name == name)
                    return obj;
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Clears AIupdated on every living object so each one is treated as not yet updated.
        /// </summary>
        public void Refresh()
        {
            foreach (T obj in gameObjects_)
                if (obj.isAlive)
                    obj.AIupdated = false;

        }
        #region [ operator casting to GameObjectList<GameObject> ]
        public static explicit operator GameObjectList<GameObject>(GameObjectList<T> g)
        {
            // Builds a new list over the same objects, with the same slots queued as free and
            // without death-event forwarding.
            GameObjectList<GameObject> n = new GameObjectList<GameObject>(g.MAX_OBJECTS);

            // Free status is copied slot by slot in array order. The new queue can therefore
            // differ in order from g's queue.
            for (int i = 0; i < g.MAX_OBJECTS; i++)
            {
                n.gameObjects_[i] = (GameObject)g.gameObjects_[i];
                if (g.freeObjects_.Contains(g.gameObjects_[i]))
                    n.freeObjects_.Enqueue(n.gameObjects_[i]);
            }
            return n;
        }
        #endregion

        #region [ properties]
        public T[] GameObjects
        {
            get { return gameObjects_; }
        }
        /// <summary>
        /// Counts objects handed out rather than alive. For example, a capacity of 100 with 97 free
        /// gives 3.
        /// </summary>
        public int Count
        {
            get
            {
                return MAX_OBJECTS - freeObjects_.Count;
            }
        }

        #endregion

        #region [ Event Handling ]
        public delegate void DeathHandler(GameObject obj,GameObject src);
        #endregion
    }


}
