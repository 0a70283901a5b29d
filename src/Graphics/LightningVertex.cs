using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ThirtySevenDaysToDie.Graphics
{
    /// <summary>
    /// This layout must match the effect's vertex input. The second texture-coordinate channel
    /// (usage index 1) carries the colour gradient.
    /// </summary>
    struct LightningVertex : IVertexType
    {
        /// <summary>
        /// Size of vertex in bytes
        /// </summary>
        public const int SizeInBytes = 28;

        /// <summary>
        /// Position of vertex
        /// </summary>
        public Vector3 Position;

        /// <summary>
        /// Texture coordinates of vertex
        /// </summary>
        public Vector2 TextureCoordinates;

        /// <summary>
        /// Color Gradient of vertex
        /// </summary>
        public Vector2 ColorGradient;

        /// <summary>
        /// Vertex elements specifying the layout of each vertex
        /// </summary>
        public static readonly VertexElement[] VertexElements = new[]
        { 
            new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
            new VertexElement(12, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0),
            new VertexElement(20, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 1)
        };

        /// <summary>
        /// Returns vertex declaration of vertex
        /// </summary>
        public VertexDeclaration VertexDeclaration
        {
            // A new declaration is created on every access, so callers doing this per draw
            // allocate each time.
            get { return new VertexDeclaration(VertexElements); }
        }
    }
}
