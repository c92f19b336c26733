// Stand-in for UnityEngine.WWW (Unity engine): there is no network here, so every request is done at once with the error "offline".
namespace UnityEngine
{
	public class WWW
	{
		public WWW(string url)
		{
			this.url = url;
		}

		public string url { get; private set; }

		public bool isDone
		{
			get { return true; }
		}

		public string error
		{
			get { return "offline"; }
		}

		public Texture2D texture
		{
			get { return null; }
		}

		public void Dispose()
		{
		}
	}
}
