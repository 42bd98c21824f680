using System.Collections.Generic;
using System.Linq;
using CynoVik;
using NorbeMex;
using UAnimation;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UIWidgetsTests : UITest
{
    [Fact]
    public void GradientRecoloursTheMeshAndSwitchersDriveTextColourFontAndGradient()
    {
        var image = Make<Image>("Whole", Vector2.zero, new Vector2(100, 100));
        var whole = image.gameObject.AddComponent<UIColorGradient>();
        whole.colorTop = Color.red;
        whole.colorBottom = Color.blue;
        PlayerLoop.Tick(0.02f);
        // The quad's triangle list starts bottom-left, top-left.
        Assert.Equal((Color32)Color.blue, image.canvasRenderer.vertices[0].color);
        Assert.Equal((Color32)Color.red, image.canvasRenderer.vertices[1].color);

        var text = MakeText("Label", new Vector2(200, 40));
        text.text = "ab";
        var switcher = text.gameObject.AddComponent<UITextGradientSwitcher>();
        var gradient = text.GetComponent<UIColorGradient>();
        // Text mode gives each glyph its own top-to-bottom colours instead of one gradient over
        // the whole rect.
        gradient.meshType = UIColorGradient.GradientMeshType.Text;
        switcher.colorsTop = new[] { Color.red, Color.green };
        switcher.colorsBottom = new[] { Color.blue, Color.black };
        // This only sets the gradient's colours; the mesh is recoloured on the next tick.
        switcher.SetColorByIndex(1);
        Assert.Equal(Color.green, gradient.colorTop);
        // Steps from index 1 past the end of the two colours back to 0, hence red over blue below.
        switcher.AutoSwitchColor();
        PlayerLoop.Tick(0.02f);
        // Each glyph arrives as top-left, top-right, bottom-right, bottom-right, bottom-left, top-left.
        var colors = text.canvasRenderer.vertices.Take(6).Select(v => v.color).ToArray();
        Assert.Equal(new Color32[] { Color.red, Color.red, Color.blue, Color.blue, Color.blue, Color.red }, colors);

        var colorSwitcher = text.gameObject.AddComponent<UITextColorSwitcher>();
        // _colors is only reachable as a serialized field.
        Serialize(colorSwitcher, "_colors", new[] { Color.yellow, Color.cyan, Color.gray });
        colorSwitcher.SetColorByIndex(2);
        // From index 2 of 3, the step wraps to index 0, yellow.
        colorSwitcher.AutoSwitchColor();
        Assert.Equal(Color.yellow, text.color);

        var other = new Font("Serif");
        var fontSwitcher = text.gameObject.AddComponent<UITextFontSwitcher>();
        Serialize(fontSwitcher, "_fonts", new[] { font, other });
        // From the first font, the step moves to the second.
        fontSwitcher.AutoSwitchFont();
        Assert.Same(other, text.font);
    }

    [Fact]
    public void MeshRendererPushesMeshMaterialAndTextureOffset()
    {
        var renderer = new GameObject("Mesh").AddComponent<UIMeshRenderer>();
        var mesh = new Mesh();
        renderer.meshFilter.sharedMesh = mesh;
        PlayerLoop.Tick(0.02f);
        Assert.Same(mesh, renderer.canvasRenderer.mesh);
        // With no material set, exactly one material is pushed: the default UI one.
        Assert.Equal(1, renderer.canvasRenderer.materialCount);
        Assert.Same(Graphic.defaultGraphicMaterial, renderer.canvasRenderer.GetMaterial(0));

        var material = new Material(Shader.Find("UI/Default"));
        Serialize(renderer, "_material", material);
        // _texOffset is a serialized field, so it is written the way scene data would write it.
        JsonUtility.FromJsonOverwrite("{\"_texOffset\":{\"x\":0.5,\"y\":0.25}}", renderer);
        PlayerLoop.Tick(0.02f);
        Assert.Same(material, renderer.canvasRenderer.GetMaterial(0));
        // The offset is applied to the material's main texture.
        Assert.Equal(new Vector2(0.5f, 0.25f), material.GetTextureOffset("_MainTex"));
    }

    [Fact]
    public void RenderLayerRendersItsChildrenIntoACanvasSizedTexture()
    {
        // The component looks its layers up by these names, so both must be named first.
        LayerMask.SetLayerName(8, UIRenderLayer.renderLayerName);
        LayerMask.SetLayerName(9, UIRenderLayer.ignoreRenderLayer);
        var camera = new GameObject("UICamera").AddComponent<Camera>();
        camera.backgroundColor = Color.red;
        canvas.worldCamera = camera;
        var layer = Make<RawImage>("Layer", Vector2.zero, new Vector2(100, 100)).gameObject.AddComponent<UIRenderLayer>();
        PlayerLoop.Tick(0.02f);
        // With no children there is nothing to render, and no texture is made.
        Assert.Null(layer.image.texture);

        var fx = new GameObject("fx");
        fx.transform.SetParent(layer.transform);
        var spark = new GameObject("spark");
        spark.transform.SetParent(fx.transform);
        PlayerLoop.Tick(0.02f);
        var texture = (RenderTexture)layer.image.texture;
        // The texture takes the canvas size, not the 100 by 100 of the image.
        Assert.Equal(new Vector2(1280, 720), new Vector2(texture.width, texture.height));
        var renderCamera = GameObject.Find("UIRenderLayerCamera").GetComponent<Camera>();
        // The camera stays disabled and renders only on request, into the texture, seeing layer 8
        // alone.
        Assert.False(renderCamera.enabled);
        Assert.Equal(1 << 8, renderCamera.cullingMask);
        // The canvas camera's background with alpha 0, so pixels nothing is drawn on stay
        // transparent.
        Assert.Equal(new Color(1, 0, 0, 0), renderCamera.backgroundColor);
        Assert.Same(texture, renderCamera.lastRenderTarget);
        Assert.Equal(new[] { fx, spark }, renderCamera.lastRenderedObjects);
        // Rendered with a mask of layer 8 only, the children are left on layer 9 afterwards.
        Assert.Equal(new[] { 9, 9 }, new[] { fx.layer, spark.layer });

        Object.Destroy(layer.gameObject);
        PlayerLoop.Tick(0.02f);
        // Destroying the layer releases its texture.
        Assert.False(texture.IsCreated());
        // Outside a canvas the component disables itself.
        Assert.False(new GameObject("Loose").AddComponent<UIRenderLayer>().enabled);
    }

    [Fact]
    public void InputWrapperForwardsTextAndDropsTheFieldsListenersWhenDestroyed()
    {
        var wrapper = new GameObject("Input").AddComponent<UIInputWrapper>();
        var field = wrapper.field;
        var changes = new List<string>();
        field.onValueChanged.AddListener(changes.Add);
        wrapper.text = "abc";
        Assert.Equal("abc", field.text);
        // Destroying the wrapper removes every listener on the field, the test's own included, so
        // "x" is not heard.
        Object.Destroy(wrapper);
        PlayerLoop.Tick(0.02f);
        field.text = "x";
        Assert.Equal(new[] { "abc" }, changes);
    }

    [Fact]
    public void TextSizeFitterClampsThePreferredSize()
    {
        var fitter = MakeText("Fit", new Vector2(100, 100)).gameObject.AddComponent<UITextSizeFitter>();
        fitter.minSize = new Vector2(30, 0);
        fitter.text = "hi";
        // "hi" is 2 * 10 = 20 wide, raised to the minimum 30; one line is 20 high.
        Assert.Equal(new Vector2(30, 20), fitter.uiText.rectTransform.sizeDelta);
        // 170 wide in one line; at the current width of 30 it wraps into 6 lines of 20.
        fitter.text = "hello world hello";
        Assert.Equal(new Vector2(100, 100), fitter.uiText.rectTransform.sizeDelta);
    }

    [Fact]
    public void VerticalListReportsProgressFromCodeAndDrag()
    {
        var list = Make<Image>("List", Vector2.zero, new Vector2(200, 200)).gameObject.AddComponent<UIVerticalCommonList>();
        var scroll = list.scrollRect;
        // Without inertia the content stops where the drag ends, so the positions asserted are
        // exact.
        scroll.inertia = false;
        scroll.horizontal = false;
        var content = Make<VerticalLayoutGroup>("Content", Vector2.zero, Vector2.zero, list.transform);
        var rect = (RectTransform)content.transform;
        rect.anchorMin = new Vector2(0, 1);
        rect.anchorMax = Vector2.one;
        rect.pivot = new Vector2(0.5f, 1);
        rect.anchoredPosition = Vector2.zero;
        content.gameObject.AddComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        // Ten rows of 50 make 500 of content in a 200 high view, leaving 300 to scroll.
        for (int i = 0; i < 10; i++) Make<LayoutElement>("Row" + i, Vector2.zero, Vector2.zero, rect).preferredHeight = 50;
        scroll.content = rect;
        var bar = Make<Scrollbar>("Bar", Vector2.zero, new Vector2(10, 200), list.transform);
        scroll.verticalScrollbar = bar;
        var progress = new List<float>();
        list.delegateOnProgressChange = progress.Add;
        PlayerLoop.Tick(0.02f);
        Assert.Equal(500, rect.rect.height);
        // The layout gives each row the full 200 width of the content.
        Assert.Equal(new[] { 50f, 200f }, new[] { ((RectTransform)rect.GetChild(3)).rect.height, ((RectTransform)rect.GetChild(3)).rect.width });
        Assert.Equal(0, list.progress, 3);
        Assert.Same(content, list.layoutGroup);
        Assert.Same(bar, list.scrollbar);

        list.progress = 0.5f;
        PlayerLoop.Tick(0.02f);
        // 0.5 of the 300 scrollable is 150; the bar's size is the visible part, 200 / 500 = 0.4.
        Assert.Equal(150, rect.anchoredPosition.y, 3);
        Assert.Equal(new[] { 0.5f, 0.4f }, new[] { bar.value, bar.size });

        // The drag starts after 60 pixels; only the next 40 move the content.
        Press(center);
        Move(center + new Vector2(0, 60));
        Move(center + new Vector2(0, 100));
        Release();
        Assert.Equal(190, rect.anchoredPosition.y, 3);
        // 190 of 300 scrolled: 1 - 110 / 300 = 0.633.
        Assert.Equal(1 - 110f / 300f, progress.Last(), 3);
    }

    [Fact]
    public void SliderLimitClampsOrReportsValuesOutsideItsLimits()
    {
        var slider = new GameObject("Slider").AddComponent<Slider>();
        slider.value = 0.5f;
        var limit = slider.gameObject.AddComponent<SliderLimit>();
        limit.limitMax = 0.8f;
        limit.limitMin = 0.2f;
        var log = new List<string>();
        // Each pass gets its own type variable, so each listener logs its own event.
        foreach (SliderLimit.EventType type in System.Enum.GetValues(typeof(SliderLimit.EventType)))
            limit.AddListener(type, () => log.Add(type.ToString()));
        PlayerLoop.Tick(0.02f);
        slider.value = 0.9f;
        slider.value = 0.95f;
        // The value is clamped to limitMax; going further while already over the max adds no
        // event.
        Assert.Equal(0.8f, slider.value);
        Assert.Equal(new[] { "Normal", "ExceedMax" }, log);
        slider.value = 0.5f;
        limit.moveType = SliderLimit.MovementType.Unrestricted;
        slider.value = 0.1f;
        slider.value = 0.95f;
        Assert.Equal(0.95f, slider.value);
        // Unrestricted leaves the slider at 0.95, while limitedValue still gives the clamped 0.8.
        Assert.Equal(0.8f, limit.limitedValue);
        Assert.Equal(new[] { "Normal", "ExceedMax", "Normal", "ExceedMin" }, log);
    }

    [Fact]
    public void PropertyLabelsClampAndShowTheirValues()
    {
        var text = MakeText("Int", new Vector2(100, 30));
        var number = text.gameObject.AddComponent<PropertyInt>();
        Serialize(number, "_targetText", text);
        var changes = new List<int>();
        number.onValueChanged.AddListener(changes.Add);
        PlayerLoop.Tick(0.02f);
        Assert.Equal("0", text.text);
        number.enableMax = true;
        number.max = 10;
        number.AddValue(15);
        // Setting the value it already holds fires no change, hence only 10 and -5.
        number.value = 10;
        number.enableMin = true;
        number.min = -5;
        number.AddValue(-30);
        Assert.Equal("-5", text.text);
        Assert.Equal(new[] { 10, -5 }, changes);

        var floatText = MakeText("Float", new Vector2(100, 30));
        var real = floatText.gameObject.AddComponent<PropertyFloat>();
        Serialize(real, "_targetText", floatText);
        PlayerLoop.Tick(0.02f);
        // Floats show as two digits, a point and two digits.
        Assert.Equal("00.00", floatText.text);
        real.AddValue(3.5f);
        Assert.Equal("03.50", floatText.text);
        real.enableMin = true;
        real.min = 1;
        real.AddValue(-10);
        Assert.Equal("01.00", floatText.text);
    }

    [Fact]
    public void UITweensRebuildTheGraphicsTheyChange()
    {
        var image = Make<Image>("Bar", Vector2.zero, new Vector2(100, 20));
        image.sprite = new Sprite();
        image.type = Image.Type.Filled;
        image.fillMethod = Image.FillMethod.Horizontal;
        Tween.Make(image.gameObject).ImageFill(0, 0.5f).GraphicColorTo(Color.red).Duration(1f).Go();
        Run(1.1f);
        // 100 wide, centred and filled halfway, so the mesh ends at x -50 + 50 = 0.
        Assert.Equal(0, image.canvasRenderer.vertices.Max(v => v.position.x));
        Assert.All(image.canvasRenderer.vertices, v => Assert.Equal((Color32)Color.red, v.color));
    }
}
