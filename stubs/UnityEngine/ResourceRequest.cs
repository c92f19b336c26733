// Stand-in for UnityEngine.ResourceRequest (Unity engine): an asynchronous Resources load; the asset is there once done.
namespace UnityEngine
{
	public class ResourceRequest : AsyncOperation
	{
		readonly Object loaded;

		internal ResourceRequest(Object loaded) : base(null)
		{
			this.loaded = loaded;
		}

		public Object asset
		{
			get { return loaded; }
		}
	}
}
