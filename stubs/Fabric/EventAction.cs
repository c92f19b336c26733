// Stand-in for Fabric.EventAction (Fabric audio middleware): what a posted event asks of its sound.
namespace Fabric
{
	public enum EventAction
	{
		PlaySound,
		StopSound,
		SetVolume,
		SetPitch,
		SetState,
		ClearState
	}
}
