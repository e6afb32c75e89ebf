/*
 * Serializable command holding only the route name it targets.
 */
using System;

[Serializable]
public class Jump : Command
{
	public string TargetRoute;
}
