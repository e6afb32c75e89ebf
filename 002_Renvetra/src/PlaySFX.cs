/*
 * Sound-effect command extending Sound with a wait flag and volume defaulting to 1.
 */
using System;

[Serializable]
public class PlaySFX : Sound
{
    public bool WaitUntilFinished;
    public float Volume = 1;
}
