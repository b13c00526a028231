using System;
using System.Collections.Generic;
using System.Linq;
using Xen;
using Xen.Graphics;
using Xen.Ex.Graphics2D;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameEngine
{
    /// <summary>
    /// A cube made of 24 vertices (4 per face) and 36 indices (2 triangles per face). It either
    /// owns its buffers or, once SetInstancing is called, writes into slot instN of the shared
    /// arrays of a CubeDTInstancingDrawer.
    /// </summary>
    public class GeometryCubeDT : GameObjectDrawable3D
    {
        // The geometry of the cube is Vertexed and Indexed 
        public const int geometryVertices = 24, geometryIndices = 36;
        IVertices vertices;
        IIndices indices;

        VertexCubeDT[] vertexData;

        int[] indexData;
        
        // World matrixes for the cube
        protected Matrix[] worldMatrix;
        Matrix scaleMatrix;

        bool isInstanced = false;
        int instN = -1; //instance number
        public CubeDTInstancingDrawer instancingSystem;

        /// <summary>
        /// Creates the vertex data of the cube
        /// </summary>
        static void CreateVertexData(ref VertexCubeDT[] vertexData, ref IVertices vertices, ref int[] indexData, ref IIndices indices)
        {
            #region Cube vertexes
            // Per face, the four vertices are stored in the order bottom-left, top-left,
            // top-right, bottom-right, with texture coordinates (0,1), (0,0), (1,0), (1,1). V
            // grows downward. The face setters below rely on this order.
            vertexData = new VertexCubeDT[geometryVertices];

            // Every Vertex has different color/textcoord for each face (instead of duplicating vertexes and using the same coord/color for every face)
            // (Also using 16 vertexes instead of 24, but normal vector prevent from doing so)
            // This allow for manipulating colors at each vertex and get texture coordinates 

            // Each face is VertexCubeDT[4]
            vertexData[ 0] = new VertexCubeDT(7, Vector3.UnitX, Color.Red, Vector2.UnitY);
            vertexData[ 1] = new VertexCubeDT(6, Vector3.UnitX, Color.Red, Vector2.Zero);
            vertexData[ 2] = new VertexCubeDT(2, Vector3.UnitX, Color.Red, Vector2.UnitX);
            vertexData[ 3] = new VertexCubeDT(3, Vector3.UnitX, Color.Red, Vector2.One);

            vertexData[ 4] = new VertexCubeDT(0, -Vector3.UnitX, Color.Black, Vector2.UnitY);
            vertexData[ 5] = new VertexCubeDT(1, -Vector3.UnitX, Color.Black, Vector2.Zero);
            vertexData[ 6] = new VertexCubeDT(5, -Vector3.UnitX, Color.Black, Vector2.UnitX);
            vertexData[ 7] = new VertexCubeDT(4, -Vector3.UnitX, Color.Black, Vector2.One);

            vertexData[ 8] = new VertexCubeDT(5, Vector3.UnitY, Color.Blue, Vector2.UnitY);
            vertexData[ 9] = new VertexCubeDT(1, Vector3.UnitY, Color.Blue, Vector2.Zero);
            vertexData[10] = new VertexCubeDT(2, Vector3.UnitY, Color.Blue, Vector2.UnitX);
            vertexData[11] = new VertexCubeDT(6, Vector3.UnitY, Color.Blue, Vector2.One);

            vertexData[12] = new VertexCubeDT(0, -Vector3.UnitY, Color.Black, Vector2.UnitY);
            vertexData[13] = new VertexCubeDT(4, -Vector3.UnitY, Color.Black, Vector2.Zero);
            vertexData[14] = new VertexCubeDT(7, -Vector3.UnitY, Color.Black, Vector2.UnitX);
            vertexData[15] = new VertexCubeDT(3, -Vector3.UnitY, Color.Black, Vector2.One);

            vertexData[16] = new VertexCubeDT(4, Vector3.UnitZ, Color.Green, Vector2.UnitY);
            vertexData[17] = new VertexCubeDT(5, Vector3.UnitZ, Color.Green, Vector2.Zero);
            vertexData[18] = new VertexCubeDT(6, Vector3.UnitZ, Color.Green, Vector2.UnitX);
            vertexData[19] = new VertexCubeDT(7, Vector3.UnitZ, Color.Green, Vector2.One);

            vertexData[20] = new VertexCubeDT(3, -Vector3.UnitZ, Color.Black, Vector2.UnitY);
            vertexData[21] = new VertexCubeDT(2, -Vector3.UnitZ, Color.Black, Vector2.Zero);
            vertexData[22] = new VertexCubeDT(1, -Vector3.UnitZ, Color.Black, Vector2.UnitX);
            vertexData[23] = new VertexCubeDT(0, -Vector3.UnitZ, Color.Black, Vector2.One);

            vertices = new Vertices<VertexCubeDT>(vertexData);

            #endregion

            #region Index
            //Looks more like box side indexing but...
            indexData = new int[36]
            {
                  0,  1,  2,  0,  2,  3,
                  4,  5,  6,  4,  6,  7,
                  8,  9, 10,  8, 10, 11,
                 12, 13, 14, 12, 14, 15,
                 16, 17, 18, 16, 18, 19,
                 20, 21, 22, 20, 22, 23
            };

            // Each face is drawn as the triangles (0,1,2) and (0,2,3) of its own four vertices.
            indices = new Indices<int>(indexData);
            #endregion
        }

        /// <summary>
        /// Returns Vertex index of the first vertex of the desired cube face
        /// </summary>
        private static int GetFirstIndexOfCubeFace(CubeMapFace cubeFace)
        {
            // Each face occupies 4 consecutive vertices, in the same order as CreateVertexData.
            // Any face value not listed falls back to 0, the PositiveX face.
            int ret = 0;
            switch (cubeFace)
            {
                case CubeMapFace.PositiveX:
                    ret = 0;
                    break;
                case CubeMapFace.NegativeX:
                    ret = 4;
                    break;
                case CubeMapFace.PositiveY:
                    ret = 8;
                    break;
                case CubeMapFace.NegativeY:
                    ret = 12;
                    break;
                case CubeMapFace.PositiveZ:
                    ret = 16;
                    break;
                case CubeMapFace.NegativeZ:
                    ret = 20;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Slot offsets into the shared instancing arrays, for example instN 3 gives vertex 72,
        /// index 108 and matrix 3. They are 0 when not instanced, so the same code addresses the
        /// cube's own arrays. They read isInstanced and instN, so those must be set before calling.
        /// </summary>
        int GetInstanceVertexOffset()
        {
            if (isInstanced) return instN * geometryVertices;
            else return 0;
        }

        int GetInstanceIndexOffset()
        {
            if (isInstanced) return instN * geometryIndices;
            else return 0;
        }

        int GetInstanceMatrixOffset()
        {
            int ret = 0;
            if (isInstanced)
            {
                ret = instN;
            }

            return ret;
        }

        /// <summary>
        /// An instanced cube has no vertex buffer of its own, because SetInstancing disposes and
        /// nulls it. Only the non-instanced buffer is flagged here.
        /// </summary>
        void MarkDirty()
        {
            if (!isInstanced)
            {
                vertices.SetDirty();
            }
        }

        public GeometryCubeDT(Vector3 Scale)
        {
            CreateVertexData(ref vertexData, ref vertices, ref indexData, ref indices);
            // Dynamic because colours, flags and texture coordinates are rewritten at runtime and
            // re-uploaded through SetDirty.
            vertices.ResourceUsage = ResourceUsage.Dynamic;
            vertices.SetDirty();

            Position = Vector3.Zero;
            Orientation = Quaternion.Identity;
            this.Scale = Scale;

            worldMatrix = new Matrix[1];
            UpdateWorldMatrix();
        }

        public override void Draw(DrawState state)
        {
            vertices.Draw(state, indices, PrimitiveType.TriangleList);
        }

        public override UpdateFrequency Update(UpdateState state)
        {
            UpdateWorldMatrix();
            return base.Update(state);
        }

        /// <summary>
        /// Writes into this cube's slot. When instanced, that slot is in the drawer's shared matrix
        /// array, so the drawer sees the update without a copy.
        /// </summary>
        public void UpdateWorldMatrix()
        {
            int id = GetInstanceMatrixOffset();
            Matrix.CreateScale(ref Scale, out scaleMatrix);
            Matrix.CreateFromQuaternion(ref Orientation, out worldMatrix[id]);
            // Scale is applied before rotation. Translation is set last, so it is neither scaled
            // nor rotated.
            Matrix.Multiply(ref scaleMatrix, ref worldMatrix[id], out worldMatrix[id]);
            worldMatrix[id].Translation = Position;
        }

        public override bool CullTest(ICuller culler)
        {
            int id = GetInstanceMatrixOffset();
            // Refreshes the matrix first so culling uses this frame's position, orientation and
            // scale.
            UpdateWorldMatrix();
            // Tests the local box from -1 to 1 on each axis, transformed by the world matrix.
            return IsVisible && culler.TestWorldBox(-Vector3.One, Vector3.One, ref worldMatrix[id]);
        }

        public override void Dispose()
        {
            // Null checks are needed because an instanced cube has already disposed and nulled
            // both buffers.
            if (vertices != null)
                vertices.Dispose();
            if (indices != null)
                indices.Dispose();
        }

        /// <summary>
        /// Sets the color of a cube face on a specific vertex.
        /// </summary>
        /// <param name="cubeFace">Cube face</param>
        /// <param name="colorBottomLeft">Bottom Left corner color</param>
        /// <param name="colorTopLeft">Top Left corner color</param>
        /// <param name="colorTopRight">Top Right corner color</param>
        /// <param name="colorBottomRight">Bottom Right corner color</param>
        public void SetFaceVertexColor(CubeMapFace cubeFace, Color colorBottomLeft, Color colorTopLeft, 
                                                             Color colorTopRight, Color colorBottomRight)
        {
            int faceInitialIndex = GetFirstIndexOfCubeFace(cubeFace) + GetInstanceVertexOffset();


            vertexData[faceInitialIndex + 0].colour = colorBottomLeft.ToVector4();
            vertexData[faceInitialIndex + 1].colour = colorTopLeft.ToVector4();
            vertexData[faceInitialIndex + 2].colour = colorTopRight.ToVector4();
            vertexData[faceInitialIndex + 3].colour = colorBottomRight.ToVector4();
            MarkDirty();
        }

        /// <summary>
        /// Sets the color of a cube face.
        /// </summary>
        /// <param name="cubeFace">Cube face</param>
        /// <param name="faceColor">Color for the face</param>
        public void SetFaceColor(CubeMapFace cubeFace, Color faceColor)
        {
            int faceInitialIndex = GetFirstIndexOfCubeFace(cubeFace) + GetInstanceVertexOffset();

            Vector4 FCV = faceColor.ToVector4();
            vertexData[faceInitialIndex + 0].colour = FCV;
            vertexData[faceInitialIndex + 1].colour = FCV;
            vertexData[faceInitialIndex + 2].colour = FCV;
            vertexData[faceInitialIndex + 3].colour = FCV;
            MarkDirty();
        }

        /// <summary>
        /// Sets the color of every face of the cube
        /// </summary>
        /// <param name="color"></param>
        public void SetAllFacesColor(Color color)
        {
            int initialIndex = GetInstanceVertexOffset();

            Vector4 FCV = color.ToVector4();
            // Touches only this cube's 24 vertices, even when vertexData is the shared instancing
            // array.
            for (int i = initialIndex; i < initialIndex+geometryVertices; i++)
            {
                vertexData[i].colour = FCV;
            }
            MarkDirty();
        }
        
        /// <summary>
        /// Enables the drawing of the color for this cubeMapFace
        /// </summary>
        public void EnableFaceColor(CubeMapFace cubeFace)
        {
            int faceInitialIndex = GetFirstIndexOfCubeFace(cubeFace) + GetInstanceVertexOffset();

            vertexData[faceInitialIndex + 0].UseColorUseTextureInstanceN.X = 1;
            vertexData[faceInitialIndex + 1].UseColorUseTextureInstanceN.X = 1;
            vertexData[faceInitialIndex + 2].UseColorUseTextureInstanceN.X = 1;
            vertexData[faceInitialIndex + 3].UseColorUseTextureInstanceN.X = 1;

            MarkDirty();
        }

        public void EnableAllFacesColor()
        {
            int initialIndex = GetInstanceVertexOffset();
            for (int i = initialIndex; i < initialIndex+geometryVertices; i++)
            {
                vertexData[i].UseColorUseTextureInstanceN.X = 1;
            }

            MarkDirty();
        }

        /// <summary>
        /// Disables the drawing of the color for this cubeMapFace
        /// If texture is disabled WHITE will be drawn.
        /// </summary>
        public void DisableFaceColor(CubeMapFace cubeFace)
        {
            int faceInitialIndex = GetFirstIndexOfCubeFace(cubeFace) + GetInstanceVertexOffset();

            vertexData[faceInitialIndex + 0].UseColorUseTextureInstanceN.X = 0;
            vertexData[faceInitialIndex + 1].UseColorUseTextureInstanceN.X = 0;
            vertexData[faceInitialIndex + 2].UseColorUseTextureInstanceN.X = 0;
            vertexData[faceInitialIndex + 3].UseColorUseTextureInstanceN.X = 0;

            MarkDirty();
        }

        public void DisableAllFacesColor()
        {
            int initialIndex = GetInstanceVertexOffset();
            for (int i = initialIndex; i < initialIndex+geometryVertices; i++)
            {
                vertexData[i].UseColorUseTextureInstanceN.X = 0;
            }
            MarkDirty();
        }

        /// <summary>
        /// Sets the color of each vertex of the mesh.
        /// </summary>
        /// <remarks>
        /// This assumes top left as (0.0), which means that the corners are defined as
        /// in the following image:
        /// 
        /// [tl][tr]
        /// [bl][br]
        /// 
        /// </remarks>
        public void SetAllFacesVertexColors(Color colorBottomLeft, Color colorTopLeft, 
                                            Color colorTopRight, Color colorBottomRight)
        {
            SetFaceVertexColor(CubeMapFace.PositiveX, colorBottomLeft, colorTopLeft, colorTopRight, colorBottomRight);
            SetFaceVertexColor(CubeMapFace.NegativeX, colorBottomLeft, colorTopLeft, colorTopRight, colorBottomRight);
            SetFaceVertexColor(CubeMapFace.PositiveY, colorBottomLeft, colorTopLeft, colorTopRight, colorBottomRight);
            SetFaceVertexColor(CubeMapFace.NegativeY, colorBottomLeft, colorTopLeft, colorTopRight, colorBottomRight);
            SetFaceVertexColor(CubeMapFace.PositiveZ, colorBottomLeft, colorTopLeft, colorTopRight, colorBottomRight);
            SetFaceVertexColor(CubeMapFace.NegativeZ, colorBottomLeft, colorTopLeft, colorTopRight, colorBottomRight);
        }

        /// <summary>
        /// Sets the color of each of the cube face vertexes of the selected face
        /// </summary>
        public void SetFaceVertexColors(CubeMapFace cubeFace_, Color colorBottomLeft, Color colorTopLeft,
                                                               Color colorTopRight, Color colorBottomRight)
        {
            SetFaceVertexColor(cubeFace_, colorBottomLeft, colorTopLeft, colorTopRight, colorBottomRight);
        }

        /// <summary>
        /// Sets the texture coordinates for the cube face
        /// </summary>
        /// <param name="cubeFace">Cube face to set</param>
        /// <param name="cropOffset">Starting point in [U,V]</param>
        /// <param name="cropSize">Sizes on U,V dimentions</param>
        public void SetTextureCoordinates(CubeMapFace cubeFace, Vector2 cropOffset, Vector2 cropSize)
        {
            int faceInitialIndex = GetFirstIndexOfCubeFace(cubeFace) + GetInstanceVertexOffset();
            
            // Example: offset (0.25, 0.5) and size (0.25, 0.25) give bottom-left (0.25, 0.75),
            // top-left (0.25, 0.5), top-right (0.5, 0.5) and bottom-right (0.5, 0.75).
            Vector2 leftBottom = new Vector2(cropOffset.X, cropOffset.Y + cropSize.Y);
            Vector2 leftTop = cropOffset;
            Vector2 rightTop = new Vector2(cropOffset.X + cropSize.X, cropOffset.Y);
            Vector2 rightBottom = cropOffset + cropSize;

            vertexData[faceInitialIndex + 0].texture = leftBottom;
            vertexData[faceInitialIndex + 1].texture = leftTop;
            vertexData[faceInitialIndex + 2].texture = rightTop;
            vertexData[faceInitialIndex + 3].texture = rightBottom;
            MarkDirty();
        }

        /// <summary>
        /// Enables the drawing of the texture for this cubeMapFace
        /// If both textures are enabled Texture A will be drawn.
        /// </summary>
        public void EnableFaceTexture(CubeMapFace cubeFace, bool textureA, bool textureB)
        {
            int faceInitialIndex = GetFirstIndexOfCubeFace(cubeFace) + GetInstanceVertexOffset();

            // Y flags texture A and Z flags texture B. Passing false clears the flag, so both
            // flags are always overwritten.
            float Yvalue = textureA ? 1.0f: 0.0f;
            vertexData[faceInitialIndex + 0].UseColorUseTextureInstanceN.Y = Yvalue;
            vertexData[faceInitialIndex + 1].UseColorUseTextureInstanceN.Y = Yvalue;
            vertexData[faceInitialIndex + 2].UseColorUseTextureInstanceN.Y = Yvalue;
            vertexData[faceInitialIndex + 3].UseColorUseTextureInstanceN.Y = Yvalue;

            float ZValue = textureB ? 1.0f : 0.0f;
            vertexData[faceInitialIndex + 0].UseColorUseTextureInstanceN.Z = ZValue;
            vertexData[faceInitialIndex + 1].UseColorUseTextureInstanceN.Z = ZValue;
            vertexData[faceInitialIndex + 2].UseColorUseTextureInstanceN.Z = ZValue;
            vertexData[faceInitialIndex + 3].UseColorUseTextureInstanceN.Z = ZValue;

            MarkDirty();
        }

        /// <summary>
        /// Disables the drawing of the texture for this cubeMapFace.
        /// Color will be drawn.
        /// </summary>
        public void DisableFaceTexture(CubeMapFace cubeFace)
        {
            int faceInitialIndex = GetFirstIndexOfCubeFace(cubeFace) + GetInstanceVertexOffset();

            vertexData[faceInitialIndex + 0].UseColorUseTextureInstanceN.Y = 0;
            vertexData[faceInitialIndex + 1].UseColorUseTextureInstanceN.Y = 0;
            vertexData[faceInitialIndex + 2].UseColorUseTextureInstanceN.Y = 0;
            vertexData[faceInitialIndex + 3].UseColorUseTextureInstanceN.Y = 0;

            vertexData[faceInitialIndex + 0].UseColorUseTextureInstanceN.Z = 0;
            vertexData[faceInitialIndex + 1].UseColorUseTextureInstanceN.Z = 0;
            vertexData[faceInitialIndex + 2].UseColorUseTextureInstanceN.Z = 0;
            vertexData[faceInitialIndex + 3].UseColorUseTextureInstanceN.Z = 0;

            MarkDirty();
        }

        /// <summary>
        /// Disables drawing of all textures on all faces (WHITE will be drawn)
        /// </summary>
        public void DisableAllFacesTexture()
        {
            int initialIndex = GetInstanceVertexOffset();
            for (int i = initialIndex; i < initialIndex+geometryVertices; i++)
            {
                vertexData[i].UseColorUseTextureInstanceN.Y = 0;
                vertexData[i].UseColorUseTextureInstanceN.Z = 0;
            }

            MarkDirty();
        }

        /// <summary>
        /// Sets the chip to be instanced
        /// </summary>
        /// <param name="instancingDrawer"></param>
        /// <param name="instanceNumber">Instance Number</param>
        public void SetInstancing(CubeDTInstancingDrawer instancingDrawer, int instanceNumber)
        {
            // Must be set before the offset getters below are called, or they return 0.
            isInstanced = true;
            instancingSystem = instancingDrawer;
            instN = instanceNumber;

            // instN: Instance Number
            
            // Sets the W component of UseColorUseTextureInstanceN which signals the Instance number
            float instanceNUMBER = instN;
            int initialVertexIndex = GetInstanceVertexOffset();
            // Stamps the instance number into the cube's own 24 vertices before they are copied,
            // so the copy carries it.
            for (int i = 0; i < geometryVertices; i++)
            {
                vertexData[i].UseColorUseTextureInstanceN.W = instanceNUMBER;
            }

            // Copies all vertexData to the instancingSystem vertexData List
            // The copy happens at initialVertexIndex
            vertexData.CopyTo(instancingSystem.vertexData, initialVertexIndex);


            // Adapts the index information for the new position in the buffer the index array of the instancing system 
            // Solves the index problem by computing the offset in the vertex buffer
            int instanceVertexOffset = instN * geometryVertices;
            int initialIndexIndex = GetInstanceIndexOffset();

            for (int i = 0; i < geometryIndices; i++)
            {
                // Shifts the indices to reference this slot of the shared vertex array. For
                // example, instN 2 turns 0..23 into 48..71.
                indexData[i] += instanceVertexOffset;
            }

            // Adds to the instancing system indexbuffer
            indexData.CopyTo(instancingSystem.indexData, initialIndexIndex);


            // Copies the reference to the matrix array in the instancing system and updates the local reference to the gameObject
            Matrix[] instancingMatrix = instancingSystem.worldMatrixes;

            int localMatrixID = GetInstanceMatrixOffset();
            instancingMatrix[localMatrixID] = worldMatrix[0];

            
            // All references are vertices and indices and worldMatrix
            vertexData = instancingSystem.vertexData;
            indexData = instancingSystem.indexData;
            worldMatrix = instancingMatrix;

            // The cube's own buffers are no longer drawn. MarkDirty and Dispose depend on them
            // being null.
            vertices.Dispose();
            vertices = null;
            indices.Dispose();
            indices = null;

        }

        /// <summary>
        /// Remaps the geometry (including vertexData, worldMatrix, indexData to the new position in the newInstanceNumber
        /// of the instancingBuffers
        /// </summary>
        /// <param name="newInstanceNumber"></param>
        public void RemapInstancing(int newInstanceNumber)
        {
            // The old offsets must be captured before instN changes, because every getter reads
            // instN.
            int oldInstanceVertexOffset = GetInstanceVertexOffset();
            int oldInstanceIndexOffset = GetInstanceIndexOffset();
            int oldInstanceMatrixOffset = GetInstanceMatrixOffset();

            int oldVertexInstanceValue = instN * geometryVertices;

            float N_InstancingN = newInstanceNumber; // this is the new instance number for the buffer
            instN = newInstanceNumber;

            int instanceVertexOffset = GetInstanceVertexOffset();
            int instanceIndexOffset = GetInstanceIndexOffset();
            int instanceMatrixOffset = GetInstanceMatrixOffset();

            int newVertexInstanceValue = instN * geometryVertices;

            for (int i = 0; i < geometryVertices; i++)
            {
                // W is updated in the old slot first, so the copy below carries the new number.
                // The old slot's contents are left in place.
                vertexData[oldInstanceVertexOffset + i].UseColorUseTextureInstanceN.W = N_InstancingN;
                vertexData[instanceVertexOffset + i] = vertexData[oldInstanceVertexOffset + i];
            }

            for (int i = 0; i < geometryIndices; i++)
            {
                // Re-bases the indices by the slot difference. For example, moving from 1 to 3
                // adds 48.
                indexData[instanceIndexOffset + i] = indexData[oldInstanceIndexOffset + i] + newVertexInstanceValue - oldVertexInstanceValue;
            }

            //worldMatrix[0] gets overridden and must be saved
            instancingSystem.worldMatrixes[instanceMatrixOffset] = instancingSystem.worldMatrixes[oldInstanceMatrixOffset];
        }


        /// <summary>
        /// Converts the managed Instance to a NOT instanced object
        /// </summary>
        public void RemoveInstancing()
        {
            // Create memory spaces
            VertexCubeDT[] newVertexData = new VertexCubeDT[geometryVertices];
            int[] newIndexData = new int[geometryIndices];

            // Reads come from the slot given by the current instN, so this must run before instN
            // and isInstanced are reset below.
            int oldVertexInitialIndex = GetInstanceVertexOffset();

            for (int i = 0; i < geometryVertices; i++)
            {
                newVertexData[i] = instancingSystem.vertexData[oldVertexInitialIndex + i];
            }

            int instanceVertexOffset = instN * geometryVertices;
            int oldIndexInitialIndex = GetInstanceIndexOffset();

            for (int i = 0; i < geometryIndices; i++)
            {
                // Subtracting the slot offset brings the indices back to 0..23 for the cube's own
                // buffer. The shared slot itself is not cleared.
                newIndexData[i] = instancingSystem.indexData[oldIndexInitialIndex + i] - instanceVertexOffset;
            }

            vertexData = newVertexData;
            indexData = newIndexData;

            worldMatrix = new Matrix[1];
            // Still called while isInstanced is true, so it returns this instance's matrix slot
            // and not 0.
            worldMatrix[0] = instancingSystem.worldMatrixes[GetInstanceMatrixOffset()];

            instancingSystem = null;
            instN = -1;
            isInstanced = false;
            
            vertices = new Vertices<VertexCubeDT>(vertexData);
            // Dynamic again, matching the constructor, so later setter changes can be re-uploaded.
            vertices.ResourceUsage = ResourceUsage.Dynamic;
            vertices.Warm(Core.GameEngine);
            indices = new Indices<int>(indexData);
            vertices.SetDirty();
        }
    }
}
