/*
 * Holds variable type and operator as ints, a name, and string, int and bool values.
 */
using System;
using Newtonsoft.Json;

[Serializable]
public class SetVariable : Command
{
    public int VarType;
    public string VarName;
    public int Operator;
    public string StringValue;
    public int IntValue;
    public bool BoolValue;
}
