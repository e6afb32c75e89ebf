/*
 * Typewriter for one dialogue line on an NGUI label. RegisterData clears the label, fills in
 * variables and tokenizes the text. Write walks the tokens in a coroutine: word runs are typed one
 * character at a time, bold, italic and color tags are appended at once, and wait tokens pause.
 * StopAnimation cancels both coroutines and writes the finished text. The OnStart, OnPause,
 * OnResume and OnStop hooks fire only for lines that are not thinking lines, and RegisterData must
 * run before Write or StopAnimation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Writer : MonoBehaviour
{
    public WriterAudio Audio;
    public UnityAction OnStart = () => { };
    public UnityAction OnResume = () => { };
    public UnityAction OnPause = () => { };
    public UnityAction OnStop = () => { };

    private UILabel _dialogLabel;

    private Coroutine _processTokenCoroutine;
    private Coroutine _animateCoroutine;

    private bool _isThinking;
    
    private List<TextTagToken> _tokens;

    /// <summary>
    /// Only the name label's current text gets its variables replaced; the dialogue is tokenized
    /// after its variables are filled in, so text coming from variable values is tokenized too.
    /// </summary>
    public void RegisterData(UILabel text, UILabel name, string dialogText, bool isThinking)
    {
        _dialogLabel = text;
        _dialogLabel.text = string.Empty;
        _isThinking = isThinking;

        if (name != null)
        {
            name.text = TextTagParser.ReplaceVariable(name.text);
        }

        dialogText = TextTagParser.ReplaceVariable(dialogText);
        
        //DEVIDE TOKENS
        _tokens = TextTagParser.Tokenize(dialogText); 
    }

    public IEnumerator Write()
    {
        // Stops an earlier run so that two token loops never append to the same label.
        if (_processTokenCoroutine != null)
        {
            StopCoroutine(_processTokenCoroutine);
            _processTokenCoroutine = null;
        }

        if (!_isThinking)
        {
            OnStart();
        }

        // Yielding the Coroutine makes Write finish only when every token has been processed.
        _processTokenCoroutine = StartCoroutine(ProcessTokens(_tokens));
        yield return _processTokenCoroutine;
    }

    IEnumerator ProcessTokens(List<TextTagToken> tokens)
    {
        for (int i = 0; i < tokens.Count; i++)
        {
            // Words and Wait tokens are awaited; tag tokens append at once, so a tag applies from
            // the next typed character.
            if (tokens[i].Type == TextTagToken.TokenType.Words)
            {
                if (_animateCoroutine != null)
                {
                    StopCoroutine(_animateCoroutine);
                    _animateCoroutine = null;
                }

                _animateCoroutine = StartCoroutine(DoWords(tokens[i]));

                yield return _animateCoroutine;
            }
            else if (tokens[i].Type == TextTagToken.TokenType.BoldStart)
            {
                _dialogLabel.text += "[b]";
            }
            else if (tokens[i].Type == TextTagToken.TokenType.BoldEnd)
            {
                _dialogLabel.text += "[/b]";
            }
            else if (tokens[i].Type == TextTagToken.TokenType.ItalicStart)
            {
                _dialogLabel.text += "[i]";
            }
            else if (tokens[i].Type == TextTagToken.TokenType.ItalicEnd)
            {
                _dialogLabel.text += "[/i]";
            }
            else if (tokens[i].Type == TextTagToken.TokenType.ColorStart)
            {
                // The first parameter goes between brackets as given, so a parameter of ff0000
                // yields [ff0000], which NGUI reads as a color.
                string color = tokens[i].Params[0];
                _dialogLabel.text += "[" + color + "]";
            }
            else if (tokens[i].Type == TextTagToken.TokenType.ColorEnd)
            {
                _dialogLabel.text += "[-]";
            }
            else if (tokens[i].Type == TextTagToken.TokenType.Wait)
            {
                if (_animateCoroutine != null)
                {
                    StopCoroutine(_animateCoroutine);
                    _animateCoroutine = null;
                }

                _animateCoroutine = StartCoroutine(DoWait(tokens[i]));

                yield return _animateCoroutine;
            }
        }

        // OnStop runs here only after a full pass; StopAnimation calls it itself when it cuts the
        // loop short.
        if (!_isThinking)
        {
            OnStop();
        }
    }

    private IEnumerator DoWait(TextTagToken token)
    {
        if (!_isThinking)
        {
            OnPause();
        }

        // The default pause is half a second; a parameter overrides it and is parsed with the
        // invariant culture, so "1.5" means 1.5 seconds under any locale.
        float waiting = 0.5f;

        if (token.Params.Count > 0)
        {
            waiting = float.Parse(token.Params[0], System.Globalization.CultureInfo.InvariantCulture);
        }

        yield return new WaitForSeconds(waiting);

        if (!_isThinking)
        {
            OnResume();
        }

        // Clearing the field shows ProcessTokens and StopAnimation that no wait is running.
        _animateCoroutine = null;
        yield return null;
    }

    IEnumerator DoWords(TextTagToken token)
    {
        // A word token must carry exactly one parameter; otherwise nothing is typed.
        if (token.Params == null || token.Params.Count != 1)
        {
            yield break;
        }

        // Turns the two-character sequence backslash-n into a real line break before typing.
        string value = token.Params[0].Replace("\\n", "\n");

        for (int i = 0; i < value.Length; i++)
        {
            // Each character plays the typing sound, then a zero-second wait yields before the
            // next character.
            _dialogLabel.text += value[i];
            Audio.PlayClip();
            yield return new WaitForSeconds(0);
        }

        _animateCoroutine = null;
    }

    /// <summary>
    /// True for sentence and clause punctuation and a closing parenthesis; virtual, so a subclass
    /// can change the set.
    /// </summary>
    protected virtual bool IsPunctuation(char character)
    {
        return character == '.' ||
               character == '?' ||
               character == '!' ||
               character == ',' ||
               character == ':' ||
               character == ';' || 
               character == ')';
    }

    public void StopAnimation()
    {
        // Both coroutines are stopped so that neither appends after the full text is written.
        if (_animateCoroutine != null)
        {
            StopCoroutine(_animateCoroutine);
            _animateCoroutine = null;
        }

        if (_processTokenCoroutine != null)
        {
            StopCoroutine(_processTokenCoroutine);
            _processTokenCoroutine = null;
        }

        if (!_isThinking)
        {
            OnStop();
        }

        ShowFullText();
    }

    private void ShowFullText()
    {
        // Rebuilds from scratch instead of appending, so partly typed text is not doubled.
        _dialogLabel.text = string.Empty;

        // Follows the same steps as ProcessTokens, but Wait tokens are skipped and words appear
        // whole.
        for (int i = 0; i < _tokens.Count; i++)
        {
            if (_tokens[i].Type == TextTagToken.TokenType.Words)
            {
                if (_tokens[i].Params == null || _tokens[i].Params.Count != 1)
                {
                    continue;
                }

                _dialogLabel.text += _tokens[i].Params[0].Replace("\\n", "\n");
            }
            else if (_tokens[i].Type == TextTagToken.TokenType.BoldStart)
            {
                _dialogLabel.text += "[b]";
            }
            else if (_tokens[i].Type == TextTagToken.TokenType.BoldEnd)
            {
                _dialogLabel.text += "[/b]";
            }
            else if (_tokens[i].Type == TextTagToken.TokenType.ItalicStart)
            {
                _dialogLabel.text += "[i]";
            }
            else if (_tokens[i].Type == TextTagToken.TokenType.ItalicEnd)
            {
                _dialogLabel.text += "[/i]";
            }
            else if (_tokens[i].Type == TextTagToken.TokenType.ColorStart)
            {
                string color = _tokens[i].Params[0];
                _dialogLabel.text += "[" + color + "]";
            }
            else if (_tokens[i].Type == TextTagToken.TokenType.ColorEnd)
            {
                _dialogLabel.text += "[-]";
            }
        }
    }
}
