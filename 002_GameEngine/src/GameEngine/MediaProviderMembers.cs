using Xen;

namespace GameEngine
{
	/// <summary>
	/// The members every media provider (2D, cube) overrides: loading state, pre-draw, release and playback.
	/// </summary>
	public partial class MediaProvider
	{
		public virtual bool isLoadingComplete()
		{
			return true;
		}

		public virtual void PreDraw(FrameState state)
		{
		}

		public virtual void Dispose()
		{
		}

		public virtual void Pause()
		{
		}

		public virtual void Resume()
		{
		}
	}
}
