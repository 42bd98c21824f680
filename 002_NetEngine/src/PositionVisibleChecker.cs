/*
 * Reports whether registered 2D points fall inside the view of an orthographic camera on the same
 * GameObject. The view rectangle is centred on the transform's x and y, with a size taken from the
 * camera once. Add checks a point at once, Update rechecks all points each frame, and every change
 * goes to the point's onVisibleStateChanged. Remove, Clear and OnDisable report false for visible
 * points before returning them to a static pool shared by every checker.
 */
using System.Collections.Generic;
using UnityEngine;
using SLua;

[CustomLuaClass]
public class PositionVisibleChecker : MonoBehaviour
{
    class PositionObject
    {
        public string id;
        public Vector2 position;
        public System.Action<bool> onVisibleStateChanged;
        private bool _visible;


        public PositionObject()
        {
            
        }

        public bool visible
        {
            get
            {
                return _visible;
            }
            // The setter calls the callback on every assignment, even with an unchanged value, so
            // callers test visible first to report only real changes.
            set
            {
                _visible = value;

                if (onVisibleStateChanged != null)
                {
                    onVisibleStateChanged(value);
                }
            }
        }


        public void Reset()
        {
            id = null;
            onVisibleStateChanged = null;
            // Writes the field directly, so resetting a pooled entry fires no callback.
            _visible = false;
        }
    }

    /// <summary>
    /// Last-in, first-out free list shared across instances; it grows as entries are released.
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
        obj.Reset();
        _reversedObjects.Add(obj);
    }


    private Vector2 _viewSize;

    private bool _initialized = false;
    public Vector2 viewSize
    {
        get
        {
            // Computed once and cached: height is twice orthographicSize and width is aspect times
            // height, so size 5 at aspect 16:9 gives about 17.8 by 10. Later changes to the
            // camera's size or aspect are not picked up.
            if (!_initialized)
            {
                _initialized = true;
                Camera cam = GetComponent<Camera>();
                float viewHeight = 2f * cam.orthographicSize;
                float viewWidth = cam.aspect * viewHeight;
                _viewSize = new Vector2(viewWidth,viewHeight);
            }

            return _viewSize;
        }
    }

    List<PositionObject> _checkingObjects = new List<PositionObject>();

    public void Add(string id, Vector2 position, System.Action<bool> onVisibleStateChanged)
    {
        PositionObject obj = RequestPositionObject();
        obj.id = id;
        obj.position = position;
        obj.onVisibleStateChanged = onVisibleStateChanged;

        _checkingObjects.Add(obj);

        var rect = viewRect;

        // Only a visible start is reported; a point added outside the view gets no initial false.
        if (rect.Contains(obj.position))
        {
            obj.visible = true;
        }
    }

    public void Remove(string id)
    {
        for (int i = 0; i < _checkingObjects.Count; i++)
        {
            // Only the first entry with the id is removed.
            if (_checkingObjects[i].id == id)
            {
                PositionObject obj = _checkingObjects[i];
                _checkingObjects.RemoveAt(i);

                if (obj.visible)
                {
                    obj.visible = false;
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

            if (obj.visible)
            {
                obj.visible = false;
            }

            ReleasePositionObject(_checkingObjects[i]);
        }

        _checkingObjects.Clear();
    }

    void OnDisable()
    {
        // Disabling reports false for every visible point and drops all registrations.
        Clear();
    }



    Rect viewRect
    {
        get
        {
            var cameraPos = (Vector2)this.transform.position;
            // The corner is the centre minus half the size; at (0,0) with a 17.8 by 10 view, the
            // rect spans about -8.9 to 8.9 across and -5 to 5 up.
            return new Rect(cameraPos - viewSize / 2f, viewSize);
        }
    }

    void Update()
    {
        if (_checkingObjects.Count == 0)
        {
            return; 
        }

        var rect = viewRect;
        for (int i = 0; i < _checkingObjects.Count; i++)
        {
            PositionObject obj = _checkingObjects[i];
            // A point reports true on entering and false on leaving; staying on the same side
            // reports nothing.
            if (rect.Contains(obj.position))
            {
                if (!obj.visible)
                {
                    obj.visible = true;
                }
            }
            else if (obj.visible)
            {
                obj.visible = false;
            }
        }
    }

}
