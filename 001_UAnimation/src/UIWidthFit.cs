/*
 * Sets a uniform scale in Awake from the screen aspect ratio relative to 16:9, capped by maxScale
 * when maxScale is not zero.
 */
using UnityEngine;

public class UIWidthFit : MonoBehaviour {
    public float maxScale;
    public float width = 1920;
    void Awake()
    {
        // Example: 1920x1080 gives 1.0 and 2560x1080 gives about 1.33; a maxScale of 0 means no
        // cap.
        var scale = ((float)Screen.width)/((float) Screen.height) * 1080f/ 1920f;
        if (maxScale == 0)
        {
            this.transform.localScale = new Vector3(scale, scale, 1);
        }
        else
        {
            if(scale > maxScale)
            {
                this.transform.localScale = new Vector3(maxScale, maxScale, 1);
            }
            else
            {
                this.transform.localScale = new Vector3(scale, scale, 1);
            }
        }
    }
}
