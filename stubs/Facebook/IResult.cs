// Stand-in for Facebook.Unity.IResult (Facebook SDK for Unity): what every call answers.
namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}
}
