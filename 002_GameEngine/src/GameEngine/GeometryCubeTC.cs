/*
 * Builds a 1-unit cube centred on the origin and draws it as 12 triangles from 36 indices. It uses
 * 24 vertices, four per face, so every face gets its own normal, colour and texture coordinate.
 * The vertex array is kept in the vertexData field. Each setter edits the four slots of one face,
 * found by GetFirstIndexOfCubeFace, or all 24 slots, then calls SetDirty on the vertex buffer
 * built from that array. Each vertex carries two switches in UseColorUseTexture: X turns its
 * colour on and Y its texture coordinate, and the two are set independently.
 */
using System;
using Xen;
using Xen.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameEngine
{
    /// <summary>
    /// One cube corner as stored in the vertex buffer: position, normal, RGBA colour, a 3D texture
    /// coordinate and two on/off switches.
    /// </summary>
    public struct VertexCubeTC
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 colour;
        public Vector3 texture;
        /// <summary>
        /// The switches are marked with Tangent usage, so they are carried in the vertex as a
        /// tangent element. X is the colour switch and Y the texture switch, as the setters in
        /// GeometryCubeTC use them.
        /// </summary>
        [VertexElement(VertexElementUsage.Tangent)]
        public Vector2 UseColorUseTexture;

        /// <summary>
        /// The corner position doubles as the first texture coordinate, so each vertex starts out
        /// pointing at its own corner, with every component ±0.5, until SetTexture overwrites it.
        /// New vertices have colour switched on and texture switched off.
        /// </summary>
        public VertexCubeTC(uint verticeID, Vector3 normal, Color color)
        {
            this.position = GetVerticeByID(verticeID);
            this.normal = normal;
            this.colour = color.ToVector4();
            this.texture = this.position;
            this.UseColorUseTexture = new Vector2(1, 0); // by default use color that is set
        }

        /// <summary>
        /// Corner table: IDs 0 to 3 lie on z = -0.5 and IDs 4 to 7 on z = +0.5. On each side they
        /// walk (-,-), (-,+), (+,+), (+,-) in x and y. Any other ID falls back to the origin
        /// instead of throwing.
        /// </summary>
        private static Vector3 GetVerticeByID(uint verticeID)
        {
            switch (verticeID)
            {
                case 0: return new Vector3(-0.5f, -0.5f, -0.5f);
                case 1: return new Vector3(-0.5f, 0.5f, -0.5f);
                case 2: return new Vector3(0.5f, 0.5f, -0.5f);
                case 3: return new Vector3(0.5f, -0.5f, -0.5f);
                case 4: return new Vector3(-0.5f, -0.5f, 0.5f);
                case 5: return new Vector3(-0.5f, 0.5f, 0.5f);
                case 6: return new Vector3(0.5f, 0.5f, 0.5f);
                case 7: return new Vector3(0.5f, -0.5f, 0.5f);
                default: return Vector3.Zero;
            }
        }
    }

    public class GeometryCubeTC : IDraw, ICullable, IDisposable
    {
        private IVertices vertices;
        private IIndices indices;
        private VertexCubeTC[] vertexData;

        #region // CubeMember Helper Methods
        /// <summary>
        /// Fills the three instance fields through ref, so this static helper can build them for
        /// the constructor. Faces are laid out in blocks of four in the order +X, -X, +Y, -Y, +Z,
        /// -Z, which is exactly the order GetFirstIndexOfCubeFace assumes, so reordering the array
        /// means updating that table too. Each block starting at slot i is split into triangles (i,
        /// i+1, i+2) and (i, i+2, i+3); for the right face that gives 0,1,2 and 0,2,3.
        /// </summary>
        private static void CreateVertexData(ref VertexCubeTC[] vertexData, ref IVertices vertices, ref IIndices indices)
        {
            // Create a vertice data, with a proper normal
            vertexData = new VertexCubeTC[]
            {
                // RIGHT
                // You can see that the vertexdata have different normal per different position, since for the specified faces the normal should be different
                new VertexCubeTC(7, Vector3.UnitX, Color.Red),   // a
                new VertexCubeTC(6, Vector3.UnitX, Color.Red),   // d
                new VertexCubeTC(2, Vector3.UnitX, Color.Red),   // c
                new VertexCubeTC(3, Vector3.UnitX, Color.Red),   // b
                // LEFT
                new VertexCubeTC(0, -Vector3.UnitX, Color.Black),   // e
                new VertexCubeTC(1, -Vector3.UnitX, Color.Black),   // g
                new VertexCubeTC(5, -Vector3.UnitX, Color.Black),   // h
                new VertexCubeTC(4, -Vector3.UnitX, Color.Black),   // f
                // TOP
                new VertexCubeTC(5, Vector3.UnitY, Color.Blue), // g
                new VertexCubeTC(1, Vector3.UnitY, Color.Blue), // h
                new VertexCubeTC(2, Vector3.UnitY, Color.Blue), // c
                new VertexCubeTC(6, Vector3.UnitY, Color.Blue), // d
                // BOTTOM
                new VertexCubeTC(0, -Vector3.UnitY, Color.Black),   // e
                new VertexCubeTC(4, -Vector3.UnitY, Color.Black),   // f
                new VertexCubeTC(7, -Vector3.UnitY, Color.Black),   // a
                new VertexCubeTC(3, -Vector3.UnitY, Color.Black),   // b
                // BACK
                new VertexCubeTC(4, Vector3.UnitZ, Color.Green), // f
                new VertexCubeTC(5, Vector3.UnitZ, Color.Green), // g
                new VertexCubeTC(6, Vector3.UnitZ, Color.Green), // d
                new VertexCubeTC(7, Vector3.UnitZ, Color.Green), // a
                // FRONT
                new VertexCubeTC(3, -Vector3.UnitZ, Color.Black), // b
                new VertexCubeTC(2, -Vector3.UnitZ, Color.Black), // c
                new VertexCubeTC(1, -Vector3.UnitZ, Color.Black), // h
                new VertexCubeTC(0, -Vector3.UnitZ, Color.Black), // e
            };

            // Create relavant VertexBuffer & IndexBuffer, and of type VertexCubeTC
            vertices = new Vertices<VertexCubeTC>(vertexData);

            // Specify indices/order for the vertices to renders
            indices = new Indices<ushort>(new ushort[] // index is used to avoid vertices duplication
            {
                0, 1, 2, // right, first triangle
                0, 2, 3, // right, second triangle
                4, 5, 6, // left, first triangle
                4, 6, 7, // left, second triangle
                8, 9,10, // top, first triangle
                8,10,11, // top, second triangle
                12,13,14, // bottom, first triangle
                12,14,15, // bottom, second triangle
                16,17,18, // back, first triangle
                16,18,19, // back, second triangle
                20,21,22, // front, first triangle
                20,22,23  // front, second triangle
            });
        }

        /// <summary>
        /// Returns the slot of a face's first vertex in vertexData, a multiple of 4 from 0 to 20;
        /// callers touch that slot and the next three. A value outside the six cases leaves index
        /// at 0, which is the +X face.
        /// </summary>
        private static int GetFirstIndexOfCubeFace(CubeMapFace cubeFace)
        {
            var index = 0;
            switch (cubeFace)
            {
                case CubeMapFace.PositiveX: index = 0; break;
                case CubeMapFace.NegativeX: index = 4; break;
                case CubeMapFace.PositiveY: index = 8; break;
                case CubeMapFace.NegativeY: index = 12; break;
                case CubeMapFace.PositiveZ: index = 16; break;
                case CubeMapFace.NegativeZ: index = 20; break;
            }
            return index;
        }
        #endregion // CubeMember Helper Methods

        #region IDrawObject Members
        /// <summary>
        /// The buffers only exist after CreateVertexData, so that call has to come before
        /// ResourceUsage and SetDirty touch this.vertices.
        /// </summary>
        public GeometryCubeTC()
        {
            CreateVertexData(ref this.vertexData, ref this.vertices, ref this.indices);

            // If there are a lot of verts, and we only need to shuffle some verts then this is acceptable to change them
            // and send them again
            this.vertices.ResourceUsage = ResourceUsage.Dynamic;
            // Flags the buffer once at construction, the same step every setter below repeats
            // after it edits vertexData.
            this.vertices.SetDirty();
        }

        public void Draw(DrawState state)
        {
            // All 36 indices are read as a triangle list, giving two triangles per face.
            this.vertices.Draw(state, this.indices, PrimitiveType.TriangleList);
        }

        public bool CullTest(ICuller culler)
        {
            // The culler is ignored, so this test never culls the cube.
            return true; 
        }
        #endregion // IDrawObject Members

        /// <summary>
        /// Releases both buffers. Draw and every setter use them, so the cube must not be drawn or
        /// edited after this.
        /// </summary>
        public void Dispose()
        {
            vertices.Dispose();
            indices.Dispose();
        }

        #region CubeMember Color Setter
        /// <summary>
        /// Colours go to the face's four slots in array order. SetTexture fills the same slots with
        /// its bottom-left, top-left, top-right and bottom-right corners. The trailing letters name
        /// the corners of the -Z face only; other faces list theirs in CreateVertexData.
        /// </summary>
        public void SetFaceVertexColor(CubeMapFace cubeFace, Color colorBottomLeft, Color colorTopLeft, Color colorTopRight, Color colorBottomRight) {
            var firstIndex = GetFirstIndexOfCubeFace(cubeFace);
            vertexData[firstIndex].colour = colorBottomLeft.ToVector4();  /* b */
            vertexData[firstIndex + 1].colour = colorTopLeft.ToVector4(); /* c */
            vertexData[firstIndex + 2].colour = colorTopRight.ToVector4(); /* h */
            vertexData[firstIndex + 3].colour = colorBottomRight.ToVector4(); /* e */

            this.vertices.SetDirty();
        }

        /// <summary>
        /// Writes the same slots as SetFaceVertexColor, with one colour converted once and reused
        /// for all four corners, giving a single-colour face.
        /// </summary>
        public void SetFaceColor(CubeMapFace cubeFace, Color faceColor) {
            var firstIndex = GetFirstIndexOfCubeFace(cubeFace);
            var color = faceColor.ToVector4();
            vertexData[firstIndex].colour = color;  /* b */
            vertexData[firstIndex + 1].colour = color; /* c */
            vertexData[firstIndex + 2].colour = color; /* h */
            vertexData[firstIndex + 3].colour = color; /* e */

            this.vertices.SetDirty();
        }

        public void SetAllFacesColor(Color color)
        {
            var vColor = color.ToVector4();
            // 4 * 6 is the full vertex count: four corners for each of the six faces.
            for (int i = 0; i < (4 * 6); i++)
            {
                vertexData[i].colour = vColor;
            }

            this.vertices.SetDirty();
        }
        #endregion // CubeMember Color Setter

        #region CubeMember Color Enable/Disable
        /// <summary>
        /// Sets only the colour switch (X) on the face's four vertices and leaves the texture
        /// switch (Y) as it is, so a face can have both on or both off.
        /// </summary>
        public void EnableFaceColor(CubeMapFace cubeFace)
        {
            var firstVertexOfACubeFace = GetFirstIndexOfCubeFace(cubeFace);
            vertexData[firstVertexOfACubeFace].UseColorUseTexture.X = 1f;
            vertexData[firstVertexOfACubeFace + 1].UseColorUseTexture.X = 1f;
            vertexData[firstVertexOfACubeFace + 2].UseColorUseTexture.X = 1f;
            vertexData[firstVertexOfACubeFace + 3].UseColorUseTexture.X = 1f;

            this.vertices.SetDirty();
        }

        /// <summary>
        /// Same as EnableFaceColor, but for all 24 vertices at once.
        /// </summary>
        public void EnableAllFacesColor()
        {
            for (int i = 0; i < (4 * 6); i++)
            {
                vertexData[i].UseColorUseTexture.X = 1f;
            }

            this.vertices.SetDirty();
        }

        /// <summary>
        /// Clears the colour switch on one face. The colour values themselves are kept, so
        /// EnableFaceColor brings back the last colour set.
        /// </summary>
        public void DisableFaceColor(CubeMapFace cubeFace)
        {
            var firstIndex = GetFirstIndexOfCubeFace(cubeFace);
            vertexData[firstIndex].UseColorUseTexture.X = 0f;
            vertexData[firstIndex + 1].UseColorUseTexture.X = 0f;
            vertexData[firstIndex + 2].UseColorUseTexture.X = 0f;
            vertexData[firstIndex + 3].UseColorUseTexture.X = 0f;

            this.vertices.SetDirty();
        }

        /// <summary>
        /// Clears the colour switch on every vertex, leaving texture switches and stored colours
        /// untouched.
        /// </summary>
        public void DisableAllFacesColor()
        {
            for (int i = 0; i < (4 * 6); i++)
            {
                vertexData[i].UseColorUseTexture.X = 0f;
            }

            this.vertices.SetDirty();
        }
        #endregion // CubeMember Color Enable/Disable

        #region CubeMember Texture Setter
        /// <summary>
        /// Setting the mapping texter to a cube face given.
        /// This method uses hardcoded mapping to avoid mirrored-texture.
        /// </summary>
        /// <param name="cubeFace">the cube's face to update</param>
        /// <param name="cropOffset">offset of the uv coorinate based on width 1 and height 1</param>
        /// <param name="cropSize"></param>
        public void SetTexture(CubeMapFace cubeFace, Vector2 cropOffset, Vector2 cropSize)
        {
            // Turns a crop rectangle of a texture into four cube texture coordinates for the face.
            // The rectangle is in 0 to 1 units, with Y growing downward and cropOffset as its
            // top-left corner. For cropOffset (0.25, 0) and cropSize (0.5, 0.5), the corners are
            // bottom-left (0.25, 0.5), top-left (0.25, 0), top-right (0.75, 0) and bottom-right
            // (0.75, 0.5). After the -1 to 1 step they become (-0.5, 0), (-0.5, -1), (0.5, -1) and
            // (0.5, 0).
            var index = GetFirstIndexOfCubeFace(cubeFace);

            // Get the correct uvCoord
            var textCoorBottomLeft = new Vector2(cropOffset.X, cropOffset.Y + cropSize.Y);
            // Top-left is the offset itself; the other corners add the size to X, to Y or to both.
            var textCoorTopLeft = cropOffset;
            var textCoorTopRight = new Vector2(cropOffset.X + cropSize.X, cropOffset.Y);
            var textCoorBottomRight = cropOffset + cropSize;

            // Adjust ranges y to be from -1 to 1, and x between -1 and 1
            TextCoordinateFrom2DtoCube(ref textCoorBottomLeft, out textCoorBottomLeft);
            // All four corners are converted in place before the per-face switch reads them.
            TextCoordinateFrom2DtoCube(ref textCoorTopLeft, out textCoorTopLeft);
            TextCoordinateFrom2DtoCube(ref textCoorTopRight, out textCoorTopRight);
            TextCoordinateFrom2DtoCube(ref textCoorBottomRight, out textCoorBottomRight);

            // outVector holder
            Vector3 outVectBottomLeft = new Vector3(), 
                outVectTopLeft = new Vector3(), 
                outVectTopRight = new Vector3(), 
                outVectBottomRight = new Vector3();
            // Do hardcoded mapping to avoid mirrored-texture
            switch (cubeFace)
            {
                // On +X the face axis is fixed at 1, and the 2D coordinates are negated into Y and
                // Z. With the example above, bottom-left becomes (1, 0, 0.5) and top-right becomes
                // (1, 1, -0.5), so the crop's top lands at y = 1.
                case CubeMapFace.PositiveX:
                    outVectBottomLeft = new Vector3(1, -textCoorBottomLeft.Y, -textCoorBottomLeft.X);
                    outVectTopLeft = new Vector3(1, -textCoorTopLeft.Y, -textCoorTopLeft.X);
                    outVectTopRight = new Vector3(1, -textCoorTopRight.Y, -textCoorTopRight.X);
                    outVectBottomRight = new Vector3(1, -textCoorBottomRight.Y, -textCoorBottomRight.X);
                    break;
                // -X keeps the negated Y but uses X unchanged for Z, mirroring the +X case.
                case CubeMapFace.NegativeX:
                    outVectBottomLeft = new Vector3(-1, -textCoorBottomLeft.Y, +textCoorBottomLeft.X);
                    outVectTopLeft = new Vector3(-1, -textCoorTopLeft.Y, +textCoorTopLeft.X);
                    outVectTopRight = new Vector3(-1, -textCoorTopRight.Y, +textCoorTopRight.X);
                    outVectBottomRight = new Vector3(-1, -textCoorBottomRight.Y, +textCoorBottomRight.X);
                    break;
                // On +Y nothing is negated: X stays X and the 2D Y becomes Z.
                case CubeMapFace.PositiveY:
                    outVectBottomLeft = new Vector3(+textCoorBottomLeft.X, 1, +textCoorBottomLeft.Y);
                    outVectTopLeft = new Vector3(+textCoorTopLeft.X, 1, +textCoorTopLeft.Y);
                    outVectTopRight = new Vector3(+textCoorTopRight.X, 1, +textCoorTopRight.Y);
                    outVectBottomRight = new Vector3(+textCoorBottomRight.X, 1, +textCoorBottomRight.Y);
                    break;
                // Compared with +Y, -Y flips only the Z term.
                case CubeMapFace.NegativeY:
                    outVectBottomLeft = new Vector3(+textCoorBottomLeft.X, -1, -textCoorBottomLeft.Y);
                    outVectTopLeft = new Vector3(+textCoorTopLeft.X, -1, -textCoorTopLeft.Y);
                    outVectTopRight = new Vector3(+textCoorTopRight.X, -1, -textCoorTopRight.Y);
                    outVectBottomRight = new Vector3(+textCoorBottomRight.X, -1, -textCoorBottomRight.Y);
                    break;
                // +Z keeps X and negates Y, placing the crop's top at y = 1.
                case CubeMapFace.PositiveZ:
                    outVectBottomLeft = new Vector3(+textCoorBottomLeft.X, -textCoorBottomLeft.Y, 1);
                    outVectTopLeft = new Vector3(+textCoorTopLeft.X, -textCoorTopLeft.Y, 1);
                    outVectTopRight = new Vector3(+textCoorTopRight.X, -textCoorTopRight.Y, 1);
                    outVectBottomRight = new Vector3(+textCoorBottomRight.X, -textCoorBottomRight.Y, 1);
                    break;
                // -Z negates both coordinates, mirroring +Z across the Y axis.
                case CubeMapFace.NegativeZ:
                    outVectBottomLeft = new Vector3(-textCoorBottomLeft.X, -textCoorBottomLeft.Y, -1);
                    outVectTopLeft = new Vector3(-textCoorTopLeft.X, -textCoorTopLeft.Y, -1);
                    outVectTopRight = new Vector3(-textCoorTopRight.X, -textCoorTopRight.Y, -1);
                    outVectBottomRight = new Vector3(-textCoorBottomRight.X, -textCoorBottomRight.Y, -1);
                    break;
            }

            // Corners are stored in the slot order bottom-left, top-left, top-right, bottom-right,
            // the same order SetFaceVertexColor uses for its colour arguments.
            vertexData[index].texture = outVectBottomLeft;
            vertexData[index + 1].texture = outVectTopLeft;
            vertexData[index + 2].texture = outVectTopRight;
            vertexData[index + 3].texture = outVectBottomRight;

            this.vertices.SetDirty();
        }

        /// <summary>
        /// Turns on the texture switch (Y) for one face without touching its colour switch or the
        /// stored coordinates.
        /// </summary>
        public void EnableFaceTexture(CubeMapFace cubeFace)
        {
            var firstIndex = GetFirstIndexOfCubeFace(cubeFace);
            vertexData[firstIndex].UseColorUseTexture.Y = 1f;
            vertexData[firstIndex + 1].UseColorUseTexture.Y = 1f;
            vertexData[firstIndex + 2].UseColorUseTexture.Y = 1f;
            vertexData[firstIndex + 3].UseColorUseTexture.Y = 1f;

            this.vertices.SetDirty();
        }

        /// <summary>
        /// Clears the texture switch on one face. Coordinates set by SetTexture stay in place for a
        /// later EnableFaceTexture.
        /// </summary>
        public void DisableFaceTexture(CubeMapFace cubeFace)
        {
            var firstIndex = GetFirstIndexOfCubeFace(cubeFace);
            vertexData[firstIndex].UseColorUseTexture.Y = 0f;
            vertexData[firstIndex + 1].UseColorUseTexture.Y = 0f;
            vertexData[firstIndex + 2].UseColorUseTexture.Y = 0f;
            vertexData[firstIndex + 3].UseColorUseTexture.Y = 0f;

            this.vertices.SetDirty();
        }


        public void EnableAllFacesTexture()
        {
            // 24 is 4 * 6, which covers every vertex of the cube.
            for (int i = 0; i < 24; i++)
            {
                vertexData[i].UseColorUseTexture.Y = 1f;
            }

            this.vertices.SetDirty();
        }

        /// <summary>
        /// Clears the texture switch everywhere, leaving the colour switches as they are.
        /// </summary>
        public void DisableAllFacesTexture()
        {
            for (int i = 0; i < 24; i++)
            {
                vertexData[i].UseColorUseTexture.Y = 0f;
            }

            this.vertices.SetDirty();
        }
        #endregion // CubeMember Texture Setter

        #region CubeMember Helper Extensions
        /// <summary>
        /// Transform texture coordinate from range 0 to 1
        /// to range -1 to 1
        /// X = 0, Y = 0 => X = -1, Y = -1 (BottomLeft)
        /// X = 1, Y = 1 => X =  1, Y =  1 (TopRight)
        /// </summary>
        /// <param name="text2D">the input</param>
        /// <param name="textCube">the output</param>
        private static void TextCoordinateFrom2DtoCube(ref Vector2 text2D, out Vector2 textCube)
        {
            // Maps each component with c * 2 - 1, so 0 gives -1, 0.5 gives 0 and 1 gives 1. There
            // is no clamping, so values outside 0 to 1 land outside -1 to 1.
            var v = new Vector2();

            // Adjust X
            v.X = text2D.X * 2 - 1;

            // Adjust Y
            v.Y = text2D.Y * 2 - 1;

            // textCube is assigned only here, after text2D has been read. This keeps the call
            // correct when both arguments are the same variable, as in SetTexture.
            textCube = v;
        } 
        #endregion // CubeMember Helper Extensions
    }
}
