/*
 * Letterboxes or pillarboxes the camera so the view keeps a 480 by 320 (1.5) aspect, with the
 * viewport rectangle centred on the screen.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    private int width = 480;
    private int height = 320;

    void Start() {
        float target_aspect = ((float)width) / height;

        float screen_aspect = ((float)Screen.width) / Screen.height;
        float framing = screen_aspect / target_aspect;

        Camera cam = GetComponent<Camera>();
        Rect rect = cam.rect;

        rect.width = 1.0f;
        rect.height = 1.0f;
        rect.x = 0;
        rect.y = 0;

        // A 4:3 screen gives framing 0.889, so height 0.889 and y 0.056; a 16:9 screen gives
        // 1.185, inverted to width 0.844 and x 0.078.
        if (framing < 1.0f) {
            rect.height = framing;
            rect.y = (1.0f - framing) / 2.0f;
        } else {
            framing = 1.0f / framing;
            rect.width = framing;
            rect.x = (1.0f - framing) / 2.0f;
        }

        cam.rect = rect;
    }
}
