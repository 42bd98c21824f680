/*
 * Watches registered 2D points and calls a point's onEnter when this object comes within its
 * radius, and its onExit when it leaves. Add registers a point and checks it at once. Update
 * rechecks every point each frame against the transform's x and y. Remove, Clear and OnDisable
 * fire pending exits before returning entries. Entries come from a static pool shared by every
 * checker, so Reset clears them before reuse.
 */
using System.Collections.Generic;
using UnityEngine;
using SLua;

[CustomLuaClass]
public class PositionCloseChecker : MonoBehaviour
{
    class PositionObject
    {
        public string id;
        public Vector2 position;
        public System.Action onEnter;
        public System.Action onExit;
        public float radius;
        public bool isInRange;


        public PositionObject()
        {
            
        }

        public void Reset()
        {
            id = null;
            onEnter = null;
            onExit = null;
            isInRange = false;
        }

        /// <summary>
        /// Enter and Exit act only when isInRange changes, so repeated calls fire each callback
        /// once per transition.
        /// </summary>
        public void Enter()
        {
            if(isInRange)
                return;

            isInRange = true;

            if (onEnter != null)
            {
                onEnter();
            }
        }

        public void Exit()
        {
            if(!isInRange)
                return;

            isInRange = false;

            if (onExit != null)
            {
                onExit();
            }
        }
    }

    /// <summary>
    /// Last-in, first-out free list shared by all instances; it starts with room for 10 and grows
    /// as entries are released.
    /// </summary>
    private static List<PositionObject> _reversedObjects = new List<PositionObject>(10);

    static PositionObject RequestPositionObject()
    {
        if (_reversedObjects.Count == 0)
            return new PositionObject();

        PositionObject obj = _reversedObjects[_reversedObjects.Count - 1];
        _reversedObjects.RemoveAt(_reversedObjects.Count - 1);

        return obj;
    }


    static void ReleasePositionObject(PositionObject obj)
    {
        // Dropping the id and callbacks keeps a pooled entry from firing or matching old
        // listeners; position and radius are overwritten when the entry is reused.
        obj.Reset();
        _reversedObjects.Add(obj);
    }

    List<PositionObject> _checkingObjects = new List<PositionObject>();

    public void Add(string id, Vector2 position, float radius, System.Action onEnter, System.Action onExit)
    {
        PositionObject obj = RequestPositionObject();
        obj.id = id;
        obj.position = position;
        obj.onEnter = onEnter;
        obj.onExit = onExit;
        obj.radius = radius;

        _checkingObjects.Add(obj);

        Vector3 myPosition = this.transform.position;

        // This check uses strict less-than while Update uses less-or-equal, so a point exactly at
        // the radius enters on the next frame rather than here.
        if (Vector2.Distance(myPosition, position) < radius)
        {
            obj.Enter();
        }
    }

    public void Remove(string id)
    {
        for (int i = 0; i < _checkingObjects.Count; i++)
        {
            // Only the first entry with the id is removed, and Add accepts duplicate ids.
            if (_checkingObjects[i].id == id)
            {
                PositionObject obj = _checkingObjects[i];
                _checkingObjects.RemoveAt(i);

                if (obj.isInRange)
                {
                    obj.Exit();
                }

                ReleasePositionObject(obj);

                break;
            }
        }
    }

    public void Clear()
    {
        for (int i = 0; i < _checkingObjects.Count; i++)
        {
            PositionObject obj = _checkingObjects[i];

            if (obj.isInRange)
            {
                obj.Exit();
            }

            // Each entry is released after its exit fires; the list itself is emptied only after
            // the loop.
            ReleasePositionObject(_checkingObjects[i]);
        }

        _checkingObjects.Clear();
    }

    void OnDisable()
    {
        // Disabling the component fires exits for all points in range and forgets every
        // registration.
        Clear();
    }

    void Update()
    {
        if (_checkingObjects.Count == 0)
        {
            return;
        }

        Vector3 myPosition = this.transform.position;
        for (int i = 0; i < _checkingObjects.Count; i++)
        {
            PositionObject obj = _checkingObjects[i];
            var dis = Vector2.Distance(obj.position,myPosition);
            if (dis <= obj.radius && !obj.isInRange)
            {
                obj.Enter();
            }
            else if (dis > obj.radius && obj.isInRange)
            {
                obj.Exit();
            }
        }
    }

}
