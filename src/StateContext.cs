/*
 * Holds one current State and forwards Update and Draw to it. SetState swaps the target, which
 * takes effect on the next forwarded call. A null state makes the next Update or Draw throw
 * NullReferenceException.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace ThirtySevenDaysToDie {
    public class StateContext {
        protected State currentState_;

        public StateContext(State initialState) {
            this.currentState_ = initialState;
        }

        public virtual void Update(GameTime time) {
            this.currentState_.Update(time);
        }

        public virtual void Draw(SpriteBatch batch) {
            this.currentState_.Draw(batch);
        }

        public void SetState(State state) {
            this.currentState_ = state;
        }
    }
}
