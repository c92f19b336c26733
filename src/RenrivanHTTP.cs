/*
 * Web requests for the social features: the method a request is sent with, and the request itself
 * so that a caller can cancel a reply it no longer wants. This build has no network and the
 * Facebook graph calls go through the plug-in, which hands back no request, so no request is ever
 * in flight here.
 */
public class RenrivanHTTP
{
	public enum Methods
	{
		GET,
		POST,
	}

	public class Request
	{
		/// <summary>
		/// Stops the request before its reply; silent also drops the reply callback. With nothing
		/// ever in flight there is nothing to stop.
		/// </summary>
		public void Cancel(bool silent)
		{
		}
	}
}
