using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using ThirtySevenDaysToDie.Objects;
using ThirtySevenDaysToDie.Objects.Components;
using ThirtySevenDaysToDie.Camera;

namespace ThirtySevenDaysToDie.Graphics
{
    /// <summary>
    /// <see cref="Renderer"/>
    /// Class that manages the rendering process of the game. It organizes the drawing-process of all objects.
    /// </summary>
    public class Renderer
    {

        /// <summary>
        /// Main constructor of the class
        /// </summary>
        public Renderer()
        {
        }


        public void Add(GraphicsComponent gC)
        {
            
        }

        public void Draw(SpriteBatch batch)
        {
            
        }



        /// <summary>
        /// Internal list of <see cref="GraphicsComponent"/> with normal blended rendering.
        /// </summary>
        List<GraphicsComponent> normalAlphaBlendList_ = new List<GraphicsComponent>();

        /// <summary>
        /// Internal list of <see cref="GraphicsComponent"/> with normal additive rendering.
        /// </summary>
        List<GraphicsComponent> normalAdditiveList_ = new List<GraphicsComponent>();

        /// <summary>
        /// Internal list of <see cref="GraphicsComponent"/> with damaged blended rendering.
        /// </summary>
        List<GraphicsComponent> damagedList_ = new List<GraphicsComponent>();

        /// <summary>
        /// Internal list of <see cref="GraphicsComponent"/> with glowed blended rendering.
        /// </summary>
        List<GraphicsComponent> glowList_ = new List<GraphicsComponent>();
    }

}
