/*
 * Lets any thread queue actions that run on Unity's main thread during the next Update of a single
 * persistent runner. It also starts coroutines and next-frame callbacks on that runner. The action
 * list and the instance are static. Queued actions run only once a runner exists, made by
 * CheckInstance, by the coroutine helpers, or by placing one in a scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

[SLua.CustomLuaClass]
public class MainThreadRunner : MonoBehaviour
{
    static List<Action> _actions = new List<Action>();
    static MainThreadRunner _instance;

    void Awake()
    {
        // Names the thread running Awake, which is Unity's main thread, unless it already has a
        // name.
        if(Thread.CurrentThread.Name == null)
        {
            Thread.CurrentThread.Name = "UI_Thread";
        }

        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        // Other threads calling Run wait here until the whole batch has run.
        lock (_actions)
        {
            // Count is read on each pass, so an action that queues another from the main thread
            // gets it run in the same batch before Clear. The lock can be taken again by the
            // thread that already holds it.
            for (int i = 0;i<_actions.Count;i++)
            {
                var action = _actions[i];
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    // A failing action is logged, and the remaining actions still run.
                    Debug.LogException(e);
                }
            }
            _actions.Clear();
        }
    }

    void OnDestroy()
    {
        _instance = null;
    }

    /// <summary>
    /// Finds a runner in the scene or creates one, and always reports true.
    /// </summary>
    public static bool CheckInstance()
    {
        if (_instance == null)
        {
            _instance = FindObjectOfType(typeof(MainThreadRunner)) as MainThreadRunner;
        }

        if (_instance == null)
        {
            _instance = new GameObject("MainThreadRunner").AddComponent<MainThreadRunner>();
        }
        return true;
    }

    /// <summary>
    /// Run only queues the action. It does not create a runner.
    /// </summary>
    public static void Run (Action action)
    {
        lock (_actions)
        {
            _actions.Add(action);
        }
    }

    public static Coroutine RunCoroutine(IEnumerator routine)
    {
        CheckInstance();

        return _instance.StartCoroutine(routine);
    }

    public static Coroutine RunOnNextFrame(Action action)
    {
        return RunCoroutine(RoutineNextFrame(action));
    }

    static IEnumerator RoutineNextFrame(Action action)
    {
        // Yielding 0 waits one frame, so the action runs in the next frame's coroutine update.
        yield return 0;
        action();
    }

    public static void StopAllCoroutine()
    {
        CheckInstance();

        _instance.StopAllCoroutines();
    }
}
