using UnityEngine;

public class UIBGFit : MonoBehaviour {
    public float maxScale;
    public float width = 1920;
    public float height = 1280;
    void Awake()
    {
        var screenAspect = ((float)Screen.width) / ((float) Screen.height);
        var designAspect = width / height;
        float scale = 1f;
        // Uses the wider of the screen aspect and the width/height aspect. For example, a
        // 2560x1080 screen gives about 2.37 * 1080 / 1920 ≈ 1.33. With the default 1920x1280,
        // designAspect is 1.5, giving about 0.84.
        if (screenAspect > designAspect)
        {
            scale = screenAspect * 1080f / 1920f;
        }
        else
        {
            scale = designAspect * 1080f / 1920f;
        }
        // A maxScale of 0 means no cap.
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
