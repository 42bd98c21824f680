/*
 * Toggles its GameObject's active state and raises onShow or onHide after each change;
 * AutoChangeState decides by the object's own active flag.
 */
using UnityEngine;
using UnityEngine.Events;

public class CommonShowHide : MonoBehaviour {
	public UnityEvent onShow;
	public UnityEvent onHide;

	#region axis
	public void Show () {
		gameObject.SetActive (true);
		if (onShow != null) {
			onShow.Invoke ();
		}
	}

	public void Hide () {
		gameObject.SetActive (false);
		if (onHide != null) {
			onHide.Invoke ();
		}
	}

	public void AutoChangeState () {
		if (gameObject.activeSelf) {
			Hide ();
		} else {
			Show ();
		}
	}

	/// <summary>
	/// Removes only listeners added from code.
	/// </summary>
	void OnDestroy()
	{
		onShow.RemoveAllListeners ();
		onHide.RemoveAllListeners ();
	}
	#endregion
}
