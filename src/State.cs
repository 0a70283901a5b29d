/*
 * Base class for states: it holds its StateContext and offers empty Update and Draw hooks for
 * subclasses to override.
 */
using ThirtySevenDaysToDie;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace ThirtySevenDaysToDie
{
    public class State
    {
        public StateContext Context;

        public State() { }

        public State(StateContext context)
        {
            Context = context;
        }

        public virtual void Update(GameTime time) { }

        public virtual void Draw(SpriteBatch batch) { }
    }
}
