using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Moves between the app's scenes behind the curtain: fades it to black, then loads the scene,
/// whose HomeCameraEffect fades it back. Kept across scenes; the copy in Initial met on a later
/// visit removes itself.
/// </summary>
public class SceneLoader : MonoBehaviour
{
    public PanelCurtain Curtain;

    private static SceneLoader _instance;
    private bool _isLoading;

    public static SceneLoader Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // The whole object goes, so the duplicate's own curtain goes with it.
            Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void GoToInitial()
    {
        LoadScene("Initial");
    }

    public void GoToHomeLoading()
    {
        LoadScene("HomeLoading");
    }

    public void GoToHome()
    {
        LoadScene("HomeScreen");
    }

    public void GoToLoading()
    {
        LoadScene("Loading");
    }

    public void GoToEngine()
    {
        LoadScene("Engine");
    }

    /// <summary>
    /// A second request while the curtain is still closing is ignored, so a scene is loaded once.
    /// </summary>
    private void LoadScene(string sceneName)
    {
        if (_isLoading)
        {
            return;
        }

        _isLoading = true;
        Curtain.FadeToBlack(() =>
        {
            _isLoading = false;
            SceneManager.LoadScene(sceneName);
        });
    }
}
