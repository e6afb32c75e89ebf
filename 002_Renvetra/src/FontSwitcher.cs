/*
 * At Awake, points each placeholder UIFont at the same-named prefab in the current theme's
 * Resources folder; a missing prefab leaves it unchanged.
 */
using UnityEngine;

public class FontSwitcher : MonoBehaviour
{
	public UIFont[] DummyFonts;

	public void Awake()
	{
		for (int i = 0; i < DummyFonts.Length; i++)
		{
			GameObject obj = Resources.Load("UI Font Theme/"+Constant.UI_THEME[StaticData.UI_THEME]+"/"+DummyFonts[i].name, typeof(GameObject)) as GameObject;
			
			if (obj != null)
			{
				DummyFonts[i].replacement = obj.GetComponent<UIFont>();
			}
		}
	}
}
