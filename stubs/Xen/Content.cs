// Stand-in for Xen's content loading (Xen.ContentRegister, ContentState, IContentOwner) and the
// Xen content types the project loads. Assets are read through MonoGame's ContentManager.
using System;
using System.Collections.Generic;

namespace Xen
{
	public interface IContentOwner
	{
		void LoadContent(ContentState state);
	}

	/// <summary>Loads an asset by name from the application's content folder.</summary>
	public class ContentState
	{
		readonly Application _application;

		internal ContentState(Application application)
		{
			_application = application;
		}

		public T Load<T>(string assetName)
		{
			string name = assetName.Replace("//", "/").Replace('\\', '/');
			lock (_application.ContentManager)
				return _application.ContentManager.Load<T>(name);
		}
	}

	/// <summary>Holds content owners and has each one load its content when it is added.</summary>
	public class ContentRegister : IDisposable
	{
		readonly Application _application;
		readonly List<IContentOwner> _owners = new List<IContentOwner>();

		public ContentRegister(Application application)
		{
			_application = application;
		}

		public void Add(IContentOwner owner)
		{
			_owners.Add(owner);
			owner.LoadContent(new ContentState(_application));
		}

		public void Dispose()
		{
			_owners.Clear();
		}
	}
}

namespace Xen.Ex.Graphics.Content
{
	/// <summary>Xen model data; drawing is inert, so it holds nothing (built from an empty XML asset).</summary>
	public class ModelData
	{
	}

	public class GeometryData
	{
	}

	/// <summary>Xen particle system data; drawing is inert, so it holds nothing.</summary>
	public class ParticleSystemData
	{
	}

}
