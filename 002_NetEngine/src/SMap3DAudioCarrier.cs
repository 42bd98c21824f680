/*
 * On start, loads the clip named audioName through AudioLoader into this object's AudioSource, if
 * it has one, and logs an error when no clip comes back.
 */
using UnityEngine;

public class SMap3DAudioCarrier : MonoBehaviour {

	public string audioName;
	// Use this for initialization
	void Start () {

		var audioSource = GetComponent<AudioSource>();
		if (audioSource != null) {
			var clip = AudioLoader.Load(audioName);
			if (clip == null) {
				Debug.LogError("Audio source not found:" + audioName);
				return;
			}
			audioSource.clip = clip;
		}
		
	}

}
