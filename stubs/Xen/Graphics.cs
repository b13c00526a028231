// Stand-in for Xen's shaders, geometry, materials, models and particles (Xen.Graphics, Xen.Ex.*).
// They hold what the project sets on them; nothing is sent to the graphics card.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen.Ex.Graphics.Content;
using Xen.Ex.Material;
using Xen.Graphics;

namespace Xen.Graphics
{
	/// <summary>A shader: an object carrying the parameters an effect is drawn with.</summary>
	public interface IShader
	{
	}

	public enum ResourceUsage
	{
		None, Dynamic
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class VertexElementAttribute : Attribute
	{
		public VertexElementAttribute(VertexElementUsage usage)
		{
			Usage = usage;
		}

		public VertexElementUsage Usage { get; private set; }
	}

	public interface IIndices : IDisposable
	{
	}

	public interface IVertices : IDisposable
	{
		ResourceUsage ResourceUsage { get; set; }
		void Draw(DrawState state, IIndices indices, PrimitiveType primitiveType);
		void SetDirty();
		void Warm(Application application);
	}

	public class Vertices<T> : IVertices
	{
		public Vertices(params T[] vertices)
		{
			Data = vertices;
		}

		public T[] Data { get; private set; }
		public ResourceUsage ResourceUsage { get; set; }

		/// <summary>
		/// Draws nothing here, whereas Xen's Vertices.Draw sends these vertices, with the given
		/// indices, to the device.
		/// </summary>
		public void Draw(DrawState state, IIndices indices, PrimitiveType primitiveType)
		{
		}

		public void SetDirty()
		{
		}

		public void Warm(Application application)
		{
		}

		public void Dispose()
		{
		}
	}

	public class Indices<T> : IIndices
	{
		public Indices(params T[] indices)
		{
			Data = indices;
		}

		public T[] Data { get; private set; }

		public void Dispose()
		{
		}
	}
}

namespace Xen.Ex.Material
{
	public class MaterialTextures
	{
		public Texture2D TextureMap { get; set; }
		public TextureSamplerState TextureMapSampler { get; set; }
	}

	public class MaterialShader : IShader
	{
		public MaterialTextures Textures { get; set; }
		public bool UseVertexColour { get; set; }
	}

	public interface IMaterialPointLight
	{
		Vector3 Colour { get; set; }
		Vector3 Position { get; set; }
	}

	public class MaterialLightCollection
	{
		class PointLight : IMaterialPointLight
		{
			public Vector3 Colour { get; set; }
			public Vector3 Position { get; set; }
		}

		readonly List<IMaterialPointLight> _lights = new List<IMaterialPointLight>();

		public MaterialLightCollection()
		{
		}

		public MaterialLightCollection(bool lightingEnabled)
		{
		}

		public IMaterialPointLight CreatePointLight(Vector3 position, float halfFalloffDistance, Color diffuseColour, Color specularColour)
		{
			return new PointLight { Position = position, Colour = diffuseColour.ToVector3() };
		}

		public void AddLight(IMaterialPointLight light)
		{
			_lights.Add(light);
		}
	}
}

namespace Xen.Ex.Graphics
{
	public interface IModelShaderProvider
	{
		IShader BeginGeometry(DrawState state, GeometryData geometry);
		IShader BeginModel(DrawState state, MaterialLightCollection lights);
		void EndModel(DrawState state);
	}

	public class ModelInstance : IDraw
	{
		public MaterialLightCollection LightCollection { get; set; }
		public ModelData ModelData { get; set; }
		public IModelShaderProvider ShaderProvider { get; set; }

		public bool CullTest(ICuller culler)
		{
			// Only a missing ModelData culls the instance and the culler is never asked, while Xen
			// tests the model's bounds against the culler.
			return ModelData != null;
		}

		public void Draw(DrawState state)
		{
		}
	}

	public class ParticleSystem : IDisposable
	{
		/// <summary>
		/// The update manager is ignored, so no particle is ever spawned or moved, whereas Xen's
		/// particle system registers with it and steps its particles each update.
		/// </summary>
		public ParticleSystem(UpdateManager updateManager)
		{
			GlobalValues = new float[16];
			Enabled = true;
		}

		public Vector4 DefaultParticleEmitColour { get; set; }
		public bool Enabled { get; set; }
		public float[] GlobalValues { get; private set; }
		public ParticleSystemData ParticleSystemData { get; set; }

		public void Dispose()
		{
			Enabled = false;
		}
	}
}

namespace Xen.Ex.Graphics.Display
{
	public class ParticleDrawer2DElement : Xen.Ex.Graphics2D.ElementRect
	{
		public ParticleDrawer2DElement(Xen.Ex.Graphics.ParticleSystem system)
			: base(Vector2.One)
		{
			ParticleSystem = system;
		}

		public Xen.Ex.Graphics.ParticleSystem ParticleSystem { get; private set; }
	}

	public class BillboardParticles2DElement : ParticleDrawer2DElement
	{
		public BillboardParticles2DElement(Xen.Ex.Graphics.ParticleSystem system)
			: base(system)
		{
		}
	}

	public class ParticleDrawer3D : IDraw
	{
		readonly Dictionary<string, bool> _drawMask = new Dictionary<string, bool>();

		public ParticleDrawer3D(Xen.Ex.Graphics.ParticleSystem system)
		{
			ParticleSystem = system;
		}

		public Xen.Ex.Graphics.ParticleSystem ParticleSystem { get; private set; }

		public void SetParticleTypeDrawMask(string particleTypeName, bool enabled)
		{
			_drawMask[particleTypeName] = enabled;
		}

		public bool CullTest(ICuller culler)
		{
			return ParticleSystem.Enabled;
		}

		public void Draw(DrawState state)
		{
		}
	}

	public class VelocityBillboardParticles3D : ParticleDrawer3D
	{
		public VelocityBillboardParticles3D(Xen.Ex.Graphics.ParticleSystem system, bool useColourValues, float velocityScale)
			: base(system)
		{
		}
	}
}
