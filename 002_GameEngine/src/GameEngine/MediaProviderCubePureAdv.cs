/*
 * Cube provider that picks a random media description under the given rules as soon as it is
 * constructed. It hands that description to a CubeTextureProviderAdv, exposes that provider's cube
 * texture and loading flag, and disposes it in turn.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


using Xen;
using Xen.Camera;
using Xen.Graphics;


namespace GameEngine
{
	public class MediaProviderCubePureAdv : MediaProviderCubeLikeAdv
	{
		
		MediaContentDescription mediaContentDescription;
		CubeTextureProviderAdv textureProvider;
		
		public MediaProviderCubePureAdv(MediaTheme MediaTheme,  List<MediaType> MediaTypeList, bool AllowRepeatedMedia, List<uint> ExceptionList,
			  Xen.ContentRegister contentRegister, bool asynchronousLoad) : 
			base(MediaTheme, MediaTypeList, AllowRepeatedMedia, ExceptionList, 
			 contentRegister, asynchronousLoad)
		{
			this.drawTargetCube = new DrawTargetTextureCube(new Camera2D(), 1);
			this.desiredTextureSize = Vector2.One;
			// The random pick records the media ID as used before the texture provider is created.
			mediaContentDescription = this.GetRandomMediaCDToLoad();
			textureProvider = new CubeTextureProviderAdv(mediaContentDescription, 
													 this.contentRegister,
													 asynchronousLoad );
		}
	
		
	
		public override TextureCube GetTexture()
		{
			// Returns the provider's current cube. isLoadingComplete reports the provider's own
			// loading flag.
			return textureProvider.textCube;
		}
	
		public override bool isLoadingComplete()
		{
			return textureProvider.loadingComplete;
		}

        public override void PreDraw(FrameState state)
        {            
        }

        public override void Dispose()
        {
			textureProvider.Dispose();
        }
	}
	
}
