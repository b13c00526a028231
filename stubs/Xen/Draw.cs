// Stand-in for Xen's draw targets, cameras, draw state and render states (Xen, Xen.Graphics,
// Xen.Camera). A renderer is not rebuilt: a draw target runs CullTest/Draw on what was added to it,
// culling tests boxes against the current camera's frustum, and nothing is rasterised.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen.Camera;
using Xen.Graphics;

namespace Xen
{
	public interface ICuller
	{
		bool TestWorldBox(Vector3 min, Vector3 max, ref Matrix world);
	}

	public interface ICullPrimitive
	{
		bool TestWorldBox(Vector3 min, Vector3 max, ref Matrix world);
	}

	public interface ICullable
	{
		bool CullTest(ICuller culler);
	}

	public interface IDraw : ICullable
	{
		void Draw(DrawState state);
	}

	public class DrawState : ICuller, ICullPrimitive
	{
		internal DrawState(ICamera camera)
		{
			Camera = new CameraStack();
			RenderState = new DeviceRenderStateStack();
			Shader = new ShaderStack();
			WorldMatrix = new WorldMatrixStack();
			Camera.Push(camera);
		}

		public CameraStack Camera { get; private set; }
		public DeviceRenderStateStack RenderState { get; private set; }
		public ShaderStack Shader { get; private set; }
		public WorldMatrixStack WorldMatrix { get; private set; }

		/// <summary>
		/// Draws nothing in this stub, whereas Xen sends the vertices, indexed by the given
		/// indices, to the graphics device.
		/// </summary>
		public void DrawDynamicIndexedVertices<T>(T[] vertices, int[] indices, PrimitiveType primitiveType)
		{
		}

		/// <summary>True when the box, placed by <paramref name="world"/>, touches the current camera's view.</summary>
		public bool TestWorldBox(Vector3 min, Vector3 max, ref Matrix world)
		{
			Camera3D camera = Camera.Current as Camera3D;
			if (camera == null)
				return true;
			Vector3[] corners = new BoundingBox(min, max).GetCorners();
			Vector3.Transform(corners, ref world, corners);
			return camera.GetFrustum().Intersects(BoundingBox.CreateFromPoints(corners));
		}
	}

	public class CameraStack
	{
		readonly Stack<ICamera> _cameras = new Stack<ICamera>();

		internal ICamera Current { get { return _cameras.Count > 0 ? _cameras.Peek() : null; } }

		public void Push(ICamera camera)
		{
			_cameras.Push(camera);
		}

		public void Pop()
		{
			_cameras.Pop();
		}

		public void GetCameraPosition(out Vector3 position)
		{
			Camera3D camera = Current as Camera3D;
			position = camera == null ? Vector3.Zero : camera.Position;
		}
	}

	public class WorldMatrixStack
	{
		readonly Stack<Matrix> _matrices = new Stack<Matrix>();

		public void Push(ref Matrix matrix)
		{
			_matrices.Push(_matrices.Count > 0 ? matrix * _matrices.Peek() : matrix);
		}

		public void PushIdentity()
		{
			_matrices.Push(Matrix.Identity);
		}

		public void Pop()
		{
			_matrices.Pop();
		}
	}

	public class DeviceRenderStateStack
	{
		readonly Stack<DeviceRenderState> _states = new Stack<DeviceRenderState>();

		/// <summary>The depth state in use; written through by callers.</summary>
		public DepthState CurrentDepthState;

		public void Push()
		{
			// Only the depth state is carried over for Pop to restore; the blend part is always
			// Alpha and the raster and stencil parts are defaults, whereas Xen's Push saves the
			// whole current render state for Pop to put back.
			_states.Push(new DeviceRenderState(AlphaBlendState.Alpha, new RasterState(), new StencilState(), CurrentDepthState));
		}

		public void Push(ref DeviceRenderState state)
		{
			Push();
			CurrentDepthState = state.DepthState;
		}

		public void Pop()
		{
			CurrentDepthState = _states.Pop().DepthState;
		}
	}

	public class ShaderStack
	{
		readonly Stack<IShader> _shaders = new Stack<IShader>();
		IShader _current;

		public void Set(IShader shader)
		{
			_current = shader;
		}

		public void Push(IShader shader)
		{
			_shaders.Push(_current);
			_current = shader;
		}

		public void Pop()
		{
			_current = _shaders.Pop();
		}
	}
}

namespace Xen.Camera
{
	public interface ICamera
	{
	}

