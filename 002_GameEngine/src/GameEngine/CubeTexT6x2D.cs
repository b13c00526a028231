/*
 * Builds a unit cube centred on the origin from six separately drawn quads, each with its own
 * vertex and index buffer and its own material shader. VertexCubeT6x2D turns eight corner IDs into
 * positions. GeometryCubeFaceT2D picks four of those corners for each CubeMapFace, in bottom-left,
 * top-left, top-right, bottom-right order, and keeps that array on the CPU so colours and texture
 * coordinates can be edited and flagged dirty. CubeTexT6x2D owns the six faces and shaders,
 * indexed by the CubeMapFace value. It keeps a scale-rotate-translate world matrix that is
 * refreshed during culling, and draws all six faces under pushed render and world state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen;
using Xen.Ex.Material;
using Xen.Graphics;

namespace GameEngine
{
    /*
     * This class was created with Xen classes: Vertices
     * Whith Indices as IIndices types.
     * Difference between lib-defined "Vertices" and this is:
     * vertex type is specified by user (shorts, int, etc with custom vertex declarations)
     * 
     * 
     *  1 -------- 2
     *  |          |
     *  |    z     |
     *  0 -------- 3
     */
    public struct VertexCubeT6x2D
    {
        /// <summary>
        /// Each vertex carries a position, a normal, an RGBA colour as floats in 0..1 (converted
        /// with Color.ToVector4), and a texture coordinate.
        /// </summary>
        public Vector3 position;
        public Vector3 normal;
        public Vector4 colour;
        public Vector2 texture;

        /// <summary>
        /// Takes a corner ID rather than a position; an ID outside 0..7 puts the vertex at the
        /// origin.
        /// </summary>
        public VertexCubeT6x2D(
            uint verticeID,
            Vector3 normal,
            Color color,
            Vector2 tex)
        {
            position = GetVerticeByID(verticeID);
            this.normal = normal;
            colour = color.ToVector4();
            texture = tex;
        }

        /// <summary>
        /// IDs 0..3 are the corners at z = -0.5 and IDs 4..7 the corners at z = +0.5. Each group
        /// runs bottom-left, top-left, top-right, bottom-right as in the diagram, so ID 6 is (0.5,
        /// 0.5, 0.5). The half-size of 0.5 gives a cube of side 1.
        /// </summary>
        private static Vector3 GetVerticeByID(uint verticeID)
        {
            const float FACE_DISTANCE = 0.5f;
            const float xOffset = FACE_DISTANCE;
            const float yOffset = FACE_DISTANCE;
            const float zOffset = FACE_DISTANCE;

            switch (verticeID)
            {
                case 0: return new Vector3(-xOffset, -yOffset, -zOffset);
                case 1: return new Vector3(-xOffset, yOffset, -zOffset);
                case 2: return new Vector3(xOffset, yOffset, -zOffset);
                case 3: return new Vector3(xOffset, -yOffset, -zOffset);
                case 4: return new Vector3(-xOffset, -yOffset, zOffset);
                case 5: return new Vector3(-xOffset, yOffset, zOffset);
                case 6: return new Vector3(xOffset, yOffset, zOffset);
                case 7: return new Vector3(xOffset, -yOffset, zOffset);
                // An unknown ID falls back to the origin instead of throwing.
                default:  return Vector3.Zero;
            }
        }

    }

    /// <summary>
    /// Represents the face of a cube.
    /// </summary>
    public class GeometryCubeFaceT2D : IDraw, ICullable, System.IDisposable
    {
        /// <summary>
        /// The verticies stored within this <see cref="Vertices&lt;T&gt;"/>.
        /// </summary>
        public IVertices vertices;
        /// <summary>
        /// Holds indices 0,1,2 then 0,2,3. These form the triangles bottom-left/top-left/top-right
        /// and bottom-left/top-right/bottom-right, which together cover the quad.
        /// </summary>
        private IIndices indices;

        /// <summary>
        /// CPU copy of the four vertices: slot 0 is bottom-left, 1 top-left, 2 top-right and 3
        /// bottom-right. Every setter below writes into these slots and then calls SetDirty.
        /// </summary>
        public VertexCubeT6x2D[] vertexData;

        /// <summary>
        /// Static builder that fills the three instance fields through ref. Each face takes the
        /// four corners lying on its side, a unit normal along its axis and its own starting
        /// colour. Texture coordinates put (0,0) at top-left and (1,1) at bottom-right, so V grows
        /// downwards.
        /// </summary>
        private static void CreateVertexData(CubeMapFace cubeFace,
            ref VertexCubeT6x2D[] vertexData,
            ref IVertices vertices,
            ref IIndices indices)
        {
            VertexCubeT6x2D BottomLeftVertex;
            VertexCubeT6x2D TopLeftVertex;
            VertexCubeT6x2D TopRightVertex;
            VertexCubeT6x2D BottomRightVertex;

            switch (cubeFace)
            {
                case CubeMapFace.PositiveX:
                {
                    BottomLeftVertex = new VertexCubeT6x2D(7, Vector3.UnitX, Color.Red, Vector2.UnitY);
                    TopLeftVertex = new VertexCubeT6x2D(6, Vector3.UnitX, Color.Red, Vector2.Zero);
                    TopRightVertex = new VertexCubeT6x2D(2, Vector3.UnitX, Color.Red, Vector2.UnitX);
                    BottomRightVertex = new VertexCubeT6x2D(3, Vector3.UnitX, Color.Red, Vector2.One);
                } break;

                case CubeMapFace.NegativeX:
                {
                    BottomLeftVertex = new VertexCubeT6x2D(0, -Vector3.UnitX, Color.Yellow, Vector2.UnitY);
                    TopLeftVertex = new VertexCubeT6x2D(1, -Vector3.UnitX, Color.Yellow, Vector2.Zero);
                    TopRightVertex = new VertexCubeT6x2D(5, -Vector3.UnitX, Color.Yellow, Vector2.UnitX);
                    BottomRightVertex = new VertexCubeT6x2D(4, -Vector3.UnitX, Color.Yellow, Vector2.One);
                } break;

                case CubeMapFace.PositiveY:
                {
                    BottomLeftVertex = new VertexCubeT6x2D(5, Vector3.UnitY, Color.Blue, Vector2.UnitY);
                    TopLeftVertex = new VertexCubeT6x2D(1, Vector3.UnitY, Color.Blue, Vector2.Zero);
                    TopRightVertex = new VertexCubeT6x2D(2, Vector3.UnitY, Color.Blue, Vector2.UnitX);
                    BottomRightVertex = new VertexCubeT6x2D(6, Vector3.UnitY, Color.Blue, Vector2.One);
                } break;

                case CubeMapFace.NegativeY:
                {
                    BottomLeftVertex = new VertexCubeT6x2D(0, -Vector3.UnitY, Color.Orange, Vector2.UnitY);
                    TopLeftVertex = new VertexCubeT6x2D(4, -Vector3.UnitY, Color.Orange, Vector2.Zero);
                    TopRightVertex = new VertexCubeT6x2D(7, -Vector3.UnitY, Color.Orange, Vector2.UnitX);
                    BottomRightVertex = new VertexCubeT6x2D(3, -Vector3.UnitY, Color.Orange, Vector2.One);
                } break;

                case CubeMapFace.PositiveZ:
                {
                    BottomLeftVertex = new VertexCubeT6x2D(4, Vector3.UnitZ, Color.Green, Vector2.UnitY);
                    TopLeftVertex = new VertexCubeT6x2D(5, Vector3.UnitZ, Color.Green, Vector2.Zero);
                    TopRightVertex = new VertexCubeT6x2D(6, Vector3.UnitZ, Color.Green, Vector2.UnitX);
                    BottomRightVertex = new VertexCubeT6x2D(7, Vector3.UnitZ, Color.Green, Vector2.One);
                } break;

                case CubeMapFace.NegativeZ:
                {
                    BottomLeftVertex = new VertexCubeT6x2D(3, -Vector3.UnitZ, Color.White, Vector2.UnitY);
                    TopLeftVertex = new VertexCubeT6x2D(2, -Vector3.UnitZ, Color.White, Vector2.Zero);
                    TopRightVertex = new VertexCubeT6x2D(1, -Vector3.UnitZ, Color.White, Vector2.UnitX);
                    BottomRightVertex = new VertexCubeT6x2D(0, -Vector3.UnitZ, Color.White, Vector2.One);
                } break;

                default:
                    // Only the six CubeMapFace values are handled; any other value stops
                    // construction here.
                    throw new System.Exception("This should not happen");
            }
            vertexData = new[] {
                                    BottomLeftVertex,
                                    TopLeftVertex,
                                    TopRightVertex,
                                    BottomRightVertex
                                };
            vertices = new Vertices<VertexCubeT6x2D>(vertexData);   //на GPU
            indices = new Indices<ushort>(new[] { (ushort)0, (ushort)1, (ushort)2, (ushort)0, (ushort)2, (ushort)3 });  //на GPU

        }

        public void SetVertexColors(Color colorBottomLeft, Color colorTopLeft, Color colorTopRight, Color colorBottomRight)
        {            
            vertexData[0].colour = colorBottomLeft.ToVector4();
            vertexData[1].colour = colorTopLeft.ToVector4();
            vertexData[2].colour = colorTopRight.ToVector4();
            vertexData[3].colour = colorBottomRight.ToVector4();
            // SetDirty flags the vertex buffer after vertexData has changed; all three setters end
            // this way.
            vertices.SetDirty();
        }
        public void SetVertexSameColor(Color color)
        {
            Vector4 vertexColor = color.ToVector4();
            vertexData[0].colour = vertexColor;
            vertexData[1].colour = vertexColor;
            vertexData[2].colour = vertexColor;
            vertexData[3].colour = vertexColor;
            vertices.SetDirty();
        }
        /// <summary>
        /// Maps a sub-rectangle of the texture onto the face, keeping the corner orientation of the
        /// default 0..1 mapping. For example, offset (0.25, 0.5) and size (0.25, 0.5) give
        /// bottom-left (0.25, 1), top-left (0.25, 0.5), top-right (0.5, 0.5) and bottom-right (0.5,
        /// 1).
        /// </summary>
        public void SetTexture(Vector2 cropOffset, Vector2 cropSize)
        {
            vertexData[0].texture = new Vector2(cropOffset.X, cropOffset.Y + cropSize.Y);
            vertexData[1].texture = new Vector2(cropOffset.X, cropOffset.Y);
            vertexData[2].texture = new Vector2(cropOffset.X + cropSize.X, cropOffset.Y);
            vertexData[3].texture = cropOffset + cropSize;
            vertices.SetDirty();
        }

        public GeometryCubeFaceT2D(CubeMapFace cubeFace)
        {
            CreateVertexData(cubeFace, ref vertexData, ref vertices, ref indices);
            // The buffer is marked dynamic; the colour and texture setters rewrite its data after
            // creation.
            vertices.ResourceUsage = ResourceUsage.Dynamic;
        }

        #region event_handlers

        public void Draw(DrawState state)
        {
            vertices.Draw(state, indices, PrimitiveType.TriangleList);
        }

        /// <summary>
        /// Always passes. CubeTexT6x2D draws its faces directly and does its own culling with a box
        /// test.
        /// </summary>
        public bool CullTest(ICuller culler)
        {
            return true;
        }

        public void Dispose()
        {
            vertices.Dispose();
            indices.Dispose();
        }

        #endregion
    }


    public class CubeTexT6x2D : GameObjectDrawable3D
    {
        /// <summary>
        /// Both arrays have six entries indexed by (uint)CubeMapFace, so face i is always drawn
        /// with shader i. A face value outside 0..5 makes the public methods throw
        /// IndexOutOfRangeException.
        /// </summary>
        GeometryCubeFaceT2D[] cubeFaces;
        MaterialShader[] cubeShaders;
        /// <summary>
        /// World matrix used by Draw. It is set in the constructor and rebuilt by every CullTest
        /// from the inherited Scale, Orientation and Position, so changes to those appear only
        /// after the next cull test.
        /// </summary>
        Matrix worldMatrix;
        public bool AlphaEnabled;

        public bool DepthTestEnabled;

        /// <summary>
        /// Each shader starts with vertex colours on and its own linear, anisotropic sampler, but
        /// no texture map. The cube starts at the origin, unrotated, and scaled by scale_.
        /// </summary>
        public CubeTexT6x2D(Vector3 scale_)
        {
            cubeFaces = new GeometryCubeFaceT2D[6];
            cubeShaders = new MaterialShader[6];
            for (uint i = 0; i < 6; i++)
            {
                cubeFaces[i] = new GeometryCubeFaceT2D((CubeMapFace)i);
                cubeShaders[i] = new MaterialShader();
                cubeShaders[i].UseVertexColour = true;
                TextureSamplerState sampler = new TextureSamplerState();
                sampler.Filter = TextureFilter.Linear;
                sampler.MaxAnisotropy = 8;
                sampler.MaxMipmapLevel = sampler.MaxAnisotropy;
                cubeShaders[i].Textures = new MaterialTextures();
                cubeShaders[i].Textures.TextureMapSampler = sampler;
            }
            AlphaEnabled = false;
            DepthTestEnabled = true;
            Position = Vector3.Zero;
            Orientation = Quaternion.Identity;
            Scale = scale_;
            worldMatrix = Matrix.CreateScale(Scale) * Matrix.CreateFromQuaternion(Orientation) * Matrix.CreateTranslation(Position);
        }

        /// <summary>
        /// Shared by every cube: alpha blending, with default raster, stencil and depth states.
        /// </summary>
        static DeviceRenderState alphaRenderState = new DeviceRenderState(AlphaBlendState.Alpha, new RasterState(), new StencilState(), new DepthState());

        #region event_handlers
        /// <summary>
        /// Texture maps are only detached, not disposed; they were handed in by the caller through
        /// SetTexture.
        /// </summary>
        public override void Dispose()
        {
            for (int i = 0; i < 6; i++)
            {
                cubeFaces[i].Dispose();
                cubeShaders[i].Textures.TextureMap = null;
            }
        }

        public void RemoveTexture(CubeMapFace cubeFace_) 
        {
            cubeShaders[(uint)cubeFace_].Textures.TextureMap = null;
        }

        /// <summary>
        /// Changes only the face's shader texture; the face keeps its current texture coordinates.
        /// </summary>
        public void SetTexture(CubeMapFace cubeFace_, ref Texture2D texture)
        {
            cubeShaders[(uint)cubeFace_].Textures.TextureMap = texture;
        }
        public void SetTexture(CubeMapFace cubeFace_, ref Texture2D texture, Vector2 cropOffset, Vector2 cropSize)
        {
            cubeShaders[(uint)cubeFace_].Textures.TextureMap = texture;
            cubeFaces[(uint)cubeFace_].SetTexture(cropOffset, cropSize);
        }
        public void SetTextureCoordinates(CubeMapFace cubeFace_, Vector2 cropOffset, Vector2 cropSize)
        {
            cubeFaces[(uint)cubeFace_].SetTexture(cropOffset, cropSize);
        }

        public void SetFaceColor(CubeMapFace cubeFace_, Color color)
        {
            cubeFaces[(uint)cubeFace_].SetVertexSameColor(color);
        }
        public void SetFaceVertexColors(CubeMapFace cubeFace_, Color colorBottomLeft, Color colorTopLeft, Color colorTopRight, Color colorBottomRight)
        {
            cubeFaces[(uint)cubeFace_].SetVertexColors(colorBottomLeft, colorTopLeft, colorTopRight, colorBottomRight);
        }
        public void SetAllFacesColor(Color color)
        {
            cubeFaces[0].SetVertexSameColor(color);
            cubeFaces[1].SetVertexSameColor(color);
            cubeFaces[2].SetVertexSameColor(color);
            cubeFaces[3].SetVertexSameColor(color);
            cubeFaces[4].SetVertexSameColor(color);
            cubeFaces[5].SetVertexSameColor(color);
        }
        public void SetAllFacesVertexColors(Color colorBottomLeft, Color colorTopLeft, Color colorTopRight, Color colorBottomRight)
        {
            cubeFaces[0].SetVertexColors(colorBottomLeft, colorTopLeft, colorTopRight, colorBottomRight);
            cubeFaces[1].SetVertexColors(colorBottomLeft, colorTopLeft, colorTopRight, colorBottomRight);
            cubeFaces[2].SetVertexColors(colorBottomLeft, colorTopLeft, colorTopRight, colorBottomRight);
            cubeFaces[3].SetVertexColors(colorBottomLeft, colorTopLeft, colorTopRight, colorBottomRight);
            cubeFaces[4].SetVertexColors(colorBottomLeft, colorTopLeft, colorTopRight, colorBottomRight);
            cubeFaces[5].SetVertexColors(colorBottomLeft, colorTopLeft, colorTopRight, colorBottomRight);
        }



        /// <summary>
        /// With vertex colour off, the shader stops using the per-vertex colours. The colours stay
        /// stored in the face and return with EnableFaceColors.
        /// </summary>
        public void DisableFaceColors(CubeMapFace cubeFace_)
        {
            cubeShaders[(uint)cubeFace_].UseVertexColour = false;
        }
        public void DisableAllFacesColors()
        {
            cubeShaders[0].UseVertexColour = false;
            cubeShaders[1].UseVertexColour = false;
            cubeShaders[2].UseVertexColour = false;
            cubeShaders[3].UseVertexColour = false;
            cubeShaders[4].UseVertexColour = false;
            cubeShaders[5].UseVertexColour = false;
        }
        public void EnableFaceColors(CubeMapFace cubeFace_)
        {
            cubeShaders[(uint)cubeFace_].UseVertexColour = true;
        }
        public void EnableAllFacesColors()
        {
            cubeShaders[0].UseVertexColour = true;
            cubeShaders[1].UseVertexColour = true;
            cubeShaders[2].UseVertexColour = true;
            cubeShaders[3].UseVertexColour = true;
            cubeShaders[4].UseVertexColour = true;
            cubeShaders[5].UseVertexColour = true;
        }

        /// <summary>
        /// Render state is pushed before the depth function is changed, so the Always comparison
        /// lasts only until the final Pop. The world matrix push and pop are nested inside and must
        /// stay paired. Each face is drawn with its own shader, in CubeMapFace order.
        /// </summary>
        public override void Draw(DrawState state)
        {
            if (AlphaEnabled)
            {
                state.RenderState.Push(ref alphaRenderState);
            }
            else
            {
                state.RenderState.Push();
            }
            if (!DepthTestEnabled)
            {
                state.RenderState.CurrentDepthState.DepthTestFunction = CompareFunction.Always;
            }
            state.WorldMatrix.Push(ref worldMatrix);
            for (uint i = 0; i < 6; i++)
            {
                state.Shader.Set(cubeShaders[i]);
                cubeFaces[i].Draw(state);
            }
            state.WorldMatrix.Pop();
            state.RenderState.Pop();
        }

        /// <summary>
        /// Gives the same result as the constructor's Scale * Rotation * Translation. The
        /// translation matrix only adds Position in the last row, so writing Translation onto Scale
        /// * Rotation is equivalent. For example, scale (2,2,2), identity rotation and position
        /// (1,0,0) give diag(2,2,2) with translation (1,0,0).
        /// </summary>
        private void UpdateWorldMatrix()
        {
            Matrix.CreateScale(ref Scale, out worldMatrix);
            Matrix.CreateFromQuaternion(ref Orientation, out Matrix tempMatrix); //перевод из кватерниона в матрицу
            Matrix.Multiply(ref worldMatrix, ref tempMatrix, out worldMatrix);
            worldMatrix.Translation = Position;
        }



        /// <summary>
        /// Refreshes the world matrix, then tests the local box from -1 to 1 transformed by it; the
        /// base test must pass as well. The culler must implement ICullPrimitive, or the cast
        /// throws InvalidCastException.
        /// </summary>
        public override bool CullTest(ICuller culler)
        {
            UpdateWorldMatrix();
            return ((ICullPrimitive)culler).TestWorldBox(-Vector3.One, Vector3.One, ref worldMatrix) && base.CullTest(culler);
        }

        #endregion
    }  
}
