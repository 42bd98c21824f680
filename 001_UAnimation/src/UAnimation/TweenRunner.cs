/*
 * Component that holds the tweens on its GameObject and relays Unity's callbacks to them: each
 * frame it updates them, on disable it notifies each, and on destroy it destroys each and empties
 * the list.
 */
using UnityEngine;
using System.Collections.Generic;
namespace UAnimation
{
    public class TweenRunner:MonoBehaviour
    {
 
        List<Tween> _tweens = new List<Tween>();
        List<Tween> _tempList = new List<Tween>();


        public void Add(Tween tween)
        {
            _tweens.Add(tween);
        }

        public void Remove(Tween tween)
        {
            _tweens.Remove(tween);
        }

        public int tweenCount
        {
            get{
                return _tweens.Count;
            }
        }

        /// <summary>
        /// A copy, so callers can iterate it while tweens remove themselves.
        /// </summary>
        public Tween[] tweens
        {
            get{
                return _tweens.ToArray();
            }
        }


        public Tween first
        {
            get{
                if(_tweens.Count==0)
                {
                    return null;
                }
                return _tweens[0];
            }
        }

        void OnDisable()
        {
            Tween[] tw = tweens;
            for (int i = 0; i < tw.Length; i++)
            {
                Tween item = tw[i];
                item.OnDisable();
            }
        }

        void OnDestroy()
        {
            Tween[] tw = tweens;
            for (int i = 0; i < tw.Length; i++)
            {
                Tween item = tw[i];
                item.Destroy();
            }
            Clear();
        }


        public void Clear()
        {
            _tweens.Clear();
        }


        void Update()
        {
            if(_tweens.Count==0)
            {
                return;
            }
            // Iterates a copy, newest first, so tweens that finish and remove themselves, or new
            // ones added by callbacks, do not disturb the loop; additions start updating next
            // frame.
            _tempList.AddRange(_tweens);
            for (int i = _tempList.Count-1; i >= 0; i--)
            {
                Tween item = _tempList[i];
                item.Update();
            }

            _tempList.Clear();
        }

    }
}
