/*
 * Animates flame images by advancing a fractional frame counter and giving each UIImagePro the
 * sprite at the rounded counter plus that image's offset. Update advances the counter by game time
 * when autoPlay is set. OnValidate advances it by real time on editor and animation changes.
 * FlareUp fires an Animator trigger and stores a callback for OnFinishedFlareUp.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class EKFlame : MonoBehaviour
{
    public float speed;
    public float frameNumber;
    public Sprite[] sprites;
    public UIImagePro[] images;
    public float[] offsets;

    private float lastTime;

    public bool autoPlay;

    private void OnDidApplyAnimationProperties()
    {
        OnValidate();
    }

    private void OnValidate()
    {
        float t = Time.realtimeSinceStartup;
        float dt = t - lastTime;
        // The first call has no earlier time, so it counts as zero elapsed time.
        if( lastTime == 0 )
            dt = 0;
        lastTime = t;

        frameNumber += dt * speed;
        UpdateFlames();
    }

    private void UpdateFlames()
    {
        for( int i = images.Length - 1; i >= 0; i-- )
        {
            // For example, a counter of -3.4 with offset 1 gives 4.4, which rounds to 4 and picks
            // sprite 1 of 3.
            float f = Mathf.Abs( frameNumber );
            if( offsets.Length > 0 )
            {
                f += offsets[ i % offsets.Length ];
            }
            Sprite sp = sprites[ Mathf.RoundToInt( f ) % sprites.Length ];
            if( sp != images[ i ].sprite )
            {
                images[ i ].sprite = sp;
            }
        }
    }

    private void Update()
    {
        if( autoPlay )
        {
            frameNumber += Time.deltaTime * speed;
            UpdateFlames();
        }
    }

    private System.Action onFinished;
    /// <summary>
    /// Without an Animator the callback is not stored, so it is never invoked.
    /// </summary>
    public void FlareUp( System.Action onFinished )
    {
        var ani = GetComponent<Animator>();
        if( ani )
        {
            this.onFinished = onFinished;
            ani.SetTrigger( "FlareUp" );
            Debug.Log("---------------RSA");
        }
    }

    public void OnFinishedFlareUp()
    {
        if( onFinished != null )
            onFinished();
    }
}
