/*
 * Builds a rotating ring-sphere of flat chips, numSphereLayers horizontal layers with
 * numChipsPerLayer chips each (39 by default), fed by a smaller pool of numTextureProviders
 * cube-map media providers (20 by default). A chip finds its provider by its ObjectId modulo the
 * pool size, so several chips share one provider. PreDraw runs in three passes: every provider
 * prepares, then each chip receives its provider's current texture cube, then every chip runs its
 * own PreDraw, so chips use the texture prepared this frame. Update and Draw simply forward to
 * each chip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Xen;
using Xen.Ex.Graphics;
using Xen.Ex.Graphics.Display;
using Xen.Ex.Graphics2D;
using Xen.Graphics;
using GameEngine;

namespace GameEngine.Menus.MenuLayouts
{
    public class SphericalChipsScene : GameObjectDrawable
    {
        int numSphereLayers = 3;
        int numChipsPerLayer = 13;
        int numTextureProviders = 20;

        float maxLayerAngle = MathHelper.ToRadians(17.0f);
        float layerAngleOffset = 0.0f;
        /// <summary>
        /// Copied into each chip when the sphere is built, so later changes do not reach chips that
        /// already exist.
        /// </summary>
        public float sphereRadius = 5.0f;

        float percentageOfScreenCovered = 0.5f;

        public List<SphericalChip> chipList = new List<SphericalChip>();
        List<MediaProviderCubeAdv> mediaProviders = new List<MediaProviderCubeAdv>();

        public SphericalChipsScene()
        {
            CreateSphere();
            List<CubeMapFace> faces = new List<CubeMapFace>()
            {
                CubeMapFace.NegativeZ,
                CubeMapFace.PositiveZ
            };

            //producing texture for every chip is really slow
            //texture providers supply textures for chips
            //numTextureProviders container is just an optimization, 
            //saves a bunch of GPU memory for previously unused rendertargets. 
            for( int i = 0; i < numTextureProviders; i++ )
            {
                // Each provider renders the two Z cube faces at half the screen size, with a
                // random theme and pictures only.
                mediaProviders.Add(
                    new MediaProviderCubeAdv( faces, percentageOfScreenCovered * Core.GraphicsEngine.ScreenSize, 
                                              MediaTheme.Random, new List<MediaType>() { MediaType.Picture },
                                              false, null, Core.GameEngine.Content, false )
                );
            }
        }
        private void CreateSphere()
        {
            //calculate initial layer angle offset
            float separatingAngle, layerAngle;
            // A single layer sits at angle 0. Otherwise layers are spread evenly from
            // -maxLayerAngle to +maxLayerAngle, so three layers at 17° give -17°, 0° and +17°.
            if( numSphereLayers == 1 ) 
            {
                separatingAngle = 0.0f;
                layerAngle      = 0.0f;
            } else {
                //num layers is 2 or more
                separatingAngle = 2.0f * maxLayerAngle / ( (float)numSphereLayers - 1.0f);
                layerAngle      = -maxLayerAngle + layerAngleOffset;
            }

            float chipLayerAngle = 0.0f;
            // With 13 chips this is about 0.483 rad, or 27.7°, between neighbouring chips.
            float chipSeparationAngle = 2.0f * MyMathHelper.Pi  / (float)numChipsPerLayer;

            //create chips one layer at a time
            SphericalChip chip;
            Random rand = new Random();
            float chipRotationAngle = 0.002f;

            for( int i = 0; i < numSphereLayers; i++ )
            {
                // The sign flips before each layer, so the rotation angles alternate: -0.002 for
                // the first layer, +0.002 for the second, and so on.
                chipRotationAngle *= -1.0f;
                for( int j = 0; j < numChipsPerLayer; j++ )
                { 
                    chip = new SphericalChip( new Vector3( 1.6f, 0.9f, 0.06f ) );
                    chip.sphereRadius      = sphereRadius;
                    chip.sphereRotation    = Quaternion.CreateFromAxisAngle( Vector3.Up, chipRotationAngle );
                    chip.sphereOrientation = Quaternion.CreateFromAxisAngle( Vector3.Up, chipLayerAngle );
                    chip.sphereLayerAngle  = layerAngle;

                    chip.surfaceNormalDeviation = 0.95f;    //should be a value between 0.95f and 1.0f
                   
                    chipList.Add( chip );

                    //stagger chip layout every layer
                    chipLayerAngle += chipSeparationAngle;
                }
                layerAngle += separatingAngle;
            }
        }
        private Vector3 GetNormRandVector3(Random rand)
        {
            Vector3 retVector = new Vector3( float.Epsilon + (float)(rand.NextDouble() * 0.2),       //<float.Epsilon  no x-axis
                                             0.4f,                                                   //                     y-axis
                                             float.Epsilon + (float)(rand.NextDouble() * 0.2) );     //<float.Epsilon  no z-axis
            
            retVector.Normalize();

            return retVector;
        }


        private void getChipTextureCrop(ChipMenu chip, out Vector2 cropOffset, out Vector2 cropSize)
        {
            Vector2 providerSize = Vector2.One;

            //crop strange shaped textures to square  
            //FIRST POINT RESIZES TO SAME ASPECT RATIO
            Vector2 cropSquare = new Vector2( chip.Scale.X );
            cropSize = cropSquare;
            while( cropSize.X > providerSize.X  ||  cropSize.X > providerSize.X )
            {
                cropSize.X = cropSize.X / 2.0f;
                cropSize.Y = cropSize.Y / 2.0f;
            }

            //SECOND POINT - RANDOM CROPPING IS DISABLED FOR PERFORMANCE
            //Picks a random spot in the texture to crop from
            cropOffset = Vector2.One;
            cropOffset.X = (providerSize.X - cropSize.X) * (float)MyMathHelper.Random.NextDouble();
            cropOffset.Y = (providerSize.Y - cropSize.Y) * (float)MyMathHelper.Random.NextDouble();

            cropOffset = Vector2.Zero;
            cropSize = Vector2.One;
        }

        public override UpdateFrequency Update(UpdateState state)
        {
            foreach( SphericalChip chip in chipList )
            {
                chip.Update(state);
            }
            return base.Update(state);
        }
        public override void PreDraw(FrameState state)
        {
            // Providers prepare first so the textures read in the next loop belong to this frame.
            foreach( MediaProviderCubeAdv provider in mediaProviders )
            {
                provider.PreDraw(state);
            }

            MediaProviderCubeAdv provider2;
            TextureCube tex;
            SphericalChip chip;
            foreach( SphericalChip clip in chipList )
            {
                chip = clip;
                provider2 = getTextureProviderForChip( chip );
                // GetTexture is called once per chip, so a shared provider is queried once for
                // every chip that maps to it.
                tex = provider2.GetTexture(); 
                
                //GET AND PROVIDE DATA FOR DISPLAY
                chip.SetTextureCube( ref tex );
            }
            
            foreach (SphericalChip clip in chipList)
            {
                chip = clip;
                chip.PreDraw(state);
            }


            base.PreDraw(state);
        }
        public override void Draw(DrawState state)
        {
            foreach( SphericalChip chip in chipList )
                chip.Draw(state);
            base.Draw(state);
        }
        
        private MediaProviderCubeAdv getTextureProviderForChip(SphericalChip chip)
        {
            // For example, ObjectId 47 maps to provider 47 % 20 = 7.
            int index = (int)chip.ObjectId % numTextureProviders;
            return mediaProviders[index];
        }
    }
}
