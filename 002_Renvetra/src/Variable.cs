/*
 * Typed story variable; Copy is a memberwise clone, so copies share only immutable strings.
 */
using System;

[Serializable]
public class Variable
{
    public string BookId;
    public string Name;
    public EnumList.VarType Type;
    public string StringValue;
    public int IntValue;
    public bool BoolValue;

    public Variable Copy()
    {
        return (Variable)MemberwiseClone();
    }
}
