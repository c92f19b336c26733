// Stand-in for Facebook.Unity.IGraphResult (Facebook SDK for Unity): a Graph API answer.
namespace Facebook.Unity
{
	public interface IGraphResult : IResult
	{
	}
}
