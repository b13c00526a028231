/*
 * Picks media descriptions from a media list shared by all providers, following each provider's
 * theme, allowed types, repeat rule and exception list. The list is loaded once, through
 * LoadContent, when the first provider is built. A static record of used IDs lets providers avoid
 * repeats across instances until ClearUsedTextures empties it. Subclasses call
 * GetRandomMediaCDToLoad or GetMediaCDToLoad, which store the chosen ID on the instance and record
 * it as used. GetOwnMediaContentDescription later looks that ID up again.
 */
using System.Collections.Generic;
using Xen;


namespace GameEngine
{        
	public partial class MediaProvider: IContentOwner, System.IDisposable, IPreDraw
	{
		// Management of the media list
		protected static List<MediaContentDescription> MediaList;
		/// <summary>
		/// Shared by all instances, and each ID appears at most once because both pick methods
		/// check before adding.
		/// </summary>
		protected static List<uint> mediaUsed = new List<uint>();
		/// <summary>
		/// Starts empty and is replaced only when the constructor gets a non-null list. It only
		/// matters when the theme is Unsolved.
		/// </summary>
		protected List<uint> mediaExceptionList = new List<uint>();
		public static MediaContentDescription invalidDescription = MediaContentDescription.GetInvalidMediaContentDescription();
		
		
		/// <summary>
		/// A linear scan returns the first entry with the ID. An unknown ID yields the shared
		/// invalid description, not null.
		/// </summary>
		public static MediaContentDescription GetMediaContentDescription(uint MediaID)
		{
            foreach (MediaContentDescription description in MediaList)
                if (description.MediaID == MediaID)
                    return description;
            return invalidDescription;// return an invalid one by default
		}
		
		public static void ClearUsedTextures()
		{
			mediaUsed.Clear();
		}
		
		public static List<uint> GetUsedMediaList()
		{
			// Returns the live static list, so a caller's edits change what later picks treat as
			// used.
			return mediaUsed;
		}
		
		public static int SizeOfMediaLibrary { get { return MediaList.Count; } }
		
		public static int SizeOfMediaLibraryByTheme(MediaTheme Theme)
		{
			int ret = 0;
			foreach(MediaContentDescription des in MediaList)
			{
				if(des.Themes.Contains(Theme))
				{
					ret ++;
				}
			}
			return ret;
		}
		
		public static int SizeOfMediaIDListByTheme(List<uint> MediaIDList, MediaTheme Theme)
		{
			int ret = 0;
			foreach(uint mediaID in MediaIDList)
			{
				if(GetMediaContentDescription(mediaID).Themes.Contains(Theme))
				{
					ret ++;
				}
			}
			
			return ret;
		}
		
		public static int SizeOfMediaLibraryByType(MediaType Type)
		{
			int ret = 0;
			foreach(MediaContentDescription des in MediaList)
			{
				if(des.Type == Type)
				{
					ret ++;
				}
			}
			return ret;
		}
		
		public static int SizeOfMediaIDListByType(List<uint> MediaIDList, MediaType Type)
		{
			int ret = 0;
			foreach(uint mediaID in MediaIDList)
			{
				if(GetMediaContentDescription(mediaID).Type == Type)
				{
					ret ++;
				}
			}
			
			return ret;
		}
		
