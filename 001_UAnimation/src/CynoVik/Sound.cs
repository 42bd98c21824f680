/*
 * Plays the referenced audio clip through SoundPlayer by its asset path. When the reference is
 * unset, it logs an error and does nothing.
 */
using UnityEngine;
using BytesConfig;
using UnityEngine.UI;

namespace CynoVik
{
	public class Sound : MonoBehaviour
	{
		[SerializeField][ObjectType(typeof(AudioClip), false)]
		private ObjectLightRef _sound;

		public void Play ()
		{
			if (_sound == null) {
				Debug.LogError ("Reference is missing");
				return;	
			}

			SoundPlayer.Instance.PlaySoundByName (_sound.assetPath);
		}

		public string assetPath {
			get { return _sound.assetPath; }
		}
	}
}
