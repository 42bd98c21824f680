/*
 * Test component for Spine animation callbacks. It subscribes to a SkeletonAnimation's Complete
 * and Event notifications in Start and removes them in OnDestroy, and it writes type names to the
 * log. All output uses Debug.LogError, so it appears as errors in the console.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class SpineTest : MonoBehaviour {
    public class Test
    {

        private int _count;

        public Test(int count)
        {
        }

        public int count
        {
            get
            {
                return _count;
            }
            set
            {
                _count = value;
            }
        }
    }

    [SerializeField]
    SkeletonAnimation _spine;

	// Use this for initialization
	void Start () {
        // The state must exist by Start, so _spine has to be assigned in the inspector.
        _spine.state.Complete += OnComplete;
        _spine.state.Event += OnEvent;
        // Two handlers listen to Event and both filter on "Attack", so each Attack event logs
        // twice, OnEvent first because it subscribed first.
        _spine.state.Event += OnAttack;

        Debug.LogError("typeof(string).Name = " + typeof(string).Name );
        Debug.LogError("typeof(int).Name = " + typeof(int).Name);
        Debug.LogError("typeof(float).Name = " + typeof(float).Name);
        Debug.LogError("typeof(bool).Name = " + typeof(bool).Name);
        // Generic types print their metadata name, such as List`1, with no type argument, so the
        // three List lines look alike.
        Debug.LogError("typeof(List<int>).Name = " + typeof(System.Collections.Generic.List<int>).Name);
        Debug.LogError("typeof(List<string>).Name = " + typeof(System.Collections.Generic.List<string>).Name);
        Debug.LogError("typeof(List<string>).Name = " + typeof(System.Collections.Generic.List<bool>).Name);
    }

    private void ChangeTestCount(Test test)
    {
        // Test is a class, so this change is visible through the caller's reference.
        test.count = 777;
    }
	
    void OnDestroy()
    {
        // Unsubscribing with the same method groups removes the exact handlers added in Start.
        _spine.state.Complete -= OnComplete;
        _spine.state.Event -= OnEvent;
        _spine.state.Event -= OnAttack;
    }

    void OnStart(Spine.AnimationState state, int trackIndex)
    {
        Debug.LogError("OnStart - C#");
    }

    void OnComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        Debug.LogError("OnComplete - C#");
    }

    void OnEnd(Spine.AnimationState state, int trackIndex)
    {
        Debug.LogError("OnEnd - C#");
    }

    void OnEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        if(e.Data.Name == "Attack")
        {
            Debug.LogError("OnEvent - C#");
        }
    }

    void OnAttack(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        if(e.Data.Name == "Attack")
        {
            Debug.LogError("OnAttack - C#");
        }
    }
}
