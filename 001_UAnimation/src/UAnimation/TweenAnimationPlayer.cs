/*
 * Stores named animation bunches on a component and plays them on the component's own object,
 * optionally playing the default bunch on Start. Unity does not serialize a Dictionary, so the map
 * is copied into two parallel lists before serialization and rebuilt from them afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UAnimation
{
	public class TweenAnimationPlayer : MonoBehaviour, ISerializationCallbackReceiver
	{
		[SerializeField]
		private bool _autoPlay;

		[SerializeField]
		private string _defaultAnimation;

		[SerializeField, HideInInspector]
		private List<string> _keys = new List<string>();

		[SerializeField, HideInInspector]
		private List<TweenAnimationBunch> _bunches = new List<TweenAnimationBunch>();

		private Dictionary<string, TweenAnimationBunch> _animations = new Dictionary<string, TweenAnimationBunch>();

		public TweenAnimationPlayer()
		{
		}

		private void Start()
		{
			if (_autoPlay)
			{
				Play(_defaultAnimation);
			}
		}

		public void Play(string name)
		{
			// Play first clears every running animation on the object, while AddPlay starts one
			// next to those already running.
			Tween.RemoveAllAnimations(gameObject);
			AddPlay(name);
		}

		// add play 动画
		public void AddPlay(string name)
		{
			// A null or empty name falls back to the default animation; an unknown name logs an
			// error and plays nothing.
			if (string.IsNullOrEmpty(name))
			{
				name = _defaultAnimation;
			}

			if (_animations.ContainsKey(name) == false)
			{
				Debug.LogError("No animation existed : " + name);
				return;
			}

			_animations[name].Play(gameObject);
		}

		public void RemoveAllAnimations()
		{
			Tween.RemoveAllAnimations(gameObject);
		}

		public void AddOnCompleteEvent(string animationName, UnityEngine.Events.UnityAction action)
		{
			_animations[animationName].onComplete.AddListener(action);
		}

		public void OnBeforeSerialize()
		{
			_keys.Clear();
			_bunches.Clear();

			foreach (var pair in _animations)
			{
				_keys.Add(pair.Key);
				_bunches.Add(pair.Value);
			}
		}

		public void OnAfterDeserialize()
		{
			_animations.Clear();

			for (var i = 0; i < _keys.Count; i++)
			{
				// Keys and bunches are paired by index, and a duplicate key makes Add throw.
				_animations.Add(_keys[i], _bunches[i]);
			}
		}
	}
}
