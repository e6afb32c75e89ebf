/*
 * Holds the load-data and bind-email forms inside the settings panel, checks their input and
 * passes it to OnLoadClicked or OnBindClicked. Results come back as text through SetErrorLoad and
 * SetErrorBind. Closing the settings panel clears every field and error label through ResetData.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;

public class LoadDataViewer : MonoBehaviour
{
    public UnityAction<string, string> OnLoadClicked = (string a, string b) => { };
    public UnityAction<string> OnBindClicked = (string a) => { };
    public SettingsViewer SettingViewer;
    public GameObject LoadContainer;
    public UIInput ID;
    public UIInput Token;
    public UILabel LoadErrorLabel;
    public GameObject BindContainer;
    public UIInput Email;
    public UILabel BindErrorLabel;
    private static LoadDataViewer _instance;

    public static LoadDataViewer Instance {
        get { return _instance; }
    }

    private void Awake()
    {
        // The first instance becomes the static Instance. A later one removes only its own
        // component, and OnDestroy clears Instance only when the owner is destroyed.
        if (_instance == null) {
            _instance = this;
        } else {
            Destroy(this);
        }
    }

    private void OnDestroy()
    {
        if (_instance == this) {
            _instance = null;
        }
    }

    private void Start()
    {
        SettingViewer.OnClose += ResetData;
    }

    public void ActivateLoad()
    {
        // Opens settings only if they are closed, then shows one form and hides the other, so the
        // two forms never appear together.
        if (!SettingViewer.SettingPanel.activeSelf) {
            SettingViewer.OpenSetting();
        }

        LoadContainer.SetActive(true);
        BindContainer.SetActive(false);
    }

    public void ActivateBind()
    {
        if (!SettingViewer.SettingPanel.activeSelf) {
            SettingViewer.OpenSetting();
        }

        BindContainer.SetActive(true);
        LoadContainer.SetActive(false);
    }

    public void ClickLoadData()
    {
        // Both fields must be non-empty; otherwise the click does nothing and no message is shown.
        if (!string.IsNullOrEmpty(ID.value) && !string.IsNullOrEmpty(Token.value)) {
            OnLoadClicked.Invoke(ID.value, Token.value);
        }
    }

    public void ClickBindData()
    {
        if (!string.IsNullOrEmpty(Email.value)) {
            // Accepts word characters, dots and hyphens before the @, then one domain label, then
            // one or more dot-separated parts of at least two word characters each. A final part
            // of one character, such as .c, fails.
            var rx = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,})+)$");
            var match = rx.Match(Email.value);

            if (match.Success) {
                OnBindClicked.Invoke(Email.value);
            } else {
                SetErrorBind("Email tidak valid");
            }
        }
    }

    public void SetErrorLoad(string msg)
    {
        LoadErrorLabel.text = msg;
    }

    public void SetErrorBind(string msg)
    {
        BindErrorLabel.text = msg;
    }

    public void ResetData()
    {
        ID.value = string.Empty;
        Token.value = string.Empty;
        Email.value = string.Empty;
        LoadErrorLabel.text = string.Empty;
        BindErrorLabel.text = string.Empty;
    }
}
