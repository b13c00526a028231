using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen.Graphics;

namespace GameEngine.Shaders
{
	// Xen's shader tool generated these classes from the game's .fx files, which are not in the
	// repository. Each holds the effect parameters its callers set; the renderer draws nothing.

	/// <summary>Cube chip with a texture on each side (A front, B back).</summary>
	public class CubeTextDT : IShader
	{
		public Texture2D DisplayTextureA { get; set; }
		public Texture2D DisplayTextureB { get; set; }
		public TextureSamplerState SamplerTexA { get; set; }
		public TextureSamplerState SamplerTexB { get; set; }
	}

	/// <summary>Instanced version of <see cref="CubeTextDT"/>.</summary>
	public class CubeTextDTInstancing : CubeTextDT
	{
		/// <summary>
		/// Starts empty, so the first SetWorldInst call sets the size.
		/// </summary>
		Matrix[] _worldInst = new Matrix[0];

		/// <summary>
		/// Grows the array to at least writeIndex + count and never shrinks it. Entries outside the
		/// written range keep their earlier values. For example, writeIndex 4 and count 3 need a
		/// length of 7, and entries 0 to 3 stay as they were.
		/// </summary>
		public void SetWorldInst(Matrix[] value, uint readIndex, uint writeIndex, uint count)
		{
			if (_worldInst.Length < writeIndex + count)
				System.Array.Resize(ref _worldInst, (int)(writeIndex + count));
			// Array.Copy throws if readIndex + count runs past the end of value.
			System.Array.Copy(value, readIndex, _worldInst, writeIndex, count);
		}
	}

	/// <summary>Cube textured with a cube map.</summary>
	public class CubeTextCUBE : IShader
	{
		public TextureCube DisplayTextureCube { get; set; }
		public TextureSamplerState DisplayTextureCubeSampler { get; set; }
	}

	/// <summary>Progress bar of the HUD.</summary>
	public class HudProgress : IShader
	{
		public Texture2D Texture { get; set; }
		public Vector4 BaseColor { get; set; }
	}

	/// <summary>Scrolling background layers tinted by the colour theme.</summary>
	public class BackLayers : IShader
	{
		public Texture2D DisplayTexture { get; set; }
		public Vector4 ColorA { get; set; }
		public float Offset { get; set; }
	}

	/// <summary>A texture over the whole screen, faded by Alpha.</summary>
	public class FullScreenTexture : IShader
	{
		public Texture2D DisplayTexture { get; set; }
		public float Alpha { get; set; }
	}

	/// <summary>Cross-fade of two full screen textures.</summary>
	public class DualFullScreenTexture : IShader
	{
		public Texture2D DisplayTextureOne { get; set; }
		public Texture2D DisplayTextureTwo { get; set; }
		public TextureSamplerState DisplayTextureSamplerOne { get; set; }
		public TextureSamplerState DisplayTextureSamplerTwo { get; set; }
		public float AlphaOne { get; set; }
		public float AlphaTwo { get; set; }
		public float AlphaTotal { get; set; }
		public float ImageOneIsBlank { get; set; }
	}

	/// <summary>A coloured texture with alpha.</summary>
	public class TextureAdv_shader : IShader
	{
		public Texture2D DisplayTexture { get; set; }
		public float Alpha { get; set; }
		public Vector4 MainColor { get; set; }
	}

	/// <summary>The selection corners of the puzzle.</summary>
	public class CubeCorners : IShader
	{
		public Vector4 CornersColor { get; set; }
	}
}
