using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using Microsoft.Xna.Framework;

using Xen;
using Xen.Camera;
using Xen.Graphics;
using Xen.Ex.Graphics;
using System.Xml.Serialization;
using PuzzleSimple;
using PuzzleDouble;
using GameEngine.LOGiC;

namespace GameEngine
{
	public class LevelAndDataManager
	{
		public LevelAndDataManager()
		{
			
		}

		public void PrepareMatch()
		{
			Load();
		}

		/// <summary>
		/// Builds the room for the configured puzzle type. The world is cleared first so nothing
		/// from the previous match stays beside the new room.
		/// </summary>
		public void Load()
		{
			// lets remove and dispose anything still in the game world
			Core.GameWorld.ClearAndDispose();

			GameObjectDrawable roomAsDrawable = null;

			switch( Core.MatchManager.Configuration.puzzleType )
			{
				case PuzzleType.Simple:
					 roomAsDrawable = new PuzzleSimple.PuzzleSimple();
					 break;

				case PuzzleType.Double:
					 roomAsDrawable = new PuzzleDouble.PuzzleDouble();
					 break;

				case PuzzleType.Gallery:
					 // Starts empty so MediaGallery still gets a list when no player is active.
					 List<uint> solvedMediaIDList = new List<uint>();
					 PlayerInformation GalleryPlayer = Core.SessionManager.GetCurrentActivePlayer();
					 if( GalleryPlayer != null )
						  solvedMediaIDList = GalleryPlayer.ScoreInformation.SolvedMediaIDList;

					 roomAsDrawable = new MediaGallery( solvedMediaIDList );
					 break;

				case PuzzleType.Stats:
					 roomAsDrawable = new StatsGallery();
					 break;
			}

			roomAsDrawable.Initialise();
			Core.GameWorld.AddGameObject( roomAsDrawable );
		}

		public void LoadLevelDataToGameWorld( string LevelName )
		{
			LevelName = "Content//level1.pml";

			// the only reason there's a list of level filenames is
			//    to check whether the level exists
			List<string> LevelDataList = new List<string>();
			var LevelDir = new DirectoryInfo( "this was replaced. the old code is at the end of this line" );
			if( LevelDir.Exists )
			{
				foreach( FileInfo fi in LevelDir.GetFiles( "*.pml" ) )
				{
					LevelDataList.Add( fi.FullName );
				}

				// Only one level of subdirectories is searched, so deeper .pml files are never
				// listed.
				foreach( DirectoryInfo di in LevelDir.GetDirectories() )
				{
					foreach( FileInfo fi in di.GetFiles( "*.pml" ) )
					{
						LevelDataList.Add( fi.FullName );
					}
				}
			}

			List<GameObjectDescriptor> levelData = new List<GameObjectDescriptor>();

			// Only the first file found is read. Files in the top directory are listed before
			// those in subdirectories.
			string fileName = LevelDataList[ 0 ];
			FileStream fileStream = File.Open( fileName, FileMode.Open, FileAccess.Read );
			// LevelData.listTypes lets the serializer read back the boxed values held in each
			// descriptor's ListValues.
			XmlSerializer serializer = new XmlSerializer( levelData.GetType(), LevelData.listTypes );
			// DTDs are refused and no resolver is set, so the file cannot pull in external
			// entities or documents.
			XmlReader reader = XmlReader.Create( fileStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null } );
			levelData = ( List<GameObjectDescriptor> ) serializer.Deserialize( reader );
			fileStream.Close();

			foreach( GameObjectDescriptor descriptor in levelData )
			{
				// create the gameobject, which is the same that was used to write the file
				descriptor.createGameObject();

				// load the values into the gameobject from storage
				descriptor.loadStoredValues();

				// let the gameobject perform the "add" to the game world
				descriptor.addObjectToGameWorld( Core.GameWorld );
			}
		}
	}
}
