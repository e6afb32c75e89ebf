/*
 * Follow-us panel that forwards Facebook and Instagram taps to assignable callbacks, which default
 * to doing nothing, and hides each network's gem badge on request.
 */
using UnityEngine;
using UnityEngine.Events;

public class FollowUsViewer : MonoBehaviour {

    public GameObject FBGem, IGGem;

    public UnityAction OnClickFB = delegate { };
    public UnityAction OnClickIG = delegate { };

    public void ClickFacebook() {
        OnClickFB();
    }

    public void ClickInstagram() {
        OnClickIG();
    }

    public void HideIGGem() {
        IGGem.SetActive(false);
    }

    public void HideFBGem() {
        FBGem.SetActive(false);
    }
}
