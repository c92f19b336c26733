// Stand-in for Facebook.Unity.ILoginResult (Facebook SDK for Unity): a sign-in answer.
namespace Facebook.Unity
{
	public interface ILoginResult : IResult
	{
	}
}
