/*
 * Each frame, shows the bike body's speed to one decimal place, coloured by the static
 * limitingSpeed flag, whenever a rider and a bike exist.
 */
using UnityEngine;

public class FEHUDDebugVisuals : MonoBehaviour 
{
    public UIText speed;
    public Color normalSpeedCol;
    public Color limitSpeedCol;

    public static bool limitingSpeed = false;

    private void Update()
    {
        if (EKGame.Pridevel != null)
        {
            EKBike bike = EKGame.Pridevel.Bike;

            if (bike != null)
            {
                speed.Text = string.Format("{0:0.0}", bike.bikeBody.velocity.magnitude);
                speed.Color = (FEHUDDebugVisuals.limitingSpeed) ? limitSpeedCol : normalSpeedCol;
            }
        }
    }
}
