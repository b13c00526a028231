/*
 * Shares one muted, looping VideoPlayer per media ID within each ContentRegister, using a
 * reference count. SharedVideoProviderAdv keeps a static list per register: it reuses a matching
 * resource and increments its count, or adds a new one that starts at 1. Loading happens once,
 * while the count is positive, and leaves the player paused. Each provider Dispose decrements the
 * count; at zero the player is stopped and disposed, and the resource is removed from its
 * register's list.
 */
using Microsoft.Xna.Framework.Media;
using Xen;
using System;
using System.Collections.Generic;

namespace GameEngine
{
	// This class holds the video resources we need access to in class "MediaProvider2D"
	public class SharedVideoResourceAdv : IDisposable, IContentOwner
	{
		public Video video = null;
		public VideoPlayer videoPlayer;
		public MediaContentDescription videoCD;
		/// <summary>
		/// Number of live users of this resource; it starts at 1 for the creator.
		/// </summary>
		public int counter;

		public SharedVideoResourceAdv(MediaContentDescription mediaCD)
		{
			videoPlayer = new VideoPlayer();
			videoPlayer.IsMuted = true;
			videoPlayer.IsLooped = true;

			videoCD = mediaCD;
			counter = 1;

		}

		// Increment resource counter to keep track of existing copies
		public SharedVideoResourceAdv GetSharedResource()
		{
			counter++;
			return this;
		}

		public void LoadContent(Xen.ContentState state)
		{
			if (video == null && counter > 0)
			{
				// The asset name is "Videos\" followed by the media ID, so each ID maps to one
				// video asset.
				video = state.Load<Video>("Videos\\" + videoCD.GetMediaId());
				videoPlayer.Play(video);
				// Play followed by Pause leaves the player loaded and stopped at the start, until
				// it is resumed.
				videoPlayer.Pause();
			}
		}

		public void Dispose()
		{
			counter -= 1;
			// Only the last user stops and disposes the player; earlier Dispose calls just lower
			// the count.
			if (counter == 0)
			{
				videoPlayer.Stop();
				videoPlayer.Dispose();
			}
		}
	}

	// This class provides a wrapper for "SharedVideoResourceAdv" objects.
	// Loads requested resources (or provides existing ones).	
	public class SharedVideoProviderAdv : IDisposable, IContentOwner
	{
		/// <summary>
		/// Static, so resources are shared by all providers that use the same ContentRegister.
		/// </summary>
		static Dictionary<ContentRegister, List<SharedVideoResourceAdv>> vidContentDic= new Dictionary<ContentRegister,List<SharedVideoResourceAdv>>();
		ContentRegister contReg;
		public SharedVideoResourceAdv videoPlayerResource = null;
		
		public SharedVideoProviderAdv(MediaContentDescription mediaCD, ContentRegister contentReg)
		{
			contReg = contentReg;
			if (!vidContentDic.ContainsKey(contReg))
			{
				vidContentDic.Add(contReg, new List<SharedVideoResourceAdv>());
			}

			// Every matching entry adds a user through GetSharedResource.
			foreach (SharedVideoResourceAdv spr in vidContentDic[contReg]) 
			{
				if (spr.videoCD.MediaID == mediaCD.MediaID) 
				{
					videoPlayerResource = spr.GetSharedResource();
				}
			}

			if (videoPlayerResource == null) 
			{
				videoPlayerResource = new SharedVideoResourceAdv(mediaCD);
				vidContentDic[contReg].Add(videoPlayerResource);
			}
		}

		public void Dispose() 
		{
			videoPlayerResource.Dispose();
			int idx=vidContentDic[contReg].IndexOf(videoPlayerResource);
			// The resource is removed from the list only once its count has reached zero, so later
			// providers with the same media ID create a fresh one.
			if (vidContentDic[contReg][idx].counter == 0) 
			{
				vidContentDic[contReg].Remove(videoPlayerResource);
			}
		}

		public void LoadContent(Xen.ContentState state)
		{
			videoPlayerResource.LoadContent(state);
		}
	}
}
