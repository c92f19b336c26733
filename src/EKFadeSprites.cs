/*
 * Tints every SpriteRenderer and TDQuad beneath this object with a colour blended from normal to
 * faded by fade, and reapplies it on enable, on validation and after animation changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EKFadeSprites : MonoBehaviour
{
    public Color normal;
    public Color faded;

    private SpriteRenderer[] renderers;
    private TDQuad[] quads;

    private float curFade;

    public float fade;

    private void OnValidate()
    {
        if( curFade == fade )
            return;

        curFade = fade;

        // fade 0 gives normal and fade 1 gives faded.
        Color col = Color.Lerp( normal, faded, curFade );

        if( renderers != null )
        {
            for( int i = 0; i < renderers.Length; i++ )
            {
                renderers[ i ].color = col;
            }
        }

        if( quads != null )
        {
            for( int i = 0; i < quads.Length; i++ )
            {
                quads[ i ].Color = col;
            }
        }
    }

    private void OnEnable()
    {
        renderers = GetComponentsInChildren<SpriteRenderer>();
        quads = GetComponentsInChildren<TDQuad>();
        // Setting this one below fade makes OnValidate's equality check fail, so the colour is
        // applied right after the components are collected.
        curFade = fade - 1;

        OnValidate();
    }

    private void OnDidApplyAnimationProperties()
    {
        OnValidate();
    }
}
