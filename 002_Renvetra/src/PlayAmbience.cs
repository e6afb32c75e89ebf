/// <summary>
/// PlayBGM subtype adding nothing, so it carries the same sound fields.
/// </summary>
public class PlayAmbience : PlayBGM
{
}
