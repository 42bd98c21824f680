/*
 * Picks the CanvasScaler match once, at Awake. For a 1920x1080 reference (1.78) on a 2400x1080
 * screen (2.22) it matches height (1); otherwise it matches width (0).
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasScalerMatchController : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		var cs = GetComponent<CanvasScaler> ();
		var refRes = cs.referenceResolution;

		float refRatio = refRes.x * 1.0f / refRes.y;
		float curRatio = Screen.width * 1.0f / Screen.height;

		if (curRatio > refRatio) {
			cs.matchWidthOrHeight = 1;
		} else {
			cs.matchWidthOrHeight = 0;
		}
	}
}
