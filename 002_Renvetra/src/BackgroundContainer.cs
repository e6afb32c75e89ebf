/*
 * Holds the two background textures as a scene-wide single instance and swaps the shown background
 * either at once or by cross-fading between the two slots, putting each new image in whichever
 * slot is empty. Every path ends by raising OnFinishChange: directly for a null texture or an
 * instant swap, or from the tween's finish callback, which also clears the slot that faded out. It
 * repositions the containers through BackgroundPosition.Instance, so that component must exist in
 * the scene.
 */
using UnityEngine;
using UnityEngine.Events;

public class BackgroundContainer : MonoBehaviour {
    private static BackgroundContainer _instance;
    public static BackgroundContainer Instance {
        get { return _instance; }
    }

    public UITexture BGTexture;  // foreground
    public UITexture BGTexture2; // background

    public UnityAction OnFinishChange = delegate { };

    private void Awake() {
        // The first instance wins; a later duplicate destroys only this component, not its
        // GameObject.
        if (_instance == null) {
            _instance = this;
        } else {
            Destroy(this);
        }
    }

    private void OnDestroy() {
        // Clears the static reference only if it still points here, so a destroyed duplicate
        // leaves the live instance registered.
        if (_instance == this) {
            _instance = null;
        }
    }

    public void SetBGTexture(Texture2D texture, bool isCrossFade = true, float duration = 0.3f) {
        // A null texture changes nothing but still fires OnFinishChange, so anything waiting on
        // the change is released.
        if (texture == null) {
            FinishChanging();
            return;
        } 

        // else, texture != null
        if (!isCrossFade) {
            BackgroundPosition.Instance.MoveToLeft();
            BGTexture.alpha = 1;
            BGTexture.mainTexture = texture;
            BGTexture.SetDimensions(texture.width, texture.height);
            
            // clear BG2
            BGTexture2.mainTexture = null;

            FinishChanging();
        }
        else {
            // minimum duration is 500ms
            if (duration < 0.5f) duration = 0.5f;

            // Slot choice: if BGTexture is empty the image goes there and BGTexture2 fades out;
            // otherwise it goes in BGTexture2 and BGTexture fades out. Since the finish callback
            // then empties the faded slot, successive calls alternate slots.
            if (BGTexture.mainTexture == null) {
                if (BGTexture2.mainTexture != null) {
                    TweenAlpha.Begin(BGTexture2.gameObject, duration, 0, 0);
                }

                // Preposition
                BackgroundPosition.Instance.AutoAdjustLeft(0.5f);

                // because this is our first BG, use BG1 here
                BGTexture.alpha = 0;
                BGTexture.mainTexture = texture;
                BGTexture.SetDimensions(texture.width, texture.height);
                // ClearBG2 empties the slot that faded out once this fade-in ends, which is what
                // sends the next call to the other branch.
                TweenAlpha.Begin(BGTexture.gameObject, duration, 1, 0).SetOnFinished(ClearBG2);
            }
            else {
                // Cross fade from BG1 to BG2, and clean BG1
                if (BGTexture.mainTexture != null) {
                    TweenAlpha.Begin(BGTexture.gameObject, duration, 0, 0);
                }

                // Preposition
                BackgroundPosition.Instance.AutoAdjustLeft(0.5f);

                BGTexture2.alpha = 0;
                BGTexture2.mainTexture = texture;
                BGTexture2.SetDimensions(texture.width, texture.height);
                // ClearBG empties BGTexture when this fade-in ends, so the next call again takes
                // the first branch.
                TweenAlpha.Begin(BGTexture2.gameObject, duration, 1, 0).SetOnFinished(ClearBG);
            }
        }
    }

    private void ClearBG() {
        BGTexture.mainTexture = null;

        FinishChanging();
    }

    private void ClearBG2() {
        BGTexture2.mainTexture = null;

        FinishChanging();
    }

    private void FinishChanging() {
        OnFinishChange.Invoke();
    }
}
