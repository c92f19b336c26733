// Stand-in for the PowerTools plug-in namespace: the game only imports it (FEHUD.cs) and uses none of its
// types, so this holds nothing but the namespace.
namespace PowerTools
{
	internal static class PowerTools
	{
	}
}
