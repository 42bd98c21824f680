// Stand-in for the in-game log viewer Reporter: the members Lua_Reporter.cs binds. It keeps the
// logs it receives once initialized (honouring ignoreLog and ignoreWarning) and the fps of the last
// frame; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
    /// <summary>One received log.</summary>
    public class Log
    {
        public LogType logType;
        public string condition;
        public string stacktrace;
    }

    public bool show;
    public string UserData = "";
    public bool ignoreLog;
    public bool ignoreWarning;
    public float fps;
    public string fpsText;
    public Images images;
    public Vector2 size = new Vector2(32, 32);
    public float maxSize = 20;
    public int numOfCircleToShow = 1;
    public bool Initialized;

    /// <summary>Logs received since Initialize, oldest first.</summary>
    public readonly List<Log> logs = new List<Log>();

    /// <summary>Times OnGUIDraw ran while shown.</summary>
    public int drawCount { get; private set; }

    /// <summary>Managed memory in use, in MB.</summary>
    public float TotalMemUsage
    {
        get { return GC.GetTotalMemory(false) / 1024f / 1024f; }
    }

    void Awake()
    {
        Initialize();
    }

    public void Initialize()
    {
        if (Initialized)
            return;
        Initialized = true;
        Application.logMessageReceived += CaptureLog;
    }

    void OnDestroy()
    {
        Application.logMessageReceived -= CaptureLog;
    }

    void CaptureLog(string condition, string stacktrace, LogType type)
    {
        if (ignoreLog && type == LogType.Log)
            return;
        if (ignoreWarning && type == LogType.Warning)
            return;
        logs.Add(new Log { logType = type, condition = condition, stacktrace = stacktrace });
    }

    void Update()
    {
        if (Time.unscaledDeltaTime > 0)
        {
            fps = 1f / Time.unscaledDeltaTime;
            fpsText = "FPS : " + fps.ToString("0.000");
        }
    }

    void OnGUI()
    {
        OnGUIDraw();
    }

    public void OnGUIDraw()
    {
        if (!show)
            return;
        drawCount++;
    }
}
