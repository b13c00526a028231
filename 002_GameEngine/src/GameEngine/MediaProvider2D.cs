/*
 * Supplies a 2D texture for one media item by keeping a single texture provider: a static provider
 * for pictures or a video provider for videos. Every constructor funnels into the protected one,
 * whose constructor type decides whether it loads a random item chosen by the base class, a
 * specific media ID, or nothing. ChangeMedia looks up the media description, disposes the current
 * provider and builds a new one for the item's type. Loading status, PreDraw and Dispose accept
 * having no provider; GetTexture, Pause and Resume need one.
 */
using System;
using System.Collections.Generic;
using Xen;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;

namespace GameEngine
{
	public class MediaProvider2D : MediaProvider
	{
		/// <summary>
		/// Selects what the protected constructor does: load a random item, load the ID passed in,
		/// or create no texture provider yet.
		/// </summary>
		protected enum imageConstructorType
		{
			LoadRandomMedia,
			LoadSpecificMedia,
			DontLoadMedia
		}

		/// <summary>
		/// Description of the media currently loaded; it is set by ChangeMedia and read when the
		/// provider is built.
		/// </summary>
		private MediaContentDescription mediaContentDescription = null;

		private AbstractTextureProvider textureProvider = null;

		public MediaProvider2D(MediaTheme mediaTheme, List<MediaType> mediaTypeList, bool allowRepeatedImages,
							   List<uint> exceptionList, ContentRegister contentRegister, bool assynchronousLoad)
							: this(mediaTheme, mediaTypeList, allowRepeatedImages, exceptionList, MediaContentDescription.InvalidMediaID,
								   imageConstructorType.LoadRandomMedia, contentRegister, assynchronousLoad) {}

		public MediaProvider2D(MediaTheme mediaTheme, List<MediaType> mediaTypeList, bool allowRepeatedImages, List<uint> exceptionList)
							: this(mediaTheme, mediaTypeList, allowRepeatedImages, exceptionList, MediaContentDescription.InvalidMediaID,
								   imageConstructorType.LoadRandomMedia, null, false) {}

		public MediaProvider2D(uint mediaToLoad)
							: this(mediaToLoad, null, false) {}

		/// <summary>
		/// A specific load uses the Random theme, an empty type list and allows repeats, so only
		/// mediaToLoad decides what is loaded.
		/// </summary>
		public MediaProvider2D(uint mediaToLoad, ContentRegister contentRegister, bool assynchronousLoad)
							: this(MediaTheme.Random, new List<MediaType>(), true, null, mediaToLoad,
								   imageConstructorType.LoadSpecificMedia, contentRegister, assynchronousLoad) {}

		/// <summary>
		/// Nothing is loaded, so ChangeMedia must be called before GetTexture, Pause or Resume can
		/// be used.
		/// </summary>
		public MediaProvider2D(ContentRegister contentRegister, bool assynchronousLoad)
							: this(MediaTheme.Random, new List<MediaType>(), true, null, MediaContentDescription.InvalidMediaID,
								   imageConstructorType.DontLoadMedia, contentRegister, assynchronousLoad) {}

		protected MediaProvider2D(MediaTheme mediaTheme, List<MediaType> mediaTypeList, bool allowRepeatedImages, List<uint> exceptionList, uint mediaToLoad,
							      imageConstructorType constructorType,  ContentRegister contentRegister, bool assynchronousLoad) 
		: base(mediaTheme, mediaTypeList, allowRepeatedImages, exceptionList, contentRegister, assynchronousLoad)
		{
			switch(constructorType)
			{
			case imageConstructorType.DontLoadMedia:
				break;

			case imageConstructorType.LoadRandomMedia:
				ChangeMedia();
				break;

			case imageConstructorType.LoadSpecificMedia:
				ChangeMedia(mediaToLoad);
				break;
			}
		}

		public override bool isLoadingComplete()
		{
			// With no provider, for example with DontLoadMedia or after Dispose, loading counts as
			// complete.
			bool output = true;
			if (textureProvider != null)
			{
				output = textureProvider.loadingComplete;
			}

			return output;
		}

		private void PrepareTextureProviders()
		{
			if (textureProvider != null)
			{
				// The previous provider is disposed before it is replaced, so switching media
				// releases its content.
				textureProvider.Dispose();
			}
			// Type of texture we're interested in
			switch (mediaContentDescription.Type)
			{
				case MediaType.Picture:
					textureProvider = new StaticTextureProvider(mediaContentDescription, contentRegister, asynchronousLoad);
					break;

				case MediaType.Cube:
					// Cube media cannot be shown as a 2D texture and always raises an exception
					// here.
					throw new System.Exception("MediaProvider2D: Nein! No Cubes HERE!");

				case MediaType.Video:
					textureProvider = new VideoTextureProvider(mediaContentDescription, contentRegister, asynchronousLoad);
					break;
			}
		}

		public void ChangeMedia()
		{
			// Picks a random description through the base class and loads it by its ID.
			ChangeMedia(GetRandomMediaCDToLoad().MediaID);
		}

		public void ChangeMedia(uint MediaToLoad)
		{
			mediaContentDescription = GetMediaCDToLoad(MediaToLoad);
			PrepareTextureProviders();
		}

		public Texture2D GetTexture()
		{
			// Return texture
			return textureProvider.texture;
		}

		public override void PreDraw(Xen.FrameState state)
		{
			if (textureProvider!=null)
			{
				textureProvider.PreDraw(state);
			}
		}

		public override void Dispose()
		{
			if (textureProvider != null)
			{
				textureProvider.Dispose();
			}
			// Nulling the field makes a second Dispose, a later PreDraw or isLoadingComplete treat
			// the object as having no provider.
			textureProvider = null;
		}

		public override void Pause()
		{
			textureProvider.Pause();
		}

		public override void Resume()
		{
			textureProvider.Resume();
		}
	}

}