		protected MediaContentDescription GetRandomMediaCDToLoad()
		{
			int rand;
			bool cond1;
			bool cond2;
			bool cond3;
			bool cond4;
			int count = 0;
			// This is the retry budget. With 50 entries, 151 random draws can fail before the
			// fallback scan runs on the next pass.
			int maxTry = MediaList.Count*3;
			do
			{
				cond4 = false;	
				cond1 = false;
				cond2 = false;
				cond3 = false;
				rand = MyMathHelper.Random.Next(0, MediaList.Count);
				MediaContentDescription pDescription = MediaList[rand];
				uint pMediaID = MediaList[rand].MediaID;
				
				// cond1 means the theme fits (Random and Unsolved accept any theme) and cond2
				// means the type is allowed. cond3 means Unsolved mode and an excepted ID, and
				// cond4 means already used while repeats are off. A draw is kept only when cond1
				// and cond2 hold and neither cond3 nor cond4 does.
				if(this.mediaTheme == MediaTheme.Random || this.mediaTheme == MediaTheme.Unsolved  || 
					pDescription.Themes.Contains(this.mediaTheme))//If the mode is mixed always return true;
				{
					cond1 = true;
				}
				
				if(mediaTypeList.Contains(pDescription.Type))
				{
					cond2 = true;
				}
				
				if(mediaExceptionList != null && this.mediaTheme == MediaTheme.Unsolved)
				{
					if(mediaExceptionList.Contains(pMediaID))
					{
						cond3 = true;	
					}
				}
				
				if(mediaUsed.Contains(pMediaID) && !allowRepeatedMedia)
				{	
					cond4 = true;
				}
			
				
				// Fallback scan: it skips entries that are used (with repeats off) or of a
				// disallowed type. Each remaining entry becomes the candidate, and the scan stops
				// at the first one that passes the exception rule in Unsolved mode or matches the
				// theme otherwise; if none stops it, the last candidate stays.
				if(count>maxTry)//If it never found any new media
				{
					//then find any media in that seems remotely correct :P.
					foreach(MediaContentDescription des in MediaList)
					{
						if(mediaUsed.Contains(des.MediaID) && !allowRepeatedMedia)//If already used and the repetition is blocked
						{
							continue;//skip to next media
						}
              			if(!mediaTypeList.Contains(des.Type))//If the type is not acceptable
						{
							continue;//skip to next media						
						}
							rand = MediaList.IndexOf(des); // use first acceptable media found

						if(mediaExceptionList != null && this.mediaTheme == MediaTheme.Unsolved)
						{
							if(!mediaExceptionList.Contains(des.MediaID))
							{
								break;
							}
						}
						else if(des.Themes.Contains(this.mediaTheme) || this.mediaTheme == MediaTheme.Random)//If the theme is acceptable
						{
							break;//use this media
						}
						
					}
					
					cond1 = true;
					cond2 = true;
					cond3 = false;
					cond4 = false;
				}
				else
				{
					count++;
				}
				
			}while(!(cond1       && cond2       && !cond3)       || cond4       );
			
			//If this one has reached the end it means the media found must be fine.
			this.mediaID = MediaList[rand].MediaID;
			// The chosen ID, already stored on the instance, joins the shared used list only if it
			// is absent.
			if(!mediaUsed.Contains(mediaID))
			{
				mediaUsed.Add(mediaID);
			}
			
			return MediaList[rand];
		}
		
		protected MediaContentDescription GetMediaCDToLoad(uint MediaID)
		{
		
			
			// Takes the requested ID with no theme, type or repeat checks.
			this.mediaID = MediaID;
			if(!mediaUsed.Contains(mediaID))
			{
				mediaUsed.Add(mediaID);
			}
			return GetMediaContentDescription(mediaID);
		}
		
		public MediaContentDescription GetOwnMediaContentDescription()
		{
			return GetMediaContentDescription(this.mediaID);
		}
		
		
	    // Control own media container
		protected MediaTheme mediaTheme;
		protected List<MediaType> mediaTypeList;
		protected bool allowRepeatedMedia;
		protected Xen.ContentRegister contentRegister;
		
		//local media ID;
		private uint mediaID = MediaContentDescription.InvalidMediaID;
		//If Async
		protected bool asynchronousLoad;
				
		
		public MediaProvider(MediaTheme Theme, List<MediaType> TypeList,
			bool AllowRepeatedMedia, List<uint> ExceptionList,Xen.ContentRegister contentRegister, bool asynchronousLoad)
		{
			this.asynchronousLoad = asynchronousLoad;
			this.contentRegister = contentRegister;
			mediaTheme = Theme;
			mediaTypeList = TypeList;
			allowRepeatedMedia = AllowRepeatedMedia;
			if(ExceptionList != null)
			{
				mediaExceptionList = ExceptionList;
			}
			//LOADS MEDIA LIST;
			if (MediaList == null)
			{
				// Only the first provider triggers this load. LoadContent fills the static list
				// that later instances and the static queries rely on.
				Core.LoaderManager.SynchronousLoadContent(this, Core.GameEngine.Content);
			}
		}

		//Implementation of the IContentOwner interface

        public void LoadContent(ContentState state)
        {
            if (MediaList == null)
            {
                MediaList = state.Load<List<MediaContentDescription>>("PuzzleMediaList");
            }					
			
        }

        public virtual void UnloadContent(Xen.ContentRegister content, DrawState state)
        {
        }
	}
}
