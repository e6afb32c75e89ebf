/*
 * Shows the player's current gem count and its container; SetGem refreshes the number on every
 * call, and DisableGem hides it.
 */
using UnityEngine;

public class ChoiceGemViewer : MonoBehaviour {

    public UILabel GemQty;
    public GameObject Container;

    public void SetGem() {
        GemQty.text = PlayerDataManager.Data.Gem + string.Empty;
        if(!Container.activeSelf) {
            Container.SetActive(true);
        }
    }

    public void DisableGem() {
        if(Container.activeSelf) {
            Container.SetActive(false);
        }
    }
}
