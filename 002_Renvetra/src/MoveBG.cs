/*
 * Background move command holding a destination name and a duration.
 */
using System;

[Serializable]
public class MoveBG : Command {
    public string To;
    public float Duration;
}
