/*
 * Plays the typing sound on an AudioSource, restarting it on each call and switching back to
 * NormalClip if the source holds another clip.
 */
using UnityEngine;

public class WriterAudio : MonoBehaviour
{
    public AudioSource Source;
    public AudioClip NormalClip;

    public void PlayClip()
    {
        if (Source == null)
        {
            Debug.Log("Writer audio source is null");
            return;
        }

        if (Source.clip != NormalClip)
        {
            Source.clip = NormalClip;
        }

        Source.Play();
    }
}
