/*
 * Fades an AudioSource out or in by adding a temporary FadeOutSound component to its object. The
 * component changes the volume in ten equal steps of 0.1 over the given time and then destroys
 * itself. A fade-in first cancels and removes any fade component already present, so two fades do
 * not change the same volume at once.
 */
using UnityEngine;
using System.Collections;

public class FadeOutSound : MonoBehaviour
{
    public AudioSource audioSource;

    public static void FadeOutAudioSource( AudioSource source )
    {
        if( !source.isPlaying )
            return;

        FadeOutSound fadeOut = source.gameObject.AddComponent<FadeOutSound>();
        fadeOut.audioSource = source;
        // Fade-outs are skipped for a source that is not playing and always last 0.1 s, i.e. ten
        // steps of 0.01 s.
        fadeOut.Fade( 0.1f );
    }

    public static void FadeInAudioSource( AudioSource source )
    {
        // Cancel any fade-out component
        FadeOutSound oldFadeOut = source.gameObject.GetComponent<FadeOutSound>();
        if( oldFadeOut != null )
        {
            oldFadeOut.Cancel();
            Destroy( oldFadeOut );
        }

        // Volume is set to zero before Play, so the fade-in starts from silence.
        source.volume = 0.0f;
        source.Play();

        FadeOutSound fade = source.gameObject.AddComponent<FadeOutSound>();
        fade.audioSource = source;
        fade.FadeIn( 0.1f );
    }

    public void Fade( float time )
    {        
        // Coroutines are started by string name so that Cancel can stop them with
        // StopCoroutine(string).
        StartCoroutine( "tickFade", time );
    }

    public void FadeIn( float time )
    {
        StartCoroutine( "tickFadeIn", time );
    }

    public void Cancel()
    {
        StopCoroutine( "tickFade" );
        StopCoroutine( "tickFadeIn" );
    }

    IEnumerator tickFade( float totalTime )
    {
        for( int i = 0; i < 10; i++ )
        {
            yield return new WaitForSeconds( totalTime / 10.0f );
            audioSource.volume -= 0.1f;
        }            

        // Starting from volume 1, ten subtractions of 0.1 may leave a small float remainder, so
        // the volume is forced to 0 before stopping; it is then set back to 1 so the next Play is
        // audible.
        audioSource.volume = 0.0f;
        audioSource.Stop();
        audioSource.volume = 1.0f;

        Destroy( this );
    }

    IEnumerator tickFadeIn( float totalTime )
    {
        for( int i = 0; i < 10; i++ )
        {
            yield return new WaitForSeconds( totalTime / 10.0f );
            audioSource.volume += 0.1f;
        }            

        audioSource.volume = 1.0f;
        Destroy( this );
    }
}
