// Stand-in for Facebook.Unity.InitDelegate (Facebook SDK for Unity): called when FB.Init has finished.
namespace Facebook.Unity
{
	public delegate void InitDelegate();
}
