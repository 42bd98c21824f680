/*
 * Binds TreeDesign.TreeNode to Lua through SLua so scripts can build and edit trees of nodes. Each
 * function takes the receiver node from stack index 1 and reads further arguments from the
 * following indices. It calls the matching TreeNode member and returns true followed by the
 * result, or true alone for void members. Node arguments are read with
 * checkType<TreeDesign.TreeNode>. Unlike the component bindings, reg passes a constructor to
 * createTypeMetatable, so scripts can create nodes directly.
 */
using SLua;
using System;
using UnityEngine;
[UnityEngine.Scripting.Preserve]
public class Lua_TreeDesign_TreeNode : LuaObject {
    /// <summary>
    /// Reads no arguments, so any values passed from Lua are ignored. A node built by the
    /// parameterless constructor is returned after the true flag.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int constructor(IntPtr l)
    {
        try
        {
            var ret = new TreeDesign.TreeNode();
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    /// <summary>
    /// The node to test is read from index 2. Whatever Contains returns is pushed unchanged after
    /// true, so Lua receives two values.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int Contains(IntPtr l)
    {
        try
        {
            TreeDesign.TreeNode self = (TreeDesign.TreeNode)checkSelf(l);
            TreeDesign.TreeNode a1;
            checkType<TreeDesign.TreeNode>(l, 2, out a1);
            var ret = self.Contains(a1);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    /// <summary>
    /// Acts on the receiver alone and returns only the success flag, so nothing about the node's
    /// former place is reported back to Lua.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int RemoveSelf(IntPtr l)
    {
        try
        {
            TreeDesign.TreeNode self = (TreeDesign.TreeNode)checkSelf(l);
            self.RemoveSelf();
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    /// <summary>
    /// AddChild returns nothing, so Lua gets only the success flag. InsertChild, by contrast,
    /// passes its return value back as a second result.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int AddChild(IntPtr l)
    {
        try
        {
            TreeDesign.TreeNode self = (TreeDesign.TreeNode)checkSelf(l);
            TreeDesign.TreeNode a1;
            checkType<TreeDesign.TreeNode>(l, 2, out a1);
            self.AddChild(a1);
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int InsertChild(IntPtr l)
    {
        try
        {
            // Arguments map in stack order: index 2 is the node, index 3 an int and index 4 a
            // bool. node:InsertChild(child, 0, true) hands child, 0 and true to InsertChild in
            // that order and then pushes its return value.
            TreeDesign.TreeNode self = (TreeDesign.TreeNode)checkSelf(l);
            TreeDesign.TreeNode a1;
            checkType<TreeDesign.TreeNode>(l, 2, out a1);
            System.Int32 a2;
            checkType(l, 3, out a2);
            System.Boolean a3;
            checkType(l, 4, out a3);
            var ret = self.InsertChild(a1, a2, a3);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    /// <summary>
    /// The result of RemoveChild is passed back as the second value, so a Lua caller can inspect it
    /// after the success flag.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int RemoveChild(IntPtr l)
    {
        try
        {
            TreeDesign.TreeNode self = (TreeDesign.TreeNode)checkSelf(l);
            TreeDesign.TreeNode a1;
            checkType<TreeDesign.TreeNode>(l, 2, out a1);
            var ret = self.RemoveChild(a1);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    /// <summary>
    /// Like RemoveSelf, this returns only the success flag, with no count or list of what was
    /// removed.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int RemoveAll(IntPtr l)
    {
        try
        {
            TreeDesign.TreeNode self = (TreeDesign.TreeNode)checkSelf(l);
            self.RemoveAll();
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }
    /// <summary>
    /// The int at index 2 goes to GetChild unchanged, with no shift from Lua's 1-based habits, so
    /// node:GetChild(0) passes 0. The returned value is pushed after true.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int GetChild(IntPtr l)
    {
        try
        {
            TreeDesign.TreeNode self = (TreeDesign.TreeNode)checkSelf(l);
            System.Int32 a1;
            checkType(l, 2, out a1);
            var ret = self.GetChild(a1);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }



    /// <summary>
    /// Read-only, since reg registers parent with a null setter. Lua cannot reparent a node by
    /// assigning this property.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_parent(IntPtr l)
    {
        try
        {
            TreeDesign.TreeNode self = (TreeDesign.TreeNode)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.parent);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Read-only from Lua: canHasChildren has a getter but no setter in reg.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_canHasChildren(IntPtr l)
    {
        try
        {
            TreeDesign.TreeNode self = (TreeDesign.TreeNode)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.canHasChildren);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_maxChildrenLimit(IntPtr l)
    {
        try
        {
            TreeDesign.TreeNode self = (TreeDesign.TreeNode)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.maxChildrenLimit);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Any int from Lua is stored without a range check. What zero or a negative limit means is
    /// decided by TreeNode, not here.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int set_maxChildrenLimit(IntPtr l)
    {
        try
        {
            TreeDesign.TreeNode self = (TreeDesign.TreeNode)checkSelf(l);
            System.Int32 v;
            checkType(l, 2, out v);
            self.maxChildrenLimit = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_content(IntPtr l)
    {
        try
        {
            TreeDesign.TreeNode self = (TreeDesign.TreeNode)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.content);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// checkType&lt;object&gt; accepts a value of any type, so content can be given numbers,
    /// strings or objects through the same setter.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int set_content(IntPtr l)
    {
        try
        {
            TreeDesign.TreeNode self = (TreeDesign.TreeNode)checkSelf(l);
            System.Object v;
            checkType<object>(l, 2, out v);
            self.content = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Read-only count pushed after the success flag. It has no setter, so the child count changes
    /// only through the child methods above.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_childCount(IntPtr l)
    {
        try
        {
            TreeDesign.TreeNode self = (TreeDesign.TreeNode)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.childCount);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_hasChildren(IntPtr l)
    {
        try
        {
            TreeDesign.TreeNode self = (TreeDesign.TreeNode)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.hasChildren);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Read-only. The value of lastChild is pushed as it is, so whatever TreeNode returns for a
    /// node without children reaches Lua unchanged.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_lastChild(IntPtr l)
    {
        try
        {
            TreeDesign.TreeNode self = (TreeDesign.TreeNode)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.lastChild);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [UnityEngine.Scripting.Preserve]
    static public void reg(IntPtr l)
    {
        // The namespace-qualified name TreeDesign.TreeNode is the Lua type name these members are
        // registered under.
        getTypeTable(l, "TreeDesign.TreeNode");
        addMember(l, Contains);
        addMember(l, RemoveSelf);
        addMember(l, AddChild);
        addMember(l, InsertChild);
        addMember(l, RemoveChild);
        addMember(l, RemoveAll);
        addMember(l, GetChild);
        addMember(l, "parent", get_parent, null, true);
        addMember(l, "canHasChildren", get_canHasChildren, null, true);
        addMember(l, "maxChildrenLimit", get_maxChildrenLimit, set_maxChildrenLimit, true);
        addMember(l, "content", get_content, set_content, true);
        addMember(l, "childCount", get_childCount, null, true);
        addMember(l, "hasChildren", get_hasChildren, null, true);
        addMember(l, "lastChild", get_lastChild, null, true);
        // Passing constructor here lets Lua create nodes by calling the type. No parent type is
        // given, unlike the MonoBehaviour-based bindings.
        createTypeMetatable(l, constructor, typeof(TreeDesign.TreeNode));
    }
}
