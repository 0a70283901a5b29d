/*
 * A 100-pixel by 4-pixel bar drawn by stretching one shared 1x1 white texture and tinting it
 * yellow. SetHP shows it for two seconds, after which it fades out over one second. The static
 * Init needs the graphics device and must run once before any Draw. Update drives the cycle
 * hidden, visible, fading, hidden with a millisecond counter.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ThirtySevenDaysToDie.Objects.Effect_Objects
{
    public class Healthbar
    {
        private enum State { hidden, visible, fading };

	    private const int HEIGHT = 4;
	    private const int WIDTH = 100;
	    private const int VISIBLECD = 2000;
	    private const int FADECD = 1000;

	    private static Texture2D sprite_;
	    private int hp_;
        private int hpMax_;
	    private int curWidth_;
	    private int ctr_;
        private State state_;
	    private Color cl_;
        private bool active_;

        public Healthbar()
        {
	        state_=State.hidden;
        }
        public static void Init()
        {
            sprite_ = new Texture2D(GlobalData.GraphicsDevice,1,1);
            sprite_.SetData(new Color[] { Color.White });
        }
        public void Initialize(int hpMax)
        {
            hpMax_ = hpMax;
            hp_ = hpMax;
            curWidth_ = WIDTH;
            state_ = State.hidden;
            cl_ = Color.Yellow;
            active_ = true;
        }
        public void Dispose()
        {
            active_ = false;
        }
        public void SetHP(int hp)
        {
            hp_ = hp;
            // Width is the hp ratio scaled to 0–100 and truncated. For example, 5 of 20 gives 0.25
            // × 100 = 25. Each call also resets the counter and the color, so repeated hits keep
            // the bar fully visible.
            curWidth_ = (int)(((float)hp_ / (float)hpMax_) * 100);
            state_ = State.visible;
            ctr_ = 0;
            cl_ = Color.Yellow;
        }
        public void Draw(SpriteBatch batch,Vector2 position)
        {
            if (state_ == State.hidden)
                return;
            // The left edge sits 50 pixels left of position, so a full bar is centered on it and a
            // damaged bar shrinks from the right.
            batch.Draw(sprite_, new Rectangle((int)(position.X - 50), (int)(position.Y - 2), curWidth_, 4), cl_);
        }
        public void Update(GameTime time)
        {
	        if(state_==State.hidden)
                return;
            switch(state_)
            {
	            case State.visible:
		            // The frame that reaches the limit adds no time; it only switches state.
		            if(ctr_<VISIBLECD)
		            {
                        ctr_ += time.ElapsedGameTime.Milliseconds;
		            }
		            else
		            {
			            ctr_=0;
			            state_=State.fading;
		            }

		        break;

	            case State.fading:

		            if(ctr_<FADECD)
		            {
			            ctr_+=time.ElapsedGameTime.Milliseconds;
			            // Multiplying a Color scales all channels, alpha included. At ctr_ = 250
			            // the factor is 0.75.
			            cl_ = Color.Yellow * (1- ((float)ctr_ / (float)FADECD));
		            }
		            else
		            {
			            ctr_=0;
			            state_=State.hidden;
		            }
                    break;
            }
        }
        public bool IsActive
        {
            get { return active_; }
        }

    }
}
