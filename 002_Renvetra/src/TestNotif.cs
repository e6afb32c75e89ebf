/*
 * Has one public method, Test15Sec, whose body does nothing.
 */
using UnityEngine;

public class TestNotif : MonoBehaviour {
    public void Test15Sec () {
    }
}
