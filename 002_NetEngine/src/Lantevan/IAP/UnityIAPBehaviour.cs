/*
 * Provides a single hidden, persistent MonoBehaviour that runs queued actions on Unity's main
 * thread. Any thread can call Run to enqueue an action, and Update drains the queue in order under
 * the same lock. Get creates the instance lazily, and Initialize forces that creation when the
 * game loads.
 */
using UnityEngine;


namespace Lantevan.IAP
{
    public class UnityIAPBehaviour : MonoBehaviour
    {
        private static UnityIAPBehaviour _go;

        static System.Collections.Generic.List<System.Action> _actions = new System.Collections.Generic.List<System.Action>();




        public void Run(System.Action act)
        {
            lock (_actions)
            {
                _actions.Add(act);
            }
        }

        private void Update()
        {
            lock (_actions)
            {

                // An action that throws is logged and removed. Because the lock is reentrant, an
                // action that calls Run appends to the list and runs in this same drain.
                while (_actions.Count > 0)
                {
                    try
                    {
                        _actions[0]();
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogException(e);    
                    }
                    _actions.RemoveAt(0);
                }
            }
        }

        [RuntimeInitializeOnLoadMethod]
        public static void Initialize()
        {
            var go = Get;
        }

        public static UnityIAPBehaviour Get
        {
            get
            {
                if (_go == null)
                {
                    _go = new GameObject("UnityIAPGameObject").AddComponent<UnityIAPBehaviour>();
                    DontDestroyOnLoad(_go);
                }
                return _go;

            }
        }
    }
}
