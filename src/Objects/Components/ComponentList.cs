/*
 * Holds one game object's components and defers every addition and removal until the next Update,
 * so the active list never changes during a frame. Update first applies the pending adds and then
 * the pending removals, updates each active component, then copies the physics position and
 * rotation to the graphics part and lets the AI steer the physics. The last physics, graphics and
 * AI components added are cached as shortcuts, and the physics one forwards movement-complete
 * events to the AI. Names identify components, so only one component per name is accepted.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ThirtySevenDaysToDie.Objects.Components
{
    /// <summary>
    /// Contains a list of components and provides helper methods to manage them
    /// 
    /// makes code more elegant, easier to read
    /// </summary>
    public class ComponentList<T>
    where T : GameObject, new() 
    {
        /// <summary>
        /// Active components; only these are updated, drawn and disposed.
        /// </summary>
        List<Component> components_ = new List<Component>(10);

        /// <summary>
        /// Pending changes, applied at the start of the next Update.
        /// </summary>
        List<Component> toAdd_ = new List<Component>();
        List<Component> toRemove_ = new List<Component>();

        // hot cache the components
        private PhysicsComponent physicsComponent_ = null;
        private GraphicsComponent graphicsComponent_ = null;
        private AIComponent<T> aiComponent_ = null;

        // public accessors for the components
        public PhysicsComponent PhysicsComponent { get { return physicsComponent_; } }
        public GraphicsComponent GraphicsComponent { get { return graphicsComponent_; } }
        public AIComponent<T> AIComponent {get { return  aiComponent_; } }
        

        /// <summary>
        /// GetComponent also sees pending additions, so adding "gun" twice before an Update keeps
        /// only the first.
        /// </summary>
        public void Add(Component c)
        {
            // no duplicate components
            if (GetComponent(c.Name) != null)
            {
                return;
            }

            toAdd_.Add(c);
            // The shortcut is set at once, so the cached accessors point to the new component
            // before it enters the active list.
            AddShortcut(c);
        }

        /// <summary>
        /// Only active components can be removed; one still pending addition is not found here, so
        /// the call does nothing.
        /// </summary>
        public void Remove(Component c)
        {
            // no need to remove what we dont actually have D:
            if (FindComponent(components_,c.Name) == null)
            {
                return;
            }
            
            toRemove_.Add(c);
        }

        public void Remove(string name)
        {
            Component c = FindComponent(components_, name);
            // no need to remove what we dont actually have D:
            if ( c == null)
            {
                return;
            }

            toRemove_.Add(c);
        }

        /// <summary>
        /// Shortcut fields are not touched here and keep their last components.
        /// </summary>
        public void Clear()
        {
            toAdd_.Clear();
            toRemove_.Clear();
            components_.Clear();
        }

        public void Update(GameTime time, bool dying)
        {
            // add pending additions
            int i = 0,j;
            // The count is taken before the loop, and RemoveRange then drops exactly the entries
            // that were applied.
            for(j = toAdd_.Count;i != j; ++i)
            {
                Component c = toAdd_[i];
                components_.Add(c);
            }
            // Additions come before removals, so a component queued for both in one frame ends up
            // removed.
            toAdd_.RemoveRange(0, j);

            // remove pending deletions
            for(i = 0, j = toRemove_.Count;i != j; ++i)
            {
                Component c = toRemove_[i];
                components_.Remove(c);
            }
            toRemove_.RemoveRange(0, j);

            // update all components
            for (i = 0; i < components_.Count; ++i)
            {
                components_[i].Update(time);
            }

            // sync graphics and do some AI calculations
            Update_Graphics();
            // Graphics is synced after the component updates, so it draws the physics state of
            // this frame.
            Update_AI(dying);
        }

        /// <summary>
        /// Check for component shortcuts
        /// </summary>
        /// <param name="c"></param>
        public void AddShortcut(Component c)
        {
            if (c is PhysicsComponent)
            {
                physicsComponent_ = (PhysicsComponent)c;
                // Each physics component that passes through here gets its own subscription.
                physicsComponent_.OnMovComplete += new PhysicsComponent.MovementCompleteHandler(physicsComponent__OnMovComplete);
            }
            else if (c is GraphicsComponent)
            {
                graphicsComponent_ = (GraphicsComponent)c;
            }
            else if (c is AIComponent<T>)
            {
                // Only an AI component whose type parameter matches T is cached; any other AI
                // component stays in the list but is never steered or notified.
                aiComponent_ = (AIComponent<T>)c;
            }
        }

        void physicsComponent__OnMovComplete()
        {
            if (aiComponent_ != null)
            {
                aiComponent_.MoveCompleted();
            }
        }

        private void Update_Graphics()
        {
            if (PhysicsComponent != null && GraphicsComponent != null)
            {
                GraphicsComponent.SetTransform(PhysicsComponent.Position,
                    PhysicsComponent.Rotation);
            }
        }

        /// <summary>
        /// While dying, the AI no longer steers, so the physics keeps whatever movement it already
        /// has.
        /// </summary>
        private void Update_AI(bool dying)
        {
            // make sure we are actually on our final death trajectory
            if (dying)
            {
                return;
            }

            PhysicsComponent Physics = PhysicsComponent;
            AIComponent<T> AI = AIComponent;

            // find target we should be pointed towards if we have
            // no target we don't need to rotate to face anything
            if (Physics != null && AI != null && 
                AI.DestinationExists && !AI.isPaused)
            {
                // Runs every frame while a destination exists and the AI is not paused, so the
                // physics is sent to that point again each frame.
                Physics.MoveToPoint(AI.Destination);
            }
        }

        /// <summary>
        /// Pending additions are not drawn until the next Update moves them into the active list.
        /// </summary>
        public void Draw(SpriteBatch batch)
        {
            foreach (Component c in components_)
            {
                c.Draw(batch);
            }
        }

        public void Dispose()
        {
            foreach (Component c in components_)
            {
                c.Dispose();
            }
        }

        /// <summary>
        /// A name that is active but queued for removal counts as absent. For example, "gun" in
        /// both lists returns null, so a new "gun" can be added that frame.
        /// </summary>
        public Component GetComponent(string name)
        {
            Component c = FindComponent(components_, name);
            if (c != null)
            {
                if (ComponentExists(toRemove_, name))
                {
                    return null;
                }
                return c;
            }
            
            return FindComponent(toAdd_, name);
        }

        private static bool ComponentExists(List<Component> list, string name)
        {
            foreach (Component c in list)
            {
                if (c.Name == name)
                {
                    return true;
                }
            }
            return false;
        }

        private static Component FindComponent(List<Component> list, string name)
        {
            foreach (Component c in list)
            {
                if (c.Name == name)
                {
                    return c;
                }
            }
            return null;
        }
    }
}
