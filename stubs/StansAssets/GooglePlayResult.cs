// Stand-in for GooglePlayResult (Stan's Assets Google Play plug-in): whether a service call succeeded.
public class GooglePlayResult
{
	public bool isSuccess { get; private set; }

	public GooglePlayResult(bool isSuccess)
	{
		this.isSuccess = isSuccess;
	}
}
