/*
 * A yield instruction that holds a coroutine only after Wait has been called, and releases it on
 * Complete, Cancel or Pulse. It also carries a result value and completion callbacks. Complete
 * clears the wait, stores the value and then runs the callbacks.
 */
using System;
using UnityEngine;

public class AsyncAction : CustomYieldInstruction {
	private bool _completed;
	private bool _waiting;
	private Action _onCompleted;
	private bool _canceled;

	public static AsyncAction CreateNone() {
		var act = new AsyncAction ();
		act.Complete (null);

		return act;
	}

	public void Wait () {
		_waiting = true;
	}

	public void Pulse() {
		_waiting = false;
	}

	/// <summary>
	/// Waiting requires all three conditions: not completed, Wait called, and not canceled.
	/// </summary>
	public override bool keepWaiting {
		get {
			return !_completed && _waiting && !_canceled;
		}
	}

	public void Cancel() {
		_canceled = true;
	}

	public bool canceled {
		get {
			return _canceled;
		}
	}

	public void OnCompleted (Action onCompleted) {
		if (_completed) {
			onCompleted.Invoke ();
		}
		this._onCompleted += onCompleted;
	}

	public void OffCompleted (Action onCompleted) {
		if (completed) {
			return;
		}
		this._onCompleted -= onCompleted;
	}

	public object value { get; set; }

	public void Complete (object value) {
		Pulse ();
		_completed = true;
		this.value = value;
		if (_onCompleted != null) {
			_onCompleted ();
		}
	}

	public bool completed {
		get { return _completed; }
	}
}
