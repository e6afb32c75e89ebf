/*
 * Serializable command with no fields beyond the base Command ones.
 */
using System;

[Serializable]
public class HideAllBox : Command
{
}
