// Stand-in for UnityEngine.UI.DefaultControls: builds the default UI controls the way the editor's
// "UI" menu does.
namespace UnityEngine.UI
{
    public static class DefaultControls
    {
        public struct Resources
        {
            public Sprite standard;
        }

        const float kWidth = 160f;
        const float kThickHeight = 30f;
        static readonly Color s_TextColor = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
        static Font s_DefaultFont;

        static Font defaultFont
        {
            get
            {
                if (s_DefaultFont == null) s_DefaultFont = new Font("Arial");
                return s_DefaultFont;
            }
        }

        /// <summary>A 160x30 sliced Image with a Button, and a centred "Button" Text child stretched over it.</summary>
        public static GameObject CreateButton(Resources resources)
        {
            var root = new GameObject("Button", typeof(RectTransform));
            ((RectTransform)root.transform).sizeDelta = new Vector2(kWidth, kThickHeight);
            var child = new GameObject("Text", typeof(RectTransform));
            child.transform.SetParent(root.transform, false);

            var image = root.AddComponent<Image>();
            image.sprite = resources.standard;
            image.type = Image.Type.Sliced;
            image.color = Color.white;
            var button = root.AddComponent<Button>();
            button.targetGraphic = image;

            var text = child.AddComponent<Text>();
            text.text = "Button";
            text.alignment = TextAnchor.MiddleCenter;
            text.color = s_TextColor;
            text.font = defaultFont;
            var textRect = (RectTransform)child.transform;
            textRect.anchorMin = Vector2.zero;
            textRect.anchorMax = Vector2.one;
            textRect.sizeDelta = Vector2.zero;
            return root;
        }
    }
}
