/*
 * Darkens every SpriteRenderer, TDQuad and TextMeshPro under this object toward black by a fade
 * amount, in edit mode as well as in play. GrabColors records their original colors while unfaded,
 * and Fade rescales those stored colors, so repeated calls never compound. OnValidate and
 * animation updates pass the public fade field into Fade, and disabling restores the originals.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EKHUDFade : MonoBehaviour
{
    Color32[] colors;
    SpriteRenderer[] renderers;
    TDQuad[] quads;
    TMPro.TextMeshPro[] texts;
    float curFade;
    public float fade;

    void OnValidate()
    {
        if ( curFade == fade )
            return;
        Fade( fade );
    }

    /// <summary>
    /// Only RGB is scaled, by 1 - fade, and the stored alpha is kept. For example, fade 0.25 turns
    /// a stored (200,100,40) into about (150,75,30), and fade 1 gives black. The colors array is
    /// read in the same renderer, quad, text order that GrabColors filled it.
    /// </summary>
    public void Fade( float fade )
    {
        curFade = fade;
        fade = 1-fade;
        int idx = 0;

        if ( renderers != null )
        {
            for ( int i=0; i<renderers.Length; i++ )
            {
                Color c = colors[ idx++ ];
                c.r *= fade;
                c.g *= fade;
                c.b *= fade;
                renderers[i].color = c;
            }
        }


        if ( quads != null )
        {
            for ( int i=0; i<quads.Length; i++ )
            {
                Color c = colors[ idx++ ];
                c.r *= fade;
                c.g *= fade;
                c.b *= fade;
                quads[i].Color = c;
            }
        }

        if ( texts != null )
        {
            for ( int i=0; i<texts.Length; i++ )
            {
                Color c = colors[ idx++ ];
                c.r *= fade;
                c.g *= fade;
                c.b *= fade;
                texts[i].color = c;
            }
        }
    }
    void OnEnable()
    {
        GrabColors();
    }

    public void GrabColors()
    {
        // Colors are captured only while unfaded, so darkened values are never stored as
        // originals.
        if ( curFade != 0 )
            return;

        renderers = GetComponentsInChildren< SpriteRenderer >( true );
        quads = GetComponentsInChildren< TDQuad >( true );
        texts = GetComponentsInChildren< TMPro.TextMeshPro >( true );

        colors = new Color32[ renderers.Length + quads.Length + texts.Length ];
        int idx = 0;

        if ( renderers != null )
        {
            for ( int i=0; i<renderers.Length; i++ )
                colors[ idx++ ] = renderers[i].color;
        }

        if ( quads != null )
        {
            for ( int i=0; i<quads.Length; i++ )
                colors[ idx++ ] = quads[i].Color;
        }

        if ( texts != null )
        {
            for ( int i=0; i<texts.Length; i++ )
                colors[ idx++ ] = texts[i].color;
        }
        curFade = fade-1;
        // Reapplies the current fade to the freshly captured colors.
        Fade( fade );
    }

    void OnDisable()
    {
        // Restores the original colors and resets curFade to 0, so the next OnEnable captures
        // colors again.
        Fade( 0 );
    }

    /// <summary>
    /// Runs after an Animator writes properties, so an animated fade field takes effect through
    /// OnValidate.
    /// </summary>
    void OnDidApplyAnimationProperties()
    {
        OnValidate();
    }
}
