/*
 * Drives one visual effect, held in _effect, through a single interface whatever its kind. Awake
 * caches the component that matches effectType. Start subscribes to the Spine state's Event and
 * Complete callbacks and OnDestroy removes them, so outside code only sets the two public
 * delegates to hear them. Play, Stop, the setters and the two computed properties all branch on
 * effectType. Only the Particle and Spine cases do work; the Image and UV cases fall through with
 * no effect, and Image only caches its SpriteRenderer.
 */
using UnityEngine;
using System;
using Spine.Unity;

namespace FenviRen
{
	public class EffectWrapper : MonoBehaviour
	{
		public enum EffectType
		{
			Image,
			Particle,
			Spine,
			UV
		}

		/// <summary>
		/// Set before Awake runs; every switch in the class reads it, and changing it later leaves
		/// the components cached in Awake as they were.
		/// </summary>
		public EffectType effectType = EffectType.Spine;
		[SerializeField]
		private GameObject		_effect;
		[SerializeField]
		private string			_aniName = "Animation";
		[SerializeField]
		private string			_eventName = "Animation";
		[SerializeField]
		private bool			_isLoop;
		[SerializeField]
		private float			_speed = 1f;
		[SerializeField]
		private float			_timeToEvent = 0.5f;
		[SerializeField]
		private float			_timeToComplete = 0.5f;

		private SpriteRenderer _image;
		private ParticleSystem _particle;
		private SkeletonAnimation _spine;
		public Action<Spine.AnimationState, int, Spine.Event> delegateOnSpineEvent;
		public Action<Spine.AnimationState, int, int> delegateOnSpineComplete;


		/// <summary>
		/// Fetches the component from _effect once, so assigning effect after this has run does not
		/// refetch it. The UV kind caches nothing.
		/// </summary>
		private void Awake()
		{
			switch (effectType)
			{
			case EffectType.Image:
				_image = _effect.GetComponent<SpriteRenderer>();
				break;
			case EffectType.Particle:
				_particle = _effect.GetComponent<ParticleSystem>();
				break;
			case EffectType.Spine:
				_spine = _effect.GetComponent<SkeletonAnimation>();
				break;
			case EffectType.UV:
				break;
			}
		}

		// Use this for initialization
		void Start ()
		{
			switch (effectType)
			{
			case EffectType.Image:
				break;
			case EffectType.Particle:
				break;
			case EffectType.Spine:
				// Hooked in Start, and OnDestroy removes the same two handlers, so a Spine wrapper
				// forwards callbacks only while it exists.
				_spine.state.Event += OnSpineEvent;
				_spine.state.Complete += OnSpineComplete;
				break;
			case EffectType.UV:
				break;
			}
		}

		/// <summary>
		/// Drops both listeners but keeps the Spine subscriptions, so later Spine callbacks still
		/// arrive and are ignored.
		/// </summary>
		public void ResetSpineEvents()
		{
			delegateOnSpineEvent = null;
			delegateOnSpineComplete = null;
		}

		private void OnSpineEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
		{
			// With no delegate set, the Spine callback does nothing.
			if (delegateOnSpineEvent != null)
				delegateOnSpineEvent(state, trackIndex, e);
		}
		private void OnSpineComplete(Spine.AnimationState state, int trackIndex, int loopCount)
		{
			if (delegateOnSpineComplete != null)
				delegateOnSpineComplete(state, trackIndex, loopCount);
		}

		private void OnDestroy()
		{
			switch (effectType)
			{
			case EffectType.Image:
				break;
			case EffectType.Particle:
				break;
			case EffectType.Spine:
				_spine.state.Event -= OnSpineEvent;
				_spine.state.Complete -= OnSpineComplete;
				break;
			case EffectType.UV:
				break;
			}
			// Cleared after unhooking so the destroyed component keeps no reference to its
			// listeners.
			delegateOnSpineEvent = null;
			delegateOnSpineComplete = null;
		}

		public void Play()
		{
			switch (effectType)
			{
			case EffectType.Image:
				break;
			case EffectType.Particle:
				_particle.Play();
				break;
			case EffectType.Spine:
				// Uses the stored _aniName, _isLoop and _speed, so a SetSpeed call takes effect
				// only at the next Play.
				_spine.Play(_aniName, _isLoop, _speed, 0);
				break;
			case EffectType.UV:
				break;
			}
		}

		public void Stop()
		{
			switch (effectType)
			{
			case EffectType.Image:
				break;
			case EffectType.Particle:
				_particle.Stop();
				break;
			case EffectType.Spine:
				_spine.Stop();
				break;
			case EffectType.UV:
				break;
			}
		}

		public string GetAniName()
		{
			return _aniName;
		}

		public string GetEventName()
		{
			return _eventName;
		}

		public float GetTimeToEvent()
		{
			return _timeToEvent;
		}

		public float GetTimeToComplete()
		{
			return _timeToComplete;
		}

		public GameObject effect
		{
			set
			{
				_effect = value;
			}
		}

		public void SetIgnoreTimeScale(bool ignoreTimeScale)
		{
			switch (effectType)
			{
			case EffectType.Image:
				break;
			case EffectType.Particle:
				break;
			case EffectType.Spine:
				_spine.ignoreTimeScale = ignoreTimeScale;
				break;
			case EffectType.UV:
				break;
			}
		}


		public int eventCount
		{
			get
			{
				int value = 0;
				switch (effectType)
				{
				case EffectType.Image:
					break;
				case EffectType.Particle:
					break;
				case EffectType.Spine:
					// Spine counts _eventName within _aniName; every other kind reports 0.
					value = _spine.GetEventCount(_aniName, _eventName);
					break;
				case EffectType.UV:
					break;
				}
				return value;
			}
		}

		public float duration
		{
			get
			{
				// Non-Spine kinds report the default 1; Spine reports the length of _aniName.
				float value = 1f;
				switch (effectType)
				{
				case EffectType.Image:
					break;
				case EffectType.Particle:
					break;
				case EffectType.Spine:
					value = _spine.GetDuration(_aniName);
					break;
				case EffectType.UV:
					break;
				}
				return value;
			}
		}

		public void SetColor(Color color)
		{
			switch (effectType)
			{
			case EffectType.Image:
				break;
			case EffectType.Particle:
				break;
			case EffectType.Spine:
				_spine.color = color;
				break;
			case EffectType.UV:
				break;
			}
		}
        
        /// <summary>
        /// Only stores the value, so an animation that is already playing keeps its old speed until
        /// Play runs again.
        /// </summary>
        public void SetSpeed(float speed)
        {
            _speed = speed;
        }
    }
}
