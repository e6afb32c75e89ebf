/*
 * Video-call fade data: a numeric fade type and a colour defaulting to black.
 */
using UnityEngine;

public class FadeVideoCall : Command
{
    public int FadeType; // 0: FadeIn; 1: FadeOut; 2: Flash;
    public UnityEngine.Color FadeColor = UnityEngine.Color.black;
}
