/*
 * Processes dialogue text containing bracket tags in three ways: ReplaceVariable substitutes
 * [$name] markers with matching temporary variables from the current bookmark data, Tokenize
 * splits text into word runs and recognised formatting tokens, and RemoveToken strips every
 * bracketed span. Tokenize walks the non-greedy [..] matches in order, emits the text before each
 * match as a Words token and passes the match to AddTagToken, which keeps only bold, italic,
 * colour and wait tags and drops the rest. A tag's parameters are whatever follows its first '=',
 * split on commas.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class TextTagParser
{
    public static string ReplaceVariable(string text)
    {
        // With no bookmark data or no temporary variable list, the text is returned unchanged.
        if(VisnovSaveManager.BookmarkData == null || VisnovSaveManager.BookmarkData.TempVar == null)
            return text;

        StringBuilder sb = new StringBuilder();
        sb.Length = 0;
        sb.Append(text);
                
        // Non-greedy match from "[$" to the nearest "]", so "[$a] and [$b]" yields two matches
        // rather than one span.
        Regex r = new Regex("\\[\\$.*?]");
        
        MatchCollection matches = r.Matches(text);
        bool anyVariable = false;

        for (int keyIdx = 0; keyIdx < matches.Count; keyIdx++)
        {
            var m = matches[keyIdx];
            // Drops the leading "[$" and the trailing "]": "[$name]" (7 chars) gives Substring(2,
            // 4) = "name".
            string v = m.Value.Substring(2, m.Value.Length - 3);
            
            for(int i=0; i<VisnovSaveManager.BookmarkData.TempVar.Count; i++)
            {
                var data = VisnovSaveManager.BookmarkData.TempVar[i];
                if (data == null)
                    continue;
                
                if (data.Name == v)
                {
                    // Replaces every occurrence of the marker in the builder at once, so if
                    // several variables share a name the first one wins, since later ones find
                    // nothing left; markers with no matching variable stay in the text.
                    sb.Replace(m.Value, data.StringValue);
                    anyVariable = true;
                }
                
            }
        }

        if (anyVariable)
        {
            return sb.ToString();
        }

        return text;
    }

    public static List<TextTagToken> Tokenize(string text)
    {
        List<TextTagToken> tokenList = new List<TextTagToken>();

        string pattern = @"\[.*?\]"; 
        Regex r = new Regex(pattern);

        Match m = r.Match(text);
        int currIndex = 0;
        while (m.Success)
        {
            // Text between the previous tag's end and this tag's start; "Hi [b]you[/b]" yields
            // Words "Hi ", BoldStart, Words "you", BoldEnd.
            string words = text.Substring(currIndex, m.Index - currIndex);
            string tags = m.Value;

            if (words != string.Empty)
            {
                AddWordsToken(tokenList, words);
            }
            AddTagToken(tokenList, tags);

            // Moves past the tag so the next slice starts after its closing bracket.
            currIndex = m.Index + tags.Length;
            m = m.NextMatch();
        }

        // Text after the last tag, or the whole string when there are no tags, becomes a final
        // Words token.
        if (currIndex < text.Length)
        {
            string words = text.Substring(currIndex, text.Length - currIndex);
            
            if (words.Length > 0)
            {
                AddWordsToken(tokenList, words);
            }
        }

        return tokenList;
    }

    static void AddWordsToken(List<TextTagToken> tokenList, string words)
    {
        TextTagToken token = new TextTagToken();
        token.Type = TextTagToken.TokenType.Words;
        token.Params = new List<string>();
        token.Params.Add(words);
        tokenList.Add(token);
    }

    static void AddTagToken(List<TextTagToken> tokenList, string tagText)
    {
        //is the tag valid?
        //no - ignore
        if (tagText.Length < 3 || tagText.Substring(0, 1) != "[" || tagText.Substring(tagText.Length - 1, 1) != "]")
            return;

        //yes - get tag type
        //remove [] brackets
        string tagName = tagText.Substring(1, tagText.Length - 2);

        TextTagToken token = new TextTagToken();
        token.Type = TextTagToken.TokenType.Invalid;

        // Parameters are read before the type is known, so end tags and a bare "w" get an empty
        // list.
        token.Params = ExtractParameters(tagName);

        if (tagName == "b") token.Type = TextTagToken.TokenType.BoldStart;
        if (tagName == "/b") token.Type = TextTagToken.TokenType.BoldEnd;
        if (tagName == "i") token.Type = TextTagToken.TokenType.ItalicStart;
        if (tagName == "/i") token.Type = TextTagToken.TokenType.ItalicEnd;
        // "color=red" becomes ColorStart with Params ["red"]; "w=0.5" and a bare "w" both become
        // Wait, differing only in params. Any other tag stays Invalid and is dropped, so unknown
        // tags and [$var] markers vanish from the tokens without becoming words.
        if (tagName.StartsWith("color=")) token.Type = TextTagToken.TokenType.ColorStart;
		if (tagName == "/color") token.Type = TextTagToken.TokenType.ColorEnd;
		if (tagName.StartsWith("w=")) token.Type = TextTagToken.TokenType.Wait;
		if (tagName == "w") token.Type = TextTagToken.TokenType.Wait;

		if (token.Type != TextTagToken.TokenType.Invalid)
		{
			//valid token, add to list
			tokenList.Add(token);
		}
	}

    static List<string> ExtractParameters(string input)
    {
        List<string> parameters = new List<string>();

        // Only the first '=' splits, so "color=a=b" gives the single parameter "a=b".
        int equalPos = input.IndexOf('=');
        if (equalPos == -1)
        {
            //no params (this is an end tag)
            return parameters;
        }

        string paramText = input.Substring(equalPos + 1);

        // "w=1, 2" gives ["1", "2"] after trimming.
        string[] splitParams = paramText.Split(',');
        foreach (string param in splitParams)
        {
            parameters.Add(param.Trim());
        }

        return parameters;
    }

    public static string RemoveToken(string text)
    {
        string pattern = @"\[.*?\]"; 
        Regex r = new Regex(pattern);

        // Removes every bracketed span, including unknown tags and [$var] markers, not only the
        // recognised ones.
        return r.Replace(text, string.Empty);
    }
}

public class TextTagToken
{
    public enum TokenType
    {
        Invalid,
        Words,
        BoldStart,
        BoldEnd,
        ItalicStart,
        ItalicEnd,
        ColorStart,
		ColorEnd,
		Wait,
    }

    public TokenType Type;
    public List<string> Params;
}
