/*
 * Base sound command data holding a sound's id and name for subclasses.
 */
using System;
using Newtonsoft.Json;

[Serializable]
public class Sound : Command
{
    public string SoundId;
    public string SoundName;
}
