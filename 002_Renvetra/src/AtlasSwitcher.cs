/*
 * At Awake, points the dummy atlas's replacement at the UIAtlas prefab loaded from Resources for
 * the theme chosen in StaticData, at path "UI Theme/<name>/<name>", and falls back to theme index
 * 0 when that prefab is not found.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AtlasSwitcher : MonoBehaviour {

	public UIAtlas DummyAtlas;

	void Awake() {
		GameObject go = Resources.Load("UI Theme/" + Constant.UI_THEME[StaticData.UI_THEME] + "/" + Constant.UI_THEME[StaticData.UI_THEME], typeof(GameObject)) as GameObject;
		if (go != null) {
			DummyAtlas.replacement = go.GetComponent<UIAtlas>();
		}
		else {
			// load default theme instead
			go = Resources.Load("UI Theme/" + Constant.UI_THEME[0] + "/" + Constant.UI_THEME[0], typeof(GameObject)) as GameObject;

			DummyAtlas.replacement = go.GetComponent<UIAtlas>();
		}
	}
}