	public class Camera2D : ICamera
	{
		public Camera2D()
		{
		}

		public Camera2D(bool reverseBottomToTop)
		{
		}
	}

	public class Projection
	{
		public Projection()
			: this(MathHelper.PiOver4, 1, 10000, 0)
		{
		}

		public Projection(float fieldOfView, float nearClip, float farClip, float aspectRatio)
		{
			FieldOfView = fieldOfView;
			NearClip = nearClip;
			FarClip = farClip;
			AspectRatio = aspectRatio;
		}

		public float FieldOfView { get; set; }
		public float NearClip { get; set; }
		public float FarClip { get; set; }
		public float AspectRatio { get; set; }
		public bool Orthographic { get; set; }
		public Vector4 Region { get; set; }

		internal float Aspect
		{
			get
			{
				if (AspectRatio > 0 || Application.Current == null || Application.Current.Device == null)
					return AspectRatio > 0 ? AspectRatio : 16f / 9f;
				return Application.Current.Device.Viewport.AspectRatio;
			}
		}

		public float GetVerticalFovTangent()
		{
			return (float)Math.Tan(FieldOfView * 0.5);
		}

		public float GetHorizontalFovTangent()
		{
			return GetVerticalFovTangent() * Aspect;
		}

		internal Matrix GetMatrix()
		{
			if (Orthographic)
				return Matrix.CreateOrthographicOffCenter(Region.X, Region.Z, Region.Y, Region.W, NearClip, FarClip);
			return Matrix.CreatePerspectiveFieldOfView(FieldOfView, Aspect, NearClip, FarClip);
		}
	}

	public class Camera3D : ICamera
	{
		Matrix _view = Matrix.Identity;

		public Camera3D()
			: this(new Projection())
		{
		}

		public Camera3D(Projection projection)
		{
			Projection = projection;
		}

		public Projection Projection { get; private set; }
		public Vector3 Position { get; private set; }

		public void LookAt(Vector3 lookAtTarget, Vector3 cameraPosition, Vector3 upVector)
		{
			LookAt(ref lookAtTarget, ref cameraPosition, ref upVector);
		}

		public void LookAt(ref Vector3 lookAtTarget, ref Vector3 cameraPosition, ref Vector3 upVector)
		{
			Position = cameraPosition;
			if (lookAtTarget != cameraPosition)
				_view = Matrix.CreateLookAt(cameraPosition, lookAtTarget, upVector);
		}

		internal BoundingFrustum GetFrustum()
		{
			return new BoundingFrustum(_view * Projection.GetMatrix());
		}
	}
}

namespace Xen.Graphics
{
	public enum PreferredMultiSampleLevel
	{
		None, TwoSamples, FourSamples
	}

	public struct AlphaBlendState
	{
		public bool Enabled;
		public bool Premodulated;

		public static AlphaBlendState Alpha { get { return new AlphaBlendState { Enabled = true }; } }
		public static AlphaBlendState PremodulatedAlpha { get { return new AlphaBlendState { Enabled = true, Premodulated = true }; } }
	}

	public struct DepthState
	{
		public CompareFunction DepthTestFunction { get; set; }
	}

	public struct StencilState
	{
	}

	public struct RasterState
	{
	}

	public struct DeviceRenderState
	{
		public DeviceRenderState(AlphaBlendState alphaBlendState)
			: this(alphaBlendState, new RasterState(), new StencilState(), new DepthState())
		{
		}

		public DeviceRenderState(AlphaBlendState alphaBlendState, RasterState rasterState, StencilState stencilState, DepthState depthState)
		{
			AlphaBlendState = alphaBlendState;
			RasterState = rasterState;
			StencilState = stencilState;
			DepthState = depthState;
		}

		public AlphaBlendState AlphaBlendState { get; set; }
		public RasterState RasterState { get; set; }
		public StencilState StencilState { get; set; }
		public DepthState DepthState { get; set; }
	}

	public struct TextureSamplerState
	{
		public TextureAddressMode AddressUV { get; set; }
		public TextureFilter Filter { get; set; }
		public int MaxAnisotropy { get; set; }
		public int MaxMipmapLevel { get; set; }
	}

	public class ClearBufferModifier
	{
		public Color ClearColour { get; set; }
		public bool ClearColourEnabled { get; set; } = true;
	}

	/// <summary>Draws what was added to it: each item that passes its CullTest is drawn.</summary>
	public abstract class DrawTarget : IDisposable
	{
		readonly List<IDraw> _items = new List<IDraw>();
		readonly ICamera _camera;

