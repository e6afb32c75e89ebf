/*
 * Sorts a chapter's commands into named blocks and tracks playback position. CreateFlowchart
 * numbers the commands and hands each to the Flowchart held by VisnovController.Instance. Each Add
 * method finds or creates the command's block and appends the command to it. Choices and jumps
 * also create their target block first, so the target exists before any command names it. ReInit
 * empties the blocks and FirstBlock between chapters.
 */
using System;
using System.Collections.Generic;
using Renvetra.Util.Visnov;
using UnityEngine;

public class Flowchart : MonoBehaviour
{
    public Dictionary<string, Block> BlockList;
    public Command PrevCommand;
    public Command CurrCommand;
    public string FirstBlock;
    public List<Command> ActiveCommands;

    public int CurrentLocalIndex = -1;

    public bool IsCurrentSay()
    {
        if (CurrCommand != null)
        {
            // Compares the exact runtime type, so an instance of a type derived from Say returns
            // false.
            if (CurrCommand.GetType() == typeof(Say))
            {
                return true;
            }
        }

        return false;
    }

    void Awake()
    {
        BlockList = new Dictionary<string, Block>();

    }

    public void ReInit()
    {
        BlockList = new Dictionary<string, Block>();
        PrevCommand = null;
        CurrCommand = null;
        FirstBlock = null;
        ActiveCommands = new List<Command>();

    }

    public void CreateFlowchart(Chapter chapter)
    {
        for (int i = 0; i < chapter.CommandList.Count; i++)
        {		
            // Index is the command's position in the chapter's list, starting at 0; LogListener
            // copies it into each Log.
            chapter.CommandList[i].Index = i;
			
            // Say, Choice and Jump each get their own handler; any other command goes to
            // AddCommand.
            chapter.CommandList[i]
                .Match()
                .With<Say>(say => VisnovController.Instance.Flowchart.AddSay(say))
                .With<Choice>(choice => VisnovController.Instance.Flowchart.AddChoice(choice))
                .With<Jump>(jump => VisnovController.Instance.Flowchart.AddJump(jump))
                .Default(command => VisnovController.Instance.Flowchart.AddCommand((Command) command));	
        }
    }

    public Block AddBlock(string blockName)
    {
        // A duplicate name is logged and the existing block returned, so each name maps to one
        // block.
        if (BlockList.ContainsKey(blockName))
        {
            UnityEngine.Debug.Log("Block " + blockName + " already exist in flowchart");
            return BlockList[blockName];
        }

        Block block = new Block(blockName);

        BlockList.Add(blockName, block);

        // FirstBlock is set once per chapter; ReInit clears it for the next one.
        if (string.IsNullOrEmpty(FirstBlock))
        {
            FirstBlock = blockName;
        }

        return BlockList[blockName];

    }

    public Block GetBlock(string blockName)
    {
        if (!BlockList.ContainsKey(blockName))
        {
            return null;
        }

        return BlockList[blockName];
    }

    public Block FindBlock(Command command)
    {
        // Creates the block on first mention, so the first block name seen in the chapter becomes
        // FirstBlock.
        Block block = GetBlock(command.BlockName);

        if (block == null)
        {
            block = AddBlock(command.BlockName);
        }

        return block;
    }

    public void AddSay(Say say)
    {
        Block block = FindBlock(say);

        // With no side given, lines spoken by "[$Player]" go left and every other speaker goes
        // right.
        if (string.IsNullOrEmpty(say.To))
        {
            if (say.CharacterName == "[$Player]")
            {
                say.To = "left";
            }
            else
            {
                say.To = "right";
            }
        }

        // Narration overrides any side, including one set in the data.
        if (say.CharacterName == "[Narration]")
        {
            say.To = "narration";
        }

        block.AddCommand(say);

    }

    public void AddCommand(Command command)
    {
        Block block = FindBlock(command);
        block.AddCommand(command);
    }


    public void AddChoice(Choice choice)
    {
        Block block = FindBlock(choice);

        // This temporary Command carries only the target name so that FindBlock creates the target
        // block; the Command itself is not stored.
        Command newCommand = new Command();
        newCommand.BlockName = choice.TargetRoute;

        FindBlock(newCommand);

        block.AddCommand(choice);
    }

    public void AddJump(Jump call)
    {
        Block block = FindBlock(call);

        Command newCommand = new Command();
        newCommand.BlockName = call.TargetRoute;

        FindBlock(newCommand);

        block.AddCommand(call);
    }
}
