/*
 * Editor test that swaps a FaceAnimator's eye and mouth textures, then plays its mouth animation.
 */
using UnityEngine;

public class TestFaceAnim : MonoBehaviour {
    public Texture2D Eyes;
    public Texture2D Mouth;
    public FaceAnimator Anim;

    [ContextMenu("Test")]
    public void Test() {
        Anim.UpdateEyeTexture(Eyes);
        Anim.UpdateMouthTexture(Mouth);
        Anim.PlayMouthAnimation();
    }
}
