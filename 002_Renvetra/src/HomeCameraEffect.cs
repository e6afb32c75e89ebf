/*
 * Fades the scene curtain in at startup, except in the HomeScreen scene while
 * StaticData.GO_TUTORIAL is set, where no fade is started here.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HomeCameraEffect : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
		if(SceneManager.GetActiveScene().name == "HomeScreen")
        {
            if (!StaticData.GO_TUTORIAL)
            {
                SceneLoader.Instance.Curtain.FadeToNormal(null);
            }
        }
        else
        {
            SceneLoader.Instance.Curtain.FadeToNormal(null);
        }
	}
	
}
