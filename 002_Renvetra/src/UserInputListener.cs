/*
 * Turns a user-input command into an edit of a saved variable: it looks the variable up by name,
 * shows its current value as the viewer's default, and waits for the viewer's submission. The
 * submitted text is written back to that variable and passed through OnValueSubmitted, which
 * SetUpDelegate wires to VisnovController's SubmitVariable, before the script advances. _variable
 * carries the looked-up variable from UpdateVisual to SubmitInput, so only one input can be
 * pending at a time.
 */
using UnityEngine;
using UnityEngine.Events;
public class UserInputListener : MonoBehaviour
{
    #region Singleton

    private static UserInputListener _instance;
    public static UserInputListener Instance
    {
        get
        {
            return _instance;
        }
    }

    #endregion

    #region Delegate
    private Variable _variable;

    /// <summary>
    /// Starts with an empty handler so Invoke has a target even before SetUpDelegate adds
    /// SubmitVariable.
    /// </summary>
    public UnityAction<Variable> OnValueSubmitted = (Variable variable) => { };
    #endregion

    /// <summary>
    /// Initiate the instance
    /// </summary>
    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    /// <summary>
    /// Nullify the instance in OnDestroy
    /// </summary>
    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// Setup the delegate
    /// </summary>
    public void SetUpDelegate()
    {
        VisnovController.Instance.OnUserInputExecuted += UpdateVisual;
        OnValueSubmitted += VisnovController.Instance.SubmitVariable;
    }

    /// <summary>
    /// Unset the delegate
    /// </summary>
    public void UnsetDelegate()
    {
        VisnovController.Instance.OnUserInputExecuted -= UpdateVisual;
        OnValueSubmitted -= VisnovController.Instance.SubmitVariable;
    }

    /// <summary>
    /// Setup Visual from the input data
    /// </summary>
    /// <param name="input">The input data</param>
    private void UpdateVisual(UserInput input)
    {
        _variable = VisnovSaveManager.GetVariable(input.VariableName);
        if (_variable == null)
        {
            // A missing variable skips the prompt and advances, so no submission handler is
            // attached.
            Debug.Log("Variable not found, jump to next command");
            VisnovController.Instance.PlayNextCommand();
            return;
        }

        string currentval = string.Empty;
        if (_variable.Type == EnumList.VarType.Int)
        {
            currentval = _variable.IntValue.ToString();
        }
        else
        {
            currentval = _variable.StringValue;
        }

        UserInputViewer.Instance.SetDefault(input.Description, currentval);
        // Added for each prompt and removed at the top of SubmitInput, so only the first
        // submission after each prompt is handled.
        UserInputViewer.Instance.OnSubmitted += SubmitInput;
    }


    /// <summary>
    /// Listen to user submission
    /// </summary>
    /// <param name="value">The result</param>
    private void SubmitInput(string value)
    {
        UserInputViewer.Instance.OnSubmitted -= SubmitInput;

        if (_variable.Type == EnumList.VarType.Int)
        {
            int val;
            // For an int variable, text such as "12" stores 12, while "abc" fails to parse and
            // leaves the old value, which is still submitted.
            if (int.TryParse(value, out val))
            {
                _variable.IntValue = val;
            }
        }
        else
        {
            _variable.StringValue = value;
        }

        OnValueSubmitted.Invoke(_variable);
        VisnovController.Instance.PlayNextCommand();
    }
}