		protected DrawTarget(ICamera camera)
		{
			_camera = camera;
			ClearBuffer = new ClearBufferModifier();
		}

		public ClearBufferModifier ClearBuffer { get; private set; }

		public void Add(IDraw item)
		{
			_items.Add(item);
		}

		public bool Remove(IDraw item)
		{
			return _items.Remove(item);
		}

		public virtual void Draw(FrameState state)
		{
			DrawState drawState = new DrawState(_camera);
			foreach (IDraw item in _items.ToArray())
			{
				if (item.CullTest(drawState))
					item.Draw(drawState);
			}
		}

		public virtual void Dispose()
		{
			_items.Clear();
		}

		internal static GraphicsDevice Device { get { return Application.Current.Device; } }
	}

	public class DrawTargetScreen : DrawTarget
	{
		public DrawTargetScreen(ICamera camera)
			: base(camera)
		{
		}

		public override void Draw(FrameState state)
		{
			if (ClearBuffer.ClearColourEnabled)
				Device.Clear(ClearBuffer.ClearColour);
			base.Draw(state);
		}
	}

	public class DrawTargetTexture2D : DrawTarget
	{
		readonly ICamera _camera;
		readonly int _width, _height;
		readonly SurfaceFormat _format;
		RenderTarget2D _texture;

		public DrawTargetTexture2D(ICamera camera, int width, int height)
			: this(camera, width, height, SurfaceFormat.Color)
		{
		}

		public DrawTargetTexture2D(ICamera camera, int width, int height, SurfaceFormat format)
			: base(camera)
		{
			_camera = camera;
			_width = width;
			_height = height;
			_format = format;
		}

		/// <summary>
		/// depthFormat, multiSample and level are ignored, and GetTexture makes a target with no
		/// depth buffer, while Xen builds the target with the depth and multisample settings asked
		/// for.
		/// </summary>
		public DrawTargetTexture2D(ICamera camera, int width, int height, SurfaceFormat format, DepthFormat depthFormat, bool multiSample, PreferredMultiSampleLevel level)
			: this(camera, width, height, format)
		{
		}

		public DrawTargetTexture2D Clone(bool retainContents, bool retainModifiers, bool retainDepth)
		{
			// The flags are ignored: the copy has no added items and a new ClearBuffer, whereas
			// Xen's Clone keeps the items and modifiers when the flags ask for them.
			return new DrawTargetTexture2D(_camera, _width, _height, _format);
		}

		public Texture2D GetTexture()
		{
			// The texture is made on the first call, which needs a running Application because
			// Device reads Application.Current; nothing is ever drawn into it, unlike in Xen,
			// where it holds what the target last drew.
			if (_texture == null)
				_texture = new RenderTarget2D(Device, _width, _height, false, _format, DepthFormat.None);
			return _texture;
		}

		public Texture2D GetTexture(FrameState state)
		{
			return GetTexture();
		}

		public override void Dispose()
		{
			base.Dispose();
			if (_texture != null)
				_texture.Dispose();
			_texture = null;
		}
	}

	public class DrawTargetTextureCube : DrawTarget
	{
		readonly ICamera _camera;
		readonly SurfaceFormat _format;
		RenderTargetCube _texture;

		public DrawTargetTextureCube(ICamera camera, int size)
			: this(camera, size, SurfaceFormat.Color, DepthFormat.None, false, PreferredMultiSampleLevel.None)
		{
		}

		public DrawTargetTextureCube(ICamera camera, int size, SurfaceFormat format, DepthFormat depthFormat, bool multiSample, PreferredMultiSampleLevel level)
			: base(camera)
		{
			_camera = camera;
			_format = format;
			Size = size;
		}

		public int Size { get; private set; }

		public DrawTargetTextureCube Clone(bool retainContents, bool retainModifiers)
		{
			return new DrawTargetTextureCube(_camera, Size);
		}

		/// <summary>
		/// The call is ignored here, whereas Xen skips a disabled face when drawing the cube.
		/// </summary>
		public void SetFaceRenderEnabled(CubeMapFace face, bool enabled)
		{
		}

		public TextureCube GetTexture()
		{
			if (_texture == null)
				_texture = new RenderTargetCube(Device, Size, false, _format, DepthFormat.None);
			return _texture;
		}

		public override void Dispose()
		{
			base.Dispose();
			if (_texture != null)
				_texture.Dispose();
			_texture = null;
		}
	}
}
