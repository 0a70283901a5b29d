/*
 * Turns a wiki entry into an info pane near the lower-right corner. The pane shows a background,
 * the entry's image (static or animated), its name and its word-wrapped description, all tinted
 * mid-grey. The static Initialize must run before any instance is built, because the constructor
 * reads the pane and image rectangles it computes. The constructor picks a texture resource by
 * asset family and loads the sprite. Update advances the animation, Draw renders, and Release
 * hands the sprite back to the same resource.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ThirtySevenDaysToDie.UI;
using ThirtySevenDaysToDie.Graphics;
using ThirtySevenDaysToDie;
using ThirtySevenDaysToDie.Resources;

namespace Storyline
{
    public class DrawableWEItem : WEItem
    {
        private const int PANE_RIGHT = 10;
        private const int PANE_BOTTOM = 10;

        private const int PANE_WIDTH = 400;
        private const int PANE_HEIGHT = 400;

        private const int TOP = 20;

        private const int IMAGE_LEFT = 20;
        private const int IMAGE_SIZE_X = 100;
        private const int IMAGE_SIZE_Y = 100;

        private const int TITLE_LEFT = 20;

        private static Texture2D pane_;
        private static Rectangle rPane_;
        private static Rectangle rImage_;
        private static Color cFade_ = new Color(0.5f, 0.5f, 0.5f);

        private AnimatingSprite aSprite_;
        private Texture2D sprite_;

        private Vector2 titleSize_;
        private Vector2 titleLocation_;
        private Vector2 textLocation_;

        private TextureResource tr_;

        private string wrappedText_;

        public static void Initialize()
        {
            pane_ = GlobalData.ContentManager.Load<Texture2D>("Misc/WikiPane");
            // The pane's right and bottom edges sit PANE_RIGHT and PANE_BOTTOM inside the safe
            // area. For example, a screen 1280 wide with safe-area X of 64 gives X = 1280 - 64 -
            // 10 - 400 = 806.
            rPane_ = new Rectangle((int)(GlobalData.ScreenSize.X - UIData.SAFEAREA.X - PANE_RIGHT - PANE_WIDTH), (int)(GlobalData.ScreenSize.Y - UIData.SAFEAREA.Y - PANE_BOTTOM - PANE_HEIGHT), PANE_WIDTH, PANE_HEIGHT);
            // With pane X 806, the image X is 806 + 20 + 50 = 876, and the title then starts at
            // 876 + 50 + 20 = 946. The image Y is the pane's vertical middle.
            rImage_ = new Rectangle(rPane_.X + IMAGE_LEFT + IMAGE_SIZE_X / 2, rPane_.Y + rPane_.Height/2, IMAGE_SIZE_X, IMAGE_SIZE_Y);
            
        }

        public DrawableWEItem(WEItem item) : base(item)
        {
            // Any family other than Enemies or Bosses leaves tr_ null, and the LoadAsset call
            // below then throws a NullReferenceException.
            if (assetFamily_ == "Enemies")
            {
                tr_ = EnemiesResource.getInstance;
            }
            if (assetFamily_ == "Bosses")
            {
                tr_ = BossesResource.getInstance;
            }
            sprite_ = tr_.LoadAsset(assetName_, imageName_);
            // The animation is built from the inherited frame size, frame count, offset, speed and
            // rows, and starts at once. Static entries draw sprite_ directly instead.
            if (!IsStatic)
            {
                aSprite_ = new AnimatingSprite(sprite_);
                aSprite_.BoundingBox = rImage_;
                Animation animation = new Animation(FrameSize.X, FrameSize.Y, NumberOfFrames, Offset.X, Offset.Y, Speed, Rows);
                aSprite_.Animations.Add("anim", animation);
                aSprite_.StartAnimation();
                aSprite_.color = cFade_;
            }
            int skip = 0;
            // The wrap width is the pane width less both image margins, the image width and the
            // title gap: 400 - 40 - 100 - 20 = 240. The skip value returned by reference is not
            // used.
            wrappedText_ = GlobalFunctions.WrapText(FontsResource.DialogFont, description_, rPane_.Width - IMAGE_LEFT * 2 - IMAGE_SIZE_X - TITLE_LEFT, ref skip);

            titleSize_ = FontsResource.MenuFontLarge.MeasureString(Name);
            titleLocation_ = new Vector2(rImage_.X + rImage_.Width/2 + TITLE_LEFT, rPane_.Y + TOP);
            // The description starts 20 pixels below the measured height of the title.
            textLocation_ = new Vector2(rImage_.X + rImage_.Width / 2 + TITLE_LEFT, rPane_.Y + TOP + titleSize_.Y + 20);
        }

        public void Draw(SpriteBatch batch)
        {
            batch.Draw(pane_, rPane_, cFade_);
            if (!IsStatic)
            {
                aSprite_.Draw(batch, 0);
            }
            else
            {
                batch.Draw(sprite_, rImage_, null, cFade_);
            }
            batch.DrawString(FontsResource.MenuFontLarge, Name, titleLocation_, cFade_);
            batch.DrawString(FontsResource.DialogFont, wrappedText_, textLocation_, cFade_);
        }

        public void Update(GameTime time)
        {
            if (!IsStatic)
            {
                aSprite_.Update(time);
            }
        }

        public void Release()
        {
            // Gives back one count of the asset loaded in the constructor, through the same
            // resource that loaded it.
            tr_.ReleaseObject(assetName_, 1);
        }
    }
}
