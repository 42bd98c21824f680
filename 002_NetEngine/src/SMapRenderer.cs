/*
 * Entry component for a map. It parses JSON render data from mapData, creates one hidden
 * SMapLayerRenderer child per layer and draws them all in every LateUpdate. Outside play mode the
 * layers are built synchronously; in play mode _loadAsync selects the coroutine path, which builds
 * layers one after another and exposes combined progress and a loaded flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SMap;

[ExecuteInEditMode]
public class SMapRenderer : MonoBehaviour
{
    public TextAsset mapData;
    public Material material;

    List<SMapLayerRenderer> _layers;

    SMapRenderData _renderData;

    bool _loaded;

    float _loadingProgress;

    [HideInInspector]
    [SerializeField]
    bool _loadAsync = true;

    public SMapRenderData renderData
    {
        get
        {
            if (_renderData == null)
            {
                // Parsed once on first access, so mapData must be assigned by then.
                _renderData = JsonUtility.FromJson<SMapRenderData>(mapData.text);
            }
            return _renderData;
        }

    }
    void Start()
    {
        transform.localPosition = new Vector3(0, 0, 0);
        if (actualLoadAsync)
        {
            CreateLayerRendersAsync();
        }
        else
        {
            CreateLayerRenderers();
        }
    }

    /// <summary>
    /// Edit mode always loads synchronously.
    /// </summary>
    bool actualLoadAsync
    {
        get
        {
            if (Application.isPlaying)
            {
                return _loadAsync;
            }
            return false;
        }
    }

    public Color backgroundColor
    {
        get
        {
            return renderData.backgroundColor;
        }
    }

    public bool isLoaded
    {
        get
        {
            return _loaded;
        }
    }

    public float loadingProgress
    {
        get
        {
            return _loadingProgress;
        }
    }

    void DestryAllLayers()
    {
        if(_layers != null)
        {
            foreach (var layer in _layers)
            {
                GameObject.Destroy(layer.gameObject);
            }
            _layers.Clear();
        }
    }

    void CreateLayerRenderers()
    {
        _layers = new List<SMapLayerRenderer>();

        // On this path all layers share one copy of the material, while the async path passes
        // material itself.
        var realMaterial = new Material(material);
        foreach (var layer in renderData.layers)
        {
            var go = new GameObject("Layer(" + layer.layer + ")");
            // DontSave keeps the generated layer objects out of saved scenes.
            go.hideFlags = HideFlags.DontSave;
            var layerRenderer = go.AddComponent<SMapLayerRenderer>();
            layerRenderer.transform.parent = transform;
            layerRenderer.transform.localPosition = Vector3.zero;
            layerRenderer.Setup(layer, renderData.mapWidth, renderData.mapHeight, realMaterial, renderData.pathIndexes);
            _layers.Add(layerRenderer);
        }
        _loaded = true;
    }

    AsyncRequest CreateLayerRendersAsync()
    {
        var req = new AsyncRequest();
        StartCoroutine(_CreateLayerRendersAsync(req));
        return req;
    }

    IEnumerator _CreateLayerRendersAsync(AsyncRequest allReq)
    {
        _layers = new List<SMapLayerRenderer>();
        var layerCount = renderData.layers.Count;
        var layerIndex = 0;
        foreach (var layer in renderData.layers)
        {
            var layerRenderer = new GameObject("Layer(" + layer.layer + ")").AddComponent<SMapLayerRenderer>();
            layerRenderer.gameObject.hideFlags = HideFlags.DontSave;
            layerRenderer.transform.parent = transform;
            layerRenderer.transform.localPosition = Vector3.zero;
            _layers.Add(layerRenderer);

            var req = layerRenderer.SetupAsync(layer, renderData.mapWidth, renderData.mapHeight, material, renderData.pathIndexes);
            // Layers are built strictly in sequence: the next one starts only after this one's
            // request completes.
            while (req.keepWaiting)
            {
                // Each layer owns an equal slice of the total, so layer 1 of 4 at half done gives
                // Lerp(0.25, 0.5, 0.5) = 0.375.
                allReq.progress = Mathf.Lerp( (1f * layerIndex)/ layerCount, (1f * (layerIndex + 1)) / layerCount, req.progress);
                _loadingProgress = allReq.progress;
                yield return null;
            }
            layerIndex++;
        }

        // _loaded is set before completed, so onCompleted handlers already see isLoaded as true.
        _loaded = true;
        allReq.completed = true;
    }

    void LateUpdate()
    {
        ForceDraw();
    }

    public void ForceDraw()
    {
        // Returns until Start has created the layer list, so earlier frames draw nothing.
        if (_layers == null)
        {
            return;
        }

        for (int i = 0; i < _layers.Count; ++i)
        {
            _layers[i].Draw();
        }
    }
}
