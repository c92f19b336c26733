/*
 * The namespace of the studio's shared code. FEHUD imports it; nothing in it is called today, so
 * the namespace holds only this empty class.
 */
namespace TDCommon
{
	public static class TDCommon
	{
	}
}
