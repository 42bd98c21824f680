/*
 * Adds grey and glow effects to a uGUI graphic. It swaps the graphic's material for a copy that
 * uses an advanced UI shader with the UI_GREY and UI_GLOW keywords, and writes the glow strength
 * into each vertex's uv1. The flags come from this component, or from an enabled UIEffectGroup on
 * this object or a parent. Materials are cached statically by base material and keyword list, so
 * graphics with the same base and effects share one copy.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Simple Special Effect for the uGUI(Text,Image)
/// Use with Shader/UIEffect 
/// 
///　注意注意！ ：　
///         由于unity5.3组件材质同步问题，如果需要和遮罩一起使用,请用UIEffectGroup来统一管理!
///         注意层级不要错乱了!
/// </summary>
[ExecuteInEditMode]
[DisallowMultipleComponent]
public class UIEffect : BaseMeshEffect ,IMaterialModifier {

    [SerializeField]
    private bool _enableGrey = false;

    [SerializeField]
    private bool _enableGlow = false;
    
    [SerializeField]
    private float _glow = 1.5f;
    public bool enableGrey
    {
        get { return _enableGrey; }
        set {
            // Assigning the same value returns early, so no rebuild is requested.
            if (_enableGrey == value)
                return;
            _enableGrey = value;

            //刷新材质
            this.GetComponent<Graphic>().SetMaterialDirty();
        }
    }
    public bool enableGlow
    {
        get { return _enableGlow; }
        set {
            if (_enableGlow == value)
                return;
            _enableGlow = value;

            //刷新材质
            this.GetComponent<Graphic>().SetMaterialDirty();
            // The vertices are rebuilt as well, which refreshes the uv1 values that ModifyMesh
            // writes.
            this.GetComponent<Graphic>().SetVerticesDirty();
        }
    }
    
    /// <summary>
    /// Glow Magnification.
    /// 0.0 == no glow
    /// x1 == current
    /// x2 == double
    /// x3 == triple
    /// </summary>=
    public float glow
    {
        get { return _glow; }
        set {
            if (_glow == value)
                return;
            _glow = value;

            this.GetComponent<Graphic>().SetVerticesDirty();
        }
    }

    /// <summary>
    /// When an enabled group is found, GetModifiedMaterial uses its flags instead of this
    /// component's own.
    /// </summary>
    public bool drivenByGroup{
        get { return effectGroup!=null && effectGroup.enabled;}
    }

    // 记录该Effect组件的effectGroup属性是否需要刷新
    private bool _isEffectGroupDirty = true;

    // 该Effect是否可用
    private bool _enabled = false;

    private UIEffectGroup _effectGroup;

    /// <summary>
    /// Resolved by UpdateParentGroup while the dirty flag is set. Parent changes and SetDirty set
    /// the flag again.
    /// </summary>
    private UIEffectGroup effectGroup
    {
        get {
            if(_isEffectGroupDirty)
                UpdateParentGroup();
            return _effectGroup;
        }
    }

    private void UpdateParentGroup()
    {
        if (!_isEffectGroupDirty)
            return;
        // A group on this same object takes precedence over any ancestor's group.
        var curGroup = this.GetComponent<UIEffectGroup>();
        {
            if (curGroup)
            {
                _effectGroup = curGroup;
            }
            else
            {
                _effectGroup = GetComponentInParent<UIEffectGroup>();
            }
        }
        _isEffectGroupDirty = true;
    }

    protected override void OnTransformParentChanged()
    {
        base.OnTransformParentChanged();
        _isEffectGroupDirty = true;
    }

    /// <summary>
    /// Shared by every UIEffect. Entries are never removed, so each distinct base material and
    /// keyword combination keeps one material alive.
    /// </summary>
    static Dictionary<string, Material> _cachedMaterials = new Dictionary<string, Material>();

    /// <summary>
    /// Get a material for matching characteristics
    /// </summary>
    public Material FindMaterial(List<string> keywords,Material baseMaterial)
    {
        // With no effects, the original material is used unchanged.
        if (keywords.Count==0)
            return baseMaterial;

        var keyBuilder = new System.Text.StringBuilder();
        // Example: a base material with instance id 1234 and keywords UI_GLOW, UI_GREY gives the
        // key "1234:UI_GLOW:UI_GREY:". Order matters, and GetModifiedMaterial adds glow before
        // grey.
        keyBuilder.Append(baseMaterial.GetInstanceID());
        keyBuilder.Append(":");
        for (int i = 0; i < keywords.Count; i++)
        {
            keyBuilder.Append(keywords[i]);
            keyBuilder.Append(":");
        }
        var key = keyBuilder.ToString();

        if (_cachedMaterials.ContainsKey(key))
        {
            return _cachedMaterials[key];
        }

        var newMaterial = new Material(baseMaterial);

        // 替换成高级UI
        if (baseMaterial.shader.name == "UI/DefaultETC1"){
            newMaterial.shader = Shader.Find("UI/Default-Advanced-ETC1");
	    }
	    else if (baseMaterial.shader.name == "UI/Default") {
            newMaterial.shader = Shader.Find("UI/Default-Advanced");
        }else{
            // An unsupported shader is logged, but the copy is still cached and returned with the
            // original shader.
            Debug.LogError("unsupport shader : "+baseMaterial.shader.name);
        }
        for (int i = 0; i < keywords.Count; i++)
        {
            newMaterial.EnableKeyword(keywords[i]);
        }

        _cachedMaterials.Add(key, newMaterial);
        return newMaterial;
    }

    private List<UIVertex> _uivertexs = new List<UIVertex>();

    public override void ModifyMesh(VertexHelper vh)
    {
        _uivertexs.Clear();
        // Reads the mesh as a triangle list, so quad corners shared by two triangles are written
        // back as separate vertices.
        vh.GetUIVertexStream(_uivertexs);

        vh.Clear();

        for (int i = 0; i < _uivertexs.Count; i++)
        {
            var v = _uivertexs[i];

            // 不清楚为什么用Tangent无法传到顶点着色器上,有BUG,暂时使用uv1来替代
            v.uv1 = new Vector2(glow,glow);
            _uivertexs[i] = v;
        }
        vh.AddUIVertexTriangleStream(_uivertexs);
    }
    
    //UI材质修改
    public Material GetModifiedMaterial(Material baseMaterial)
    {
       
        // 特效关键词们
        var keywords = new List<string>();

        // _enabled follows OnEnable and OnDisable, so a disabled effect yields the base material.
        if (_enabled)
        {
            if ((!drivenByGroup &&  enableGlow) || (drivenByGroup &&  effectGroup.enableGlow))
            {
                keywords.Add("UI_GLOW");
            }
            if ((!drivenByGroup &&  enableGrey) || (drivenByGroup &&  effectGroup.enableGrey))
            {
                keywords.Add("UI_GREY");
            }
        }

        return FindMaterial(keywords, baseMaterial);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
		_enabled = true;
        if (graphic == null)
            return;

        graphic.SetMaterialDirty();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
		_enabled = false;
        if (graphic == null)
            return;

        graphic.SetMaterialDirty();
    }

    public void SetDirty()
    {
        // Forces the group to be looked up again, then rebuilds both material and mesh.
        // UIEffectGroup calls this whenever its flags change.
        _isEffectGroupDirty = true;
        graphic.SetMaterialDirty();
        graphic.SetVerticesDirty();
    }
}
