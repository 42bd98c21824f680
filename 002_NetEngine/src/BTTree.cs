using UnityEngine;
using LitJson;

/// <summary>
/// Holds a behaviour tree loaded from JSON and loops its root, each frame when autoUpdate is set
/// or when Loop is called. The root starts over on the loop after it ends.
/// </summary>
[SLua.CustomLuaClass]
public class BTTree : MonoBehaviour, IBTNode
{
    /// <summary>
    /// The tree's JSON, loaded on Awake and by TryReload.
    /// </summary>
    public TextAsset _serialization;

    public bool autoUpdate;

    object _context;

    public BTBranch root { get; set; }

    public BTNodeStatus status { get; set; }

    public bool isRuning { get; set; }

    public bool isValid { get; set; }

    /// <summary>
    /// The number of levels in the tree, the root being the first; 0 without a root.
    /// </summary>
    public int layer { get { return root == null ? 0 : CountLayers(root); } }

    static int CountLayers(TreeDesign.TreeNode node)
    {
        int deepest = 0;
        for (int i = 0; i < node.childCount; i++)
        {
            deepest = Mathf.Max(deepest, CountLayers(node.GetChild(i)));
        }
        return deepest + 1;
    }

    void Awake()
    {
        TryReload();
    }

    void Update()
    {
        if (autoUpdate)
        {
            Loop(Time.deltaTime, _context);
        }
    }

    /// <summary>
    /// Sets the context handed to every node and whether the tree loops by itself each frame.
    /// </summary>
    public void Setup(object context, bool autoUpdate)
    {
        _context = context;
        this.autoUpdate = autoUpdate;
    }

    public void Load(string json)
    {
        ParseFrom(JsonMapper.ToObject(json));
    }

    public void Load(TextAsset asset)
    {
        _serialization = asset;
        Load(asset.text);
    }

    /// <summary>
    /// Loads the tree again from _serialization, if one is set.
    /// </summary>
    public void TryReload()
    {
        if (_serialization != null)
        {
            Load(_serialization);
        }
    }

    public void Loop(object context)
    {
        Loop(Time.deltaTime, context);
    }

    public void Loop(float deltaTime, object context)
    {
        if (root == null)
            return;
        isRuning = true;
        root.Loop(deltaTime, context);
        status = root.status;
        if (root.status == BTNodeStatus.End)
        {
            isRuning = false;
            isValid = root.isValid;
            root.status = BTNodeStatus.Inited;
        }
    }

    public JsonData ToJsonData()
    {
        return root.ToJsonData();
    }

    public void ParseFrom(JsonData data)
    {
        root = BTNode.Parse(data) as BTBranch;
        status = BTNodeStatus.Inited;
        isRuning = false;
        isValid = false;
    }
}
