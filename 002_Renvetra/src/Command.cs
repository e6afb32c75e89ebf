/*
 * Base class for script commands: holds block name, index, type and end-of-chapter flag, with
 * DoCommand, ForceEnd and ProcessAssets as empty virtual hooks.
 */
using System;
using Newtonsoft.Json;

[Serializable]
public class Command
{
    // Define Variable
    public string BlockName;
    public int Index;
    public string Type;
    public bool IsEndChapter = false;

    // Constructor
    public Command()
    {

    }

    public virtual void DoCommand()
    {

    }

    public virtual void ForceEnd()
    {

    }

	public virtual void ProcessAssets()
	{
		
	}
}
