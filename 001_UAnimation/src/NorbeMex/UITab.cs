/*
 * Keeps one selected UITabItem among this object's direct children and reports the selected index
 * through onTabSelected. The item list is built lazily and rebuilt when children change. Awake
 * unselects the items, and Start selects the first one when autoSelect is set and nothing was
 * picked. The selected setter and UITabItem.SelectSelf call each other, and the equality check at
 * the top of the setter ends that loop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NorbeMex
{
    [AddComponentMenu("NorbeMex/UITab")]
    public class UITab : MonoBehaviour
    {
        public Action<int> onTabSelected;

        List<UITabItem> _items;

        [SerializeField]
        bool _autoSelect = true;

        List<UITabItem> items
        {
            get
            {
                if (_items == null)
                {
                    UpdateItems();
                }
                return _items;
            }
            set
            {
                _items = value;
            }
        }

        void Awake()
        {
            // selected is normally still null here, so each item gets UnselectSelf and fires
            // onUnselected.
            for (int i = 0; i < items.Count; i++)
            {
                if (selected != items[i])
                {
                    items[i].UnselectSelf();
                }
            }
        }

        void Start()
        {
            if (Count > 0 && selected == null && _autoSelect)
            {
                selected = items[0];
            }
        }

        UITabItem _selected;
        public UITabItem selected
        {
            get
            {
                return _selected;
            }

            internal set
            {
                if (_selected == value)
                {
                    return;
                }

                // An item that SelectSelf would refuse is not stored either.
                if (value != null && !value.selectAble)
                {
                    return;
                }

                if (_selected != null)
                {
                    _selected.UnselectSelf();
                }

                _selected = value;

                if (value != null)
                {
                    // On this path the item's onSelected fires before onTabSelected; when a click
                    // starts in SelectSelf, the order is reversed.
                    value.SelectSelf();
                }

                if (onTabSelected != null)
                {
                    // IndexOf gives -1 after Reset sets the selection to null.
                    onTabSelected(items.IndexOf(_selected));
                }
            }
        }

        void OnTransformChildrenChanged()
        {
            UpdateItems();
        }

        private void UpdateItems()
        {
            _items = new List<UITabItem>();
            // Only direct children are scanned, in hierarchy order; nested items are ignored.
            foreach (Transform t in transform)
            {
                UITabItem item = t.GetComponent<UITabItem>();
                if (item)
                {
                    _items.Add(item);
                }
            }
        }

        public int IndexOfItem(UITabItem item)
        {
            return items.IndexOf(item);
        }

        public UITabItem GetItem(int index)
        {
            // Throws ArgumentOutOfRangeException for an index outside 0..Count-1.
            return items[index];
        }

        public void Reset()
        {
            selected = null;
        }

        public int Count
        {
            get { return items.Count; }
        }

        void OnDestroy()
        {
            onTabSelected = null;
        }
    }
}
