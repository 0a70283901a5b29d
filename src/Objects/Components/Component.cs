/*
 * Base class for the named parts that make up a game object. Each part keeps its name, the object
 * that owns it and an enabled flag, and must supply its own update, draw and dispose steps.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ThirtySevenDaysToDie.Objects.Components
{
    public abstract class Component
    {
        protected string name_;
        /// <summary>
        /// The owning object, fixed when the component is built; the accessor below exposes it
        /// read-only.
        /// </summary>
        protected GameObject gameObject_;
        protected bool enabled_ = true;

        public Component(string name, GameObject gameObject)
        {
            name_ = name;
            gameObject_ = gameObject;
        }

        //
        // Accessors
        //

        public string Name { get { return name_; } }
        public GameObject GameObject { get { return gameObject_; } }
        public bool Enabled { get { return enabled_; } set { enabled_ = value; } }

        //
        // Functionality
        //

        public abstract void Update(GameTime time);
        public abstract void Draw(SpriteBatch batch);
        public abstract void Dispose();
    }
}
