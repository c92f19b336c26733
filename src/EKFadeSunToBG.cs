/*
 * Blends a TDRotaryStripes sun into its background as fade goes from 0 to 1. Every stripe colour
 * moves from sunColor to bgStripeColor, radius[1] of stripe 1 shrinks from normalRadius to zero,
 * and the camera background moves from camInGameColor to camBGColor; the stripe mesh is then
 * rebuilt.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EKFadeSunToBG : MonoBehaviour
{
    public TDRotaryStripes stripes;
    public Color32 bgStripeColor;
    public Color32 sunColor;
    public Color32 camBGColor;
    public Color32 camInGameColor;
    public Camera cam;
    public float normalRadius = 3.72f;

    private float curFade;

    public float fade;

    private void OnValidate()
    {
        if( curFade == fade )
            return;

        curFade = fade;

        if( cam == null || stripes == null )
            return;

        Color32 col = Color32.Lerp( sunColor, bgStripeColor, fade );
        // For example, fade 0.5 with normalRadius 3.72 gives 1.86.
        stripes.def.stripes[ 1 ].radius[ 1 ] = Mathf.Lerp( normalRadius, 0f, fade );
        for( int i = 0; i < stripes.def.stripes.Length; i++ )
        {
            TDRotaryStripes.Stripe stripe = stripes.def.stripes[ i ];
            for( int c = 0; c < stripe.colours.Length; c++ )
            {
                stripe.colours[ c ] = col;
            }
        }
        cam.backgroundColor = Color32.Lerp( camInGameColor, camBGColor, fade );

        stripes.UpdateMesh();
    }

    private void Awake()
    {
        // Forces the first OnValidate past its unchanged-fade check.
        curFade = fade - 1;

        OnValidate();
    }

    private void OnDidApplyAnimationProperties()
    {
        OnValidate();
    }
}
