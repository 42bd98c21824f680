/*
 * Runs one repeating timer that raises onTick at a fixed interval, usually through the single
 * instance from CreateInstance. Setup sets the interval and clears the pause flag but does not
 * start the timer. StartTick starts it, pausing skips ticks, and Stop ends it.
 */
using UnityEngine;
using System.Collections;

public class BattleTimer : MonoBehaviour
{
    public System.Action onTick;

    private float _tickSeconds;

    bool _isPaused = false;

    static BattleTimer _instance;

    public void Setup(float tick)
    {
        _tickSeconds = tick;
        isPaused = false;
    }

    public void StartTick()
    {
        // Stopping first keeps only one loop alive, so calling StartTick twice does not double the
        // tick rate.
        Stop();
        StartCoroutine(RoutineStartTick());
    }

    IEnumerator RoutineStartTick()
    {
        while(true)
        {
            // The interval is read again on every pass, so a new Setup value applies from the next
            // wait. With 0.5 seconds, ticks fire at 0.5, 1.0, 1.5 and so on.
            yield return new WaitForSeconds(_tickSeconds);
            // While paused the waits keep running, so after unpausing the next tick comes at the
            // next interval boundary, not at once.
            if (_isPaused)
            {
                continue;
            }
            
            Tick();
        }
    }

    public bool isPaused
    {
        get
        {
            return _isPaused ;
        }
        set
        {
            _isPaused = value;
        }
    }

    public void Stop()
    {
        StopAllCoroutines();
    }

    void Tick()
    {
        if (onTick != null)
        {
            onTick();
        }
    }

    public static BattleTimer Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Instance stays null until this is called. Later calls return the same object.
    /// </summary>
    public static BattleTimer CreateInstance()
    {
        if (_instance == null)
        {
            _instance = new GameObject("BattleTimer").AddComponent<BattleTimer>();
        }
        return _instance;
    }
}
