/*
 * Each late update, copies Sprite onto Target's sprite2D when the two differ.
 */
using UnityEngine;

public class Animated2DSprite : MonoBehaviour
{
    public UI2DSprite Target;
    public Sprite Sprite;

    public void LateUpdate()
    {
        if (Target.sprite2D != Sprite)
        {
            Target.sprite2D = Sprite;
        }
    }
}
