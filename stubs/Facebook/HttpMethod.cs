// Stand-in for Facebook.Unity.HttpMethod (Facebook SDK for Unity): the Graph API request method.
namespace Facebook.Unity
{
	public enum HttpMethod
	{
		GET,
		POST
	}
}
