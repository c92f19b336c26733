// Stand-in for Facebook.Unity.FacebookDelegate<T> (Facebook SDK for Unity): a call's answer.
namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;
}
