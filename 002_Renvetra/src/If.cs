/*
 * Condition command holding a variable name, operator and type, a comparison name, string, int and
 * bool values, and an indent level.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class If : Command
{
    public int IndentLevel;

    public string VariableName;
    public EnumList.CompareOperator OperatorType;
    public EnumList.VarType VarType;
    public string VarComparisonName;
    public string StringValue;
    public int IntValue;
    public bool BoolValue;
}
