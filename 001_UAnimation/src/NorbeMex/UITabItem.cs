/*
 * Makes a Button act as one tab. A click calls SelectSelf, which marks the item selected, hands it
 * to the parent UITab, then fires onSelected. The parent UITab deselects the previous item through
 * UnselectSelf.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace NorbeMex
{
    [AddComponentMenu("NorbeMex/UITabItem")]
    [RequireComponent(typeof(Button))]
    public class UITabItem : MonoBehaviour
    {
        bool _selected;

        [SerializeField]
        bool _selectAble = true;

        public UnityEvent onSelected;
        public UnityEvent onUnselected;

        public bool selectAble
        {
            get
            {
                return _selectAble;
            }
            set
            {
                _selectAble = value;
            }
        }

        void Awake()
        {
            button.onClick.AddListener(SelectSelf);
        }

        public void SelectSelf()
        {
            if(!selectAble)
            {
                Debug.LogWarning("Not selectable :" + name);
                return;
            }

            // Stops the second call that UITab's setter makes back into this method when the click
            // started here.
            if (isSelected)
            {
                return;
            }

            if (tabManager == null)
            {
                Debug.LogError("UITabItem should be under UITab");
                return;
            }

            _selected = true;

            tabManager.selected = this;

            onSelected.Invoke();
        }

        public void UnselectSelf()
        {
            // Fires even if the item was not selected, as when UITab.Awake unselects every item.
            onUnselected.Invoke();
            _selected = false;
        }

        public bool isSelected
        {
            get
            {
                return _selected;
            }
        }

        public UITab tabManager
        {
            // Looked up on every access; only the direct parent is checked.
            get { return transform.parent.GetComponent<UITab>(); }
        }

        void OnDestroy()
        {
            button.onClick.RemoveListener(SelectSelf);
            onSelected = null;
            onUnselected = null;
        }

        public Button button
        {
            get
            {
                // Fetched on each access, not cached.
                return GetComponent<Button>();
            }
        }
    }

}
