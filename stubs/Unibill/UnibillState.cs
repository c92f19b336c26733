// Stand-in for Unibill's UnibillState (Unibill billing plug-in): how initialisation went.
namespace Unibill
{
	public enum UnibillState
	{
		SUCCESS,
		CRITICAL_ERROR
	}
}
