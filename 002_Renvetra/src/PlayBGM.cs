/*
 * Music command data extending Sound with wait, loop, start time and fade duration.
 */
using System;

[Serializable]
public class PlayBGM : Sound
{
    public bool WaitUntilFinished;
    public bool IsLoop;
    public float StartTime;
    public float FadeDuration;
}
