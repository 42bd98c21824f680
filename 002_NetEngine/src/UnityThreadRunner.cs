using System.Collections.Generic;
using System;
using System.Threading;
using UnityEngine;

/// <summary>
/// 放到UnityThread运行的类
/// 尽量少用，有些插件API必须在UnityThread运行
/// 谨慎操作！Update最好保持运行时间尽量短 
/// </summary>
public class UnityThreadRunner : MonoBehaviour
{
    private volatile bool pause;
    
    public class UnityTask
    {
        public int taskID;
        public Action action;

        public void Run()
        {
            if (action != null)
                action();
        }

        public void Cancel()
        {
            action = null;
        }
    }

    private static UnityThreadRunner _instance;

    private static int _unityThreadID;

    private NetEngine.ILogger logger = NetEngine.LogUtils.getLogger(typeof(UnityThreadRunner));
    
    /// <summary>
    /// 运行任务队列
    /// </summary>
    List<UnityTask> _queue = new List<UnityTask>();

    /// <summary>
    /// 删除未运行所有的taskID
    /// </summary>
    /// <param name="taskID">Task I.</param>
    public bool RemoveTasks(int taskID)
    {
        lock (_queue)
        {
            bool changed = false;
            // Walks backwards so RemoveAt doesn't shift entries that are still to be checked.
            for (int i = _queue.Count - 1; i >= 0; i--)
            {
                if (_queue[i].taskID == taskID)
                {
                    _queue.RemoveAt(i);
                    changed = true;
                }
            }
            return changed;
        }
    }

    public void pauseTask()
    {
        lock (this)
        {
            logger.info("Pause from getting tasks from productor.");
            pause = true;
        }
    }
    public void resumeTask()
    {
        lock (this)
        {
            logger.info("Resume from getting tasks from productor.");
            pause = false;
        }
    }
    /// <summary>
    /// 初始化自己
    /// </summary>
    void Awake()
    {
        _instance = this;
        // Kept across scene loads, so OnDestroy and its ShutDown run when the runner is destroyed,
        // not on each scene change.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// 运行一个任务
    /// 
    /// 运行某个任务
    /// 
    /// 如果在UnityThread执行，则让任务立即执行
    /// 否则任务队列等待
    /// </summary>
    /// <param name="task">Task.</param>
    public void Run(UnityTask task)
    {
        if (IsUnityThread)
        {
            // On the Unity thread the task runs at once, ignoring pause and the queue. It calls
            // action directly, so a null action throws, unlike UnityTask.Run.
            task.action();
            return;
        }

        lock (_queue)
        {
            _queue.Add(task);
        }
    }

    /// <summary>
    /// 当前线程是否UnityThread
    /// 
    /// 当前线程是否UnityThread
    /// </summary>
    /// <value><c>true</c> if this instance is unity thread; otherwise, <c>false</c>.</value>
    public static bool IsUnityThread
    {
        get 
        { 
            return _unityThreadID == Thread.CurrentThread.ManagedThreadId; 
        }
    }

    void OnDestroy()
    {
        // Destroying the runner shuts down the active client.
        GameClient.active.ShutDown();
    }

    /// <summary>
    /// 定时更新
    /// 
    /// 处理任务
    /// </summary>
    void Update()
    {
        lock (this)
        {
            if (pause)
                return;
            lock (_queue)
            {
                // _queue stays locked for the whole drain, so other threads calling Run or
                // RemoveTasks wait until it ends.
                while (_queue.Count > 0)
                {
                    var task = _queue[0];
                    try
                    {
                        task.Run();
                    } catch (Exception ex)
                    {
                        Debug.LogException(ex);
                    }
                    // The task is removed even when it threw, so a failing task does not run again
                    // next frame.
                    _queue.RemoveAt(0);

                    if (pause)//this thread add tasks and need pause immediately.
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 保证Instance不为NULL
    /// </summary>
    public static UnityThreadRunner Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<UnityThreadRunner>();
            if (_instance == null)
                _instance = new GameObject("UnityThreadRunner").AddComponent<UnityThreadRunner>();


            return _instance;
        }
    }

    /// <summary>
    /// 测试是否用
    /// </summary>
    public static bool HasInstance
    {
        get { return _instance != null; }
    }

    /// <summary>
    /// Runs on the Unity main thread at startup. It records that thread's id for IsUnityThread,
    /// which is false for every thread until this has run.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void InitilizeInstance()
    {
        var t = Instance;
        _unityThreadID = Thread.CurrentThread.ManagedThreadId;

    }


}
