/*
 * A chapter built from JSON: assigning a token list to TokenList turns each token into the Command
 * subclass named by its "Type" field and keeps them in order, while CommandList stays out of JSON.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

[System.Serializable]
public class Chapter : ChapterHeader
{
    private List<Command> _commandList;
    public bool HasQuestion;
    public List<Question> Questions;

    public Chapter()
    {
    }

    /// <summary>
    /// Copies only Id, Title, Summary and a new command list holding the same Command objects;
    /// BookId, HasQuestion and Questions stay default.
    /// </summary>
    public Chapter(Chapter other)
    {
        this.Id = other.Id;
        this.Title = other.Title;
        this.Summary = other.Summary;
        this._commandList = new List<Command>(other.CommandList);
    }

    public List<JToken> TokenList
    {
        set
        {
            _commandList = new List<Command>();

            foreach (JToken token in value)
            {
                AddCommand(token);
            }
        }
    }

    [JsonIgnore]
    public List<Command> CommandList
    {
        get => _commandList;
        set => _commandList = value;
    }

    protected void AddCommand(JToken token)
    {
        //GET TYPE
        string typeString = token["Type"].ToString();
        // Any name that cannot be resolved to a type, or that names a type not derived from
        // Command, is rejected.
        Type myType = Type.GetType(typeString);

        if (myType == null || !typeof(Command).IsAssignableFrom(myType))
        {
            throw new JsonSerializationException("Unknown command type: " + typeString);
        }


        //ADD GENERIC JSON DESERIALIZATION METHOD
        MethodInfo toObjectMethod = typeof(JToken).GetMethod("ToObject", new Type[]{});
        // Builds JToken.ToObject<T>() for the runtime type, so the token becomes that subclass
        // rather than the base Command.
        toObjectMethod = toObjectMethod.MakeGenericMethod(myType);
        
        
        //ADD KE COMMAND LIST
        Command cmd = (Command) toObjectMethod.Invoke(token, new object[] {});
        _commandList.Add(cmd);
    }


}
