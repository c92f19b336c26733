// Stand-in for the Facebook SDK's result objects (Facebook SDK for Unity): what FB answers.
namespace Facebook.Unity
{
	internal class FBResult : IGraphResult, ILoginResult
	{
		public string Error { get; private set; }
		public string RawResult { get; private set; }
		public bool Cancelled { get; private set; }

		public FBResult(string error, bool cancelled, string rawResult)
		{
			Error = error;
			Cancelled = cancelled;
			RawResult = rawResult;
		}
	}
}
