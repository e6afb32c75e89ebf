/*
 * Sends one fixed sample premium event through MyAnalytics.
 */
using UnityEngine;

public class TestAnalytics : MonoBehaviour {
    public void Send () {
        MyAnalytics.SendPremium ("test book", "chapter 1", "pilihan 1", 0, 0);
    }
}
