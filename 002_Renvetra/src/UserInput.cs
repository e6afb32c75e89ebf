/*
 * Serializable command holding a variable name and a description text.
 */
using System;

[Serializable]
public class UserInput : Command {
    public string VariableName;
    public string Description;
}
