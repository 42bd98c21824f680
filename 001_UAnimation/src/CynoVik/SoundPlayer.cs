/*
 * A singleton Unity component that plays one-shot sound effects and a stack of background music
 * tracks through a single AudioSource. Clips come from static loader delegates that must be set
 * first: the synchronous one for music, the async one for sounds by name. PlayMusicNow pushes a
 * MusicTask or replaces the top one. Update then watches for the source going silent and either
 * replays the top task while its loopCount lasts, or pops back to the previous task through
 * MusicBack. Stop and StopDelay set _stopped so Update leaves the stack alone until PlayMusicRaw
 * clears the flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CynoVik
{
	[RequireComponent(typeof(AudioSource))]
	public class SoundPlayer : MonoBehaviour
	{
		public delegate void AsyncLoader(string path, Action<AudioClip> onDone);
	
		/// <summary>
		/// One stack entry; loopCount above zero means counted replays driven by Update rather than
		/// AudioSource looping.
		/// </summary>
		public class MusicTask
		{
			public string musicPath;
			public int loopCount;
			public bool loop;
		}

		private static Func<string, AudioClip> _fullPathLoader;
		private static AsyncLoader _asyncLoader;

		private Stack<MusicTask> _taskStack = new Stack<MusicTask>();
		private List<MusicTask> _tasks = new List<MusicTask>();

		private static SoundPlayer _instance;
		private static AudioListener _lis;

		private bool _soundEnable = true;

		private bool _musicEnable = true;

		/// <summary>
		/// Set by Stop and StopDelay, so Update leaves the stack alone until music plays again.
		/// </summary>
		private bool _stopped;

		/// <summary>
		/// Makes sure an AudioListener exists, then reuses a scene SoundPlayer or creates one. In
		/// edit mode the new object is hidden and never saved; in play mode it persists across
		/// scene loads.
		/// </summary>
		public static SoundPlayer Instance {
			get {
				EnsureListener ();
				if (_instance == null) {
					_instance = FindObjectOfType<SoundPlayer>();
					if (_instance == null) {
						_instance = new GameObject ("SoundPlayer").AddComponent<SoundPlayer> ();
					}

					if (!Application.isPlaying) {
						_instance.gameObject.hideFlags = HideFlags.HideAndDontSave;
					} else {
						DontDestroyOnLoad (_instance.gameObject);
					}
                    
				}

				return _instance;
			}
		}

		public static void SetLoader(Func<string, AudioClip> loader) {
			_fullPathLoader = loader;
		}

		public static void SetAsyncLoader(AsyncLoader asyncLoader) {
			_asyncLoader = asyncLoader;
		}

		void Awake ()
		{

			// A second SoundPlayer only logs an error; it is not destroyed, and the static
			// instance stays the first one.
			if (_instance == null) {
				_instance = this;
				DontDestroyOnLoad (gameObject);
			}

			if (_instance != null && this != _instance) {
				Debug.LogError ("Only one SoundPlayer can exist in scene!!");
			}
		}

		public AudioSource source{ get { return GetComponent<AudioSource> (); } }

		public void SetSoundEnable(bool enable) {
			_soundEnable = enable;
		}

		public void SetMusicEnable(bool enable) {
			_musicEnable = enable;
			// Muting the source silences music already playing; PlayMusicRaw also skips Play while
			// this is off.
			source.mute = !enable;
		}

		public void PlaySound (AudioClip clip)
		{
			if(_soundEnable)
			    source.PlayOneShot (clip);
		}
	
		private AudioClip LoadClip (string clipPath)
		{
			if (_fullPathLoader == null) {
				Debug.LogError ("SoundPlayer Loader has not beed Inited!");
				return null;
			}

            return _fullPathLoader.Invoke(clipPath);
		}

		private void LoadClipAsync(string clipPath, Action<AudioClip> onDone) {
			if (_asyncLoader == null) {
				Debug.LogError ("AsyncLoader should be set first");
				onDone (null);
				return;
			}

			_asyncLoader.Invoke (clipPath, onDone);
		}

		public void PlaySoundByName (string clipName)
		{
			LoadClipAsync (clipName, (clip) =>
				{
					PlaySound (clip);
				});
		}

		public void PlayMusicOnce(string clipName) {
			PlayMusicRaw (clipName, false);
		}

		public string currentMusic {
			get { 

				if (_taskStack.Count == 0) {
					return null;
				}

				return _taskStack.Peek ().musicPath;
			}
		}

		/// <summary>
		/// Drops the current task and resumes the one beneath it. StopAllCoroutines cancels a
		/// pending StopDelay so it cannot cut off the resumed track.
		/// </summary>
		public void MusicBack() {
			if (_taskStack.Count == 0) {
				Debug.LogWarning ("No More Music");
				return;
			}

			_taskStack.Pop ();

			if (_taskStack.Count == 0) {
				Debug.LogWarning ("No More Music");
				return;
			}

            StopAllCoroutines();
			var task = _taskStack.Peek ();
			// The resumed task keeps whatever loopCount Update had already counted down, so its
			// counted replays are not reset.
			PlayMusicRaw (task.musicPath, task.loop && !(task.loopCount > 0));
		}

        public bool isPlaying {
            get {
                return source.isPlaying;
            }
        }

		public void PlayMusicNow (string clipPath)
		{
			PlayMusicNow (clipPath,true, 0, false);
		}

		public void PlayMusicNow (string clipPath, bool loop, int loopCount, bool push)
		{

            Debug.Log("PlayMusicNow:" + clipPath);

			if (!push && _taskStack.Count > 0) {
				_taskStack.Pop ();
			}

            _taskStack.Push(new MusicTask()
            {

                musicPath = clipPath,

                loop = loop,

                loopCount = loopCount,

			});

            // With loopCount above zero the source plays once and Update counts the rest. For
            // example, loopCount 2 gives one play here and two replays (2→1, 1→0), and the next
            // stop pops the task: three plays in all. With loop true and loopCount 0 the source
            // loops by itself, so Update never fires for it.
            PlayMusicRaw(clipPath, loop && !(loopCount > 0));

		}


		public void PlayMusicRaw(string clipPath, bool loop) {
			var clip = LoadClip (clipPath);
			if (clip == null) {
				Debug.LogError ("Can not find clip by name = " + clipPath);
				return;
			}
				
			_stopped = false;
			// If the same clip is already playing, it is not restarted; only its loop flag is
			// updated.
			bool hasChanged = false;


            if (source.clip != clip) {
				source.clip = clip;
				hasChanged = true;
			}

			source.loop = loop;

			if (_musicEnable) {
				if (!isPlaying || hasChanged) {
					source.Play ();
				}
			}
		}

		/// <summary>
		/// Bypasses the task stack and always restarts playback. forcePlay ignores the music flag,
		/// but a source muted by SetMusicEnable stays muted.
		/// </summary>
		public void PlayMusicClip(AudioClip clip, bool loop, bool forcePlay)
		{

			if (clip == null) {
				Debug.LogError ("Can not find clip");
				return;
			}


			source.loop = loop;

			source.clip = clip;


			if (_musicEnable || forcePlay) {
				source.Play ();
			}
		}

		public void PlayMusicQueued (string clipPath, bool loop, int loopCount = -1)
		{
			_tasks.Add(new MusicTask () { 
					musicPath = clipPath,	loopCount = loopCount, loop = true, 
			});
		}

		public void Stop() {
			_stopped = true;
			source.Stop (); 
		}

		public void StopDelay (float delay)
		{
            StopAllCoroutines ();
            StartCoroutine (_StopDelay(delay));
		}

        IEnumerator _StopDelay (float delay)
        {
			yield return new WaitForSeconds (delay);
			_stopped = true;
			source.Stop ();
		}

        IEnumerator WaitForCurrentMusicEnd (Action onEnd)
        {
			while (source.isPlaying) {
				yield return 0;
			}

			onEnd.Invoke ();
		}

        void Update()
        {
            // Runs each frame. It only acts once the source has gone silent on its own, not after
            // Stop, and only while a task remains.
            if(!isPlaying && !_stopped && _taskStack.Count > 0)
            {
                var task = _taskStack.Peek();
                if(task.loopCount > 0)
                {

                    task.loopCount--;

                    // Each counted pass plays once, so the next stop is counted too.
                    PlayMusicRaw(task.musicPath, false);
                }
                else
                {
                    MusicBack();
                }
            }
        }

		/// <summary>
		/// Unity also calls this once at startup. The result is cached, so later calls from
		/// Instance reuse the same listener.
		/// </summary>
		[RuntimeInitializeOnLoadMethod]
		public static AudioListener EnsureListener() {
			if (_lis != null) {
				return _lis;
			}

			var lis = FindObjectOfType<AudioListener> ();

			if (lis == null) {
				lis = new GameObject ("AudioListener").AddComponent<AudioListener> ();

				if (!Application.isPlaying) {
					lis.gameObject.hideFlags = HideFlags.HideAndDontSave;
				} else {
					DontDestroyOnLoad (lis.gameObject);
				}
			}

			_lis = lis;

			return lis;
		}
    }
}
