// Stand-in for Xen's 2D elements (Xen.Ex.Graphics2D): they keep their layout and content; drawing them is inert.
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen.Graphics;

namespace Xen.Ex.Graphics2D
{
	public enum HorizontalAlignment
	{
		Left, Centre, Center, Middle, Right, Stretch
	}

	public enum VerticalAlignment
	{
		Top, Centre, Middle, Bottom, Stretch
	}

	public abstract class ElementRect : IDraw
	{
		protected ElementRect(Vector2 size)
		{
			Size = size;
			Visible = true;
		}

		public AlphaBlendState AlphaBlendState { get; set; }
		public HorizontalAlignment HorizontalAlignment { get; set; }
		public VerticalAlignment VerticalAlignment { get; set; }
		public Vector2 Position { get; set; }
		public Vector2 Size { get; set; }
		public bool Visible { get; set; }

		public bool CullTest(ICuller culler)
		{
			return Visible;
		}

		public virtual void Draw(DrawState state)
		{
		}
	}

	public class TexturedElement : ElementRect
	{
		public TexturedElement(Vector2 size)
			: base(size)
		{
		}

		public TexturedElement(Texture2D texture, Vector2 size)
			: base(size)
		{
			Texture = texture;
		}

		public Texture2D Texture { get; set; }
	}

	public class TextValue
	{
		readonly StringBuilder _text = new StringBuilder();

		public void SetText(string text)
		{
			_text.Clear().Append(text);
		}

		public override string ToString()
		{
			return _text.ToString();
		}
	}

	public class TextElement : ElementRect
	{
		public TextElement(string text)
			: base(Vector2.Zero)
		{
			Text = new TextValue();
			Text.SetText(text);
		}

		public Color Colour { get; set; }
		public SpriteFont Font { get; set; }
		public TextValue Text { get; private set; }
	}

	public class SpriteElement : ElementRect
	{
		struct Sprite
		{
			public Vector2 Position, Size;
			public Vector4 Colour;
			public float Rotation;
		}

		readonly List<Sprite> _sprites = new List<Sprite>();
		Texture2D _texture;

		public SpriteElement()
			: base(Vector2.One)
		{
		}

		public int InstanceCount { get { return _sprites.Count; } }

		public void AddSprite(Vector2 position, Vector2 size)
		{
			AddSprite(position, size, Vector4.One, Rectangle.Empty);
		}

		/// <summary>
		/// textureCrop is dropped, so no sprite keeps a source rectangle; in Xen the crop selects
		/// the part of the texture the sprite shows.
		/// </summary>
		public void AddSprite(Vector2 position, Vector2 size, Vector4 colour, Rectangle textureCrop)
		{
			_sprites.Add(new Sprite { Position = position, Size = size, Colour = colour });
		}

		public void ClearAllSprites()
		{
			_sprites.Clear();
		}

		public void SetSprite(int index, ref Vector2 position, ref Vector2 size)
		{
			Sprite sprite = _sprites[index];
			sprite.Position = position;
			sprite.Size = size;
			_sprites[index] = sprite;
		}

		public void SetSpriteColour(int index, ref Vector4 colour)
		{
			Sprite sprite = _sprites[index];
			sprite.Colour = colour;
			_sprites[index] = sprite;
		}

		public void SetSpriteRotation(int index, float rotation)
		{
			Sprite sprite = _sprites[index];
			sprite.Rotation = rotation;
			_sprites[index] = sprite;
		}

		public void SetTextureAndClear(Texture2D texture)
		{
			_texture = texture;
			_sprites.Clear();
		}
	}

	public class ShaderElement : ElementRect
	{
		public ShaderElement(IShader shader, Vector2 size)
			: this(shader, size, false)
		{
		}

		public ShaderElement(IShader shader, Vector2 size, bool sizeIsNormalised)
			: base(size)
		{
			Shader = shader;
		}

		public IShader Shader { get; private set; }
		public bool DrawAtMaxZDepth { get; set; }
		public bool WriteToDepth { get; set; }
		public Rectangle? TextureCrop { get; set; }
		public Point TextureSize { get; private set; }

		public void SetTextureSize(int width, int height)
		{
			TextureSize = new Point(width, height);
		}
	}

	/// <summary>Only the target of an alias in the project.</summary>
	public class SpriteBatch
	{
	}
}

namespace Xen.Ex.Graphics2D.Statistics
{
	public class DrawStatisticsDisplay : Xen.Ex.Graphics2D.ElementRect
	{
		public DrawStatisticsDisplay(UpdateManager updateManager)
			: base(Vector2.Zero)
		{
		}

		public SpriteFont Font { get; set; }
	}
}
