/*
 * Implemented by a screen that decides what the info bar does while it is shown: FEInfoBar asks
 * the screen being entered, with the data it was entered with.
 */
public interface FEDisableInfoBar
{
	FEInfoBar.InforBarAction ShouldDisable(object sceneData);
}
