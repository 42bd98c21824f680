/*
 * Sets the attached UI Graphic's color from a Palette entry named in the inspector, applying it in
 * Start and again whenever colorName is set.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Graphic))]
/// <summary>
/// pick color from palette for UI Graphics
/// </summary>
public class PaletteColorPicker : MonoBehaviour
{
    [SerializeField]
    string _colorName;

    Graphic _graphic;

    void Start()
    {
        colorName = _colorName;
    }
    public Graphic graphic
    {
        get
        {
            if (_graphic == null)
            {
                _graphic = GetComponent<Graphic>();
            }
            return _graphic;
        }
    }

    public string colorName
    {
        get
        {
            return _colorName;
        }

        set
        {
            // Stored before the lookup, so if Pick throws, the name changes but the color does
            // not.
            _colorName = value;
            Color color = Palette.Pick(value);
            graphic.color = color;
        }
    }
}
