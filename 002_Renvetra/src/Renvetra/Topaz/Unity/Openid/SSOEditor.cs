/*
 * Runs sign-in inside the editor from a typed token. SSOListenerEditor loads a login panel from an
 * asset bundle and passes the typed token to SSOEditor.SubmitToken on submit. SubmitToken checks
 * the token by requesting the profile with it, then raises OnAuthorizationDone. The SSOEditor
 * singleton creates the panel's host object in its constructor, so the panel first appears on the
 * first access to Instance.
 */
using Renvetra.Topaz.Central.Requests.Login;
using Assets.Renvetra.Topaz.Login.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Renvetra.Topaz.Unity.Openid
{
    public class SSOListenerEditor : MonoBehaviour
    {
        private InputField Tokeninput;
        private Button SubmitButton;
        
        public GameObject AuthPanelInstance;
        
        private void Awake()
        {
            // The bundle must hold an "EditorLoginUI" prefab with children named "Button" and
            // "InputField". Otherwise Find returns null and the GetComponent call after it throws.
            var bundle = AssetBundle.LoadFromFile(System.IO.Path.Combine(Application.streamingAssetsPath, "topazui/authui"));
        
            var EditorUI = bundle.LoadAsset<GameObject>("EditorLoginUI");
            AuthPanelInstance = Instantiate(EditorUI);
            SubmitButton = AuthPanelInstance.transform.Find("Button").GetComponent<Button>();
            Tokeninput = AuthPanelInstance.transform.Find("InputField").GetComponent<InputField>();
            // Only this listener object survives scene loads; the instantiated panel is a separate
            // object.
            DontDestroyOnLoad(this.gameObject);
        
            SubmitButton.onClick.AddListener(SubmitTokenFunction);
        }
        
        private void SubmitTokenFunction()
        {
            SSOEditor.Instance.SubmitToken(Tokeninput.text);
        }
    }
    
    public class SSOEditor : SSOListener
    {
        private SSOListenerEditor _monoScript;
        
        private static SSOEditor instance;

        internal SSOEditor()
        {
            _monoScript = new GameObject("SSOEditor").AddComponent<SSOListenerEditor>();
            _monoScript.enabled = true;
        }
    
        internal static SSOEditor Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SSOEditor();
                }
    
                return instance;
            }
        }
        
        /// <summary>
        /// The token is accepted only when the profile request returns a non-null response. Only
        /// AccessToken is set and RefreshToken is left untouched. OnAuthorizationDone fires on both
        /// outcomes.
        /// </summary>
        internal void SubmitToken(string tokenInput)
        {
            GetProfileRequest request = new GetProfileRequest();
            request.OnComplete += (ProfileDataModel response) =>
            {
                if (response != null)
                {
                    Debug.Log("Token Recognized and Saved!");
                    AccessToken = tokenInput;
                    IsError = false;
                }
                else
                {
                    Debug.LogError(
                        "Token not recognized! Please make sure you input the correct token or generate new token, the token that was inserted maybe already expired");
                    IsError = true;
                }
                OnAuthorizationDone.Invoke();
            };
            request.SendRequest(tokenInput);
        }


        /// <summary>
        /// Left empty because the constructor has already built the UI and this path needs no
        /// configuration.
        /// </summary>
        public override void Init(string clientId, string redirectURI, string scopes)
        {
        }
    }
}
