using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen.Graphics;

namespace GameEngine
{
    /// <summary>
    /// The plan: As with Graphics.Vertex & Graphics.VertexPosCol I do not want to create a wrapper class for this (Which would also be sent as a parameter)
    /// instead we just set up a new struct and then you can make use of the abilities of the others.
    /// </summary>
    public struct VertexCubeDT
    {
        #region Fields
        public Vector3 position;

        public Vector3 normal;

        public Vector4 colour;

        public Vector2 texture;

        /// <summary>
        /// The fourth vector is bound to the Tangent vertex usage, so the shader reads it from that
        /// input.
        /// </summary>
        [VertexElement(VertexElementUsage.Tangent)]
        public Vector4 UseColorUseTextureInstanceN;
        #endregion

        public VertexCubeDT(uint verticeID, Vector3 normal, Color color, Vector2 tex)
        {
            this.position = GetVerticeByID(verticeID);
            this.normal = normal;
            this.colour = color.ToVector4();
            this.texture = tex;
            // Every vertex made here starts with (1, 0, 0, -1) in this slot.
            this.UseColorUseTextureInstanceN = new Vector4(1.0f, 0.0f, 0.0f, -1.0f);
        }

        /// <summary>
        /// Corners of a cube of edge 1 centred on the origin. IDs 0-3 are the z = -0.5 face and 4-7
        /// the z = +0.5 face, in the same x/y order, so ID n + 4 mirrors ID n across z. For
        /// example, 2 gives (0.5, 0.5, -0.5) and 6 gives (0.5, 0.5, 0.5).
        /// </summary>
        private static Vector3 GetVerticeByID(uint verticeID) 
        {
            switch (verticeID)
            {
                case 0:
                    return new Vector3(-0.5f, -0.5f, -0.5f);
                case 1:
                    return new Vector3(-0.5f, 0.5f, -0.5f);
                case 2:
                    return new Vector3(0.5f, 0.5f, -0.5f);
                case 3:
                    return new Vector3(0.5f, -0.5f, -0.5f);
                case 4:
                    return new Vector3(-0.5f, -0.5f, 0.5f);
                case 5:
                    return new Vector3(-0.5f, 0.5f, 0.5f);
                case 6:
                    return new Vector3(0.5f, 0.5f, 0.5f);
                case 7:
                    return new Vector3(0.5f, -0.5f, 0.5f);
                // Any ID above 7 puts the vertex at the origin instead of throwing.
                default:
                    return Vector3.Zero;
            }
        }
    }
}
