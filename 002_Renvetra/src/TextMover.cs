/*
 * Moves the object each frame by the drag delta of the first touch, scaled by speed and frame
 * time, so it follows a finger.
 */
using UnityEngine;

public class TextMover : MonoBehaviour
{
    [SerializeField]
    private float speed = 30.0f;

    void Update()
    {
        float h, v;
        GetMobile(out h, out v);

        // The delta is in pixels since the last frame, e.g. a 5-pixel drag at speed 30 over 0.02 s
        // moves 3 units.
        this.transform.position += new Vector3(h, v) * speed * Time.deltaTime;
    }

    private void GetMobile(out float h, out float v)
    {
        if (Input.touchCount > 0)
        {
            var touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Moved)
            {
                var delta = touch.deltaPosition;
                h = delta.x;
                v = delta.y;
                return;
            }
        }
        h = v = 0;
    }

    private void GetDesktop(out float h, out float v)
    {
        h = Input.GetAxis("Horizontal");
        v = Input.GetAxis("Vertical");
    }
}
