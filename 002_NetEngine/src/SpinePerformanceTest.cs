/*
 * When the button is pressed, destroys the earlier copies and spawns the typed number of copies of
 * the first prefab at random positions. It also draws that prefab's name on screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SpinePerformanceTest : MonoBehaviour
{
	public GameObject[] prefabs;
	public InputField numberInput;
	public Button generateButton;

	List<GameObject> spines = new List<GameObject>();

	void Awake() {
		generateButton.onClick.AddListener(() => {
			int cnt = 0;
			// Text that is not a whole number is ignored, and nothing is spawned.
			if(int.TryParse(numberInput.text, out cnt)) {
				Generate(cnt);
			}
		});
	}

	public void Generate(int cnt) {
		DestroyAll();
		var prefab = prefabs[0];
		for (int i = 0; i < cnt; ++i) {
			var newone = GameObject.Instantiate(prefab);
			newone.gameObject.SetActive(true);
			// The integer overload of Random.Range excludes its maximum, so x runs from -400 to
			// 399 and y from -200 to 199.
			newone.transform.localPosition = new Vector3(Random.Range(-400, 400), Random.Range(-200, 200), 0);
			spines.Add(newone);
		}
	}

	void DestroyAll() {
		foreach (var spine in spines) {
			Destroy(spine);
		}
	}

	void OnGUI() {
		GUILayout.Label(string.Empty);
		GUILayout.Label(string.Empty);
		GUILayout.Label("spine name:" + prefabs[0].name);
	}
}
