/*
 * Holds a player's saved progress for one book: scene state, unlocked CGs, premium choices, and
 * two variable lists, a saved set in Variables and a working copy in TempVar that the Replace
 * methods copy between.
 */
using System.Collections.Generic;

public class BookmarkData
{
	public string PlayerId;
    public string BookId;
	public string LastChapter;
	public bool IsBookmarked;
	public bool IsUnlocked;
	public bool LatestChapterEnded;
	public List<string> CGList;
	public int TotalLastSeenCh;
	public int TotalPremium;
	public VisnovStateData StateData;
	public List<Variable> Variables;
	public List<Variable> TempVar;
	public List<string> PremiumChoices;
	public QuestionResult QuestionResult;

	/// <summary>
	/// Exact, case-sensitive match on the CG Id; a null list counts as having none.
	/// </summary>
	public bool HasCG(string cgId)
	{
		if (CGList == null)
		{
			return false;
		}
		
		for (int i = 0; i < CGList.Count; i++)
		{
			if (CGList[i] == cgId)
				return true;
		}

		return false;
	}

	public Variable GetVariable(string variable)
	{
		if (TempVar == null)
		{
			UnityEngine.Debug.Log("Cannot get variable because Variables are not defined");
			return null;
		}
		
		// Searches only the working copy, matching names case-insensitively, so "Score" finds a
		// variable named "score"; the first match wins.
		for (int i = 0; i < TempVar.Count; i++)
		{
			if (TempVar[i].Name.Equals(variable, System.StringComparison.OrdinalIgnoreCase))
			{
				return TempVar[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Working copy and saved set hold copies of each other's Variable objects, so changing a value
	/// inside one leaves the other as it is.
	/// </summary>
	public void ReplaceTemp()
	{
		TempVar = Variables.ConvertAll(v => v.Copy());
	}

	public void ReplaceOriginal()
	{
		Variables = TempVar.ConvertAll(v => v.Copy());
	}

	/// <summary>
	/// Each list gets its own copies of data's elements, so editing one list's variables changes
	/// neither the other list nor data.
	/// </summary>
	public void ReplaceAll(List<Variable> data)
	{
		Variables = data.ConvertAll(v => v.Copy());
		TempVar = data.ConvertAll(v => v.Copy());
	}
}
