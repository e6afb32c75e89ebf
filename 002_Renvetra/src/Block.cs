/*
 * Names a block of script commands and keeps them in the order AddCommand appends them;
 * OnBlockFinished starts as an empty delegate so it can be invoked without a null check.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Newtonsoft.Json;

public class Block
{
    // Define Variable
    public string BlockName;
    
    public UnityAction<string> OnBlockFinished = delegate (string blockName) { };

    public List<Command> CommandList;

    public Block(string name)
    {
        BlockName = name;
        CommandList = new List<Command>();
    }

    public void AddCommand(Command command)
    {
        CommandList.Add(command);
    }
}
