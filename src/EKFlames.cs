/*
 * Treats a set of particle emitters as one fire and raises the static onStartFire and onStopFire
 * events only when the burning state actually changes. Awake puts the fire out without clearing
 * particles and subscribes to game restarts, which stop it and clear particles. While it burns,
 * Update counts time on fire and stops it once EKGame.Pridevel.Man.OnBike is true after 1.5
 * seconds.
 */
using System;
using UnityEngine;

public class EKFlames : MonoBehaviour
{
    /// <summary>
    /// These are static, so a listener hears every EKFlames instance without knowing which one
    /// fired.
    /// </summary>
    public static Action onStartFire;
    public static Action onStopFire;

    public ParticleSystem[] flameParticles;
    public Vector3 defaultRotation = new Vector3( 0, 0, -90 );
    private bool onFire = false;
    private float timeOnFire = 0;

    void Awake()
    {
        StopFire( false );
        EKGameState.onRestart += Restart;
    }

    void OnDestroy()
    {
        EKGameState.onRestart -= Restart;
    }

    void Restart()
    {
        StopFire( true );
    }

    void Update()
    {
        if( onFire )
        {
            timeOnFire += Time.deltaTime;

            if( EKGame.Pridevel.Man.OnBike && timeOnFire > 1.5f )
            {
                StopFire();
            }
        }
    }

    public void StartFire()
    {
        for( int i=0; i < flameParticles.Length; i++ )
        {
            PlayEmitter( flameParticles[ i ] );
        }

        // Relighting a burning fire resets the timer, which gives another 1.5 seconds before
        // Update can stop it.
        timeOnFire = 0;

        // The nested checks raise the event only on a change from not burning to burning.
        if( onFire == false )
        if( onStartFire != null )
        {
            onStartFire();
        }

        onFire = true;
    }

    public void StopFire( bool clear = false )
    {
        for( int i=0; i < flameParticles.Length; i++ )
        {
            StopEmitter( flameParticles[ i ], clear );
        }

        if( onFire == true )
        if( onStopFire != null )
        {
            onStopFire();
        }

        onFire = false;
    }

    private void PlayEmitter( ParticleSystem emitter )
    {
        if( emitter.enableEmission == false )
        {
            emitter.enableEmission = true;
        }
    }

    private void StopEmitter( ParticleSystem emitter, bool clear = false )
    {
        if( emitter.enableEmission == true )
        {
            emitter.enableEmission = false;
        }

        // Clearing also removes particles already emitted; without it, existing flames live out
        // their lifetime.
        if( clear == true )
        {
            emitter.Clear();
        }
    }
}
