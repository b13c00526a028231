/*
 * Supplies the CubeCorners shader to the model renderer. BeginGeometry returns the same instance
 * for every geometry, BeginModel returns null and EndModel does nothing. SetColor writes the
 * corner color onto that shared instance, so it applies to whatever is drawn with it afterwards.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen;
using Xen.Ex;
using Xen.Ex.Graphics;
using Xen.Ex.Graphics.Content;
using Xen.Ex.Material;
using GameEngine.Shaders;

namespace GameEngine
{
    public class CornerSh : IModelShaderProvider
    {
        Shaders.CubeCorners shader;

        public CornerSh()
        {
            shader = new Shaders.CubeCorners();
        }

        public void SetColor(Vector4 color)
        {
            shader.CornersColor = color;
        }

        public Xen.Graphics.IShader BeginGeometry(Xen.DrawState state, GeometryData geometry)
        {
            return shader;
        }

        public Xen.Graphics.IShader BeginModel(Xen.DrawState state, MaterialLightCollection lights)
        {
            return null;
        }

        public void EndModel(Xen.DrawState state)
        {
            
        }
    }
}
