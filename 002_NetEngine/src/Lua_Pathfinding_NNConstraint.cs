/*
 * Exposes Pathfinding.NNConstraint to Lua scripts through SLua. reg fills the type table with two
 * instance methods, nine read-write fields and two static read-only values, then builds the
 * metatable with constructor as the Lua-side constructor. Every callback reads its receiver from
 * Lua stack index 1 and its arguments from index 2 onward. It then calls or reads the C# member,
 * pushes true followed by any result, and returns the count it pushed. Any exception thrown along
 * the way is caught and handed to SLua.LuaObject.error, so Lua sees an error instead of the
 * process unwinding through native code.
 */
using System;
//
// Pathfinding.NNConstraint Lua Wrapper
//
[UnityEngine.Scripting.Preserve]
public class Lua_Pathfinding_NNConstraint : SLua.LuaObject
{
    /// <summary>
    /// The wrapper holds no state; every callback is static and works only on the Lua state pointer
    /// it is given.
    /// </summary>
    public Lua_Pathfinding_NNConstraint()
    {

    }

    /// <summary>
    /// MonoPInvokeCallback marks these methods as entry points that native Lua code may call back
    /// into, which AOT platforms need for delegates handed to native code.
    /// </summary>
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int constructor(IntPtr l)
    {
        // Each callback wraps its body in try/catch because an exception escaping into the native
        // Lua caller cannot be handled there.
        try
        {
            // Any arguments passed from Lua are ignored here; the object always comes from the
            // parameterless constructor.
            Pathfinding.NNConstraint obj = new Pathfinding.NNConstraint();
            // The leading true is pushed before the value on every success path in this wrapper,
            // so Lua code receives the flag first and the object second.
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, obj);
            // Returning 2 tells Lua that two values, the flag and the new object, sit on top of
            // the stack.
            return 2;
        }
        catch (Exception e)
        {
            // The exception is converted by SLua into a Lua error, and whatever count error
            // returns becomes this callback's result.
            return SLua.LuaObject.error(l, e);
        }
    }

    // wrapper for SuitableGraph(int graphIndex, Pathfinding.NavGraph graph)
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int SuitableGraph(IntPtr l)
    {
        try
        {
            // Slot 1 holds the receiver of a colon call such as c:SuitableGraph(i, g); if that
            // slot is not an NNConstraint the cast throws and lands in the catch below.
            Pathfinding.NNConstraint self = (Pathfinding.NNConstraint)SLua.LuaObject.checkSelf(l);
            int a1;
            // The graph index is read from slot 2; a Lua value that cannot be read as an int makes
            // checkType throw, which ends the call in the catch block.
            SLua.LuaObject.checkType(l, 2, out a1);
            Pathfinding.NavGraph a2;
            // The graph comes from slot 3, so Lua must pass both arguments in order: index first,
            // graph second.
            SLua.LuaObject.checkType<Pathfinding.NavGraph>(l, 3, out a2);
            // The result of SuitableGraph is pushed back unchanged after the success flag.
            var ret = self.SuitableGraph(a1, a2);
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    // wrapper for Suitable(Pathfinding.GraphNode node)
    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int Suitable(IntPtr l)
    {
        try
        {
            // Same receiver rule as SuitableGraph: slot 1 must hold the constraint object.
            Pathfinding.NNConstraint self = (Pathfinding.NNConstraint)SLua.LuaObject.checkSelf(l);
            Pathfinding.GraphNode a1;
            // The single node argument is read from slot 2.
            SLua.LuaObject.checkType<Pathfinding.GraphNode>(l, 2, out a1);
            var ret = self.Suitable(a1);
            SLua.LuaObject.pushValue(l, true);
            // The result of Suitable follows the success flag, giving two return values.
            SLua.LuaObject.pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int get_graphMask(IntPtr l)
    {
        try
        {
            // checkSelf runs before the flag is pushed on this line, so a bad receiver throws
            // before anything reaches the stack.
            Pathfinding.NNConstraint self = (Pathfinding.NNConstraint)SLua.LuaObject.checkSelf(l); SLua.LuaObject.pushValue(l, true);
            // The current graphMask value is pushed as the second result.
            SLua.LuaObject.pushValue(l, self.graphMask);
            return 2;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int set_graphMask(IntPtr l)
    {
        try
        {
            // Setters follow one pattern: receiver in slot 1, new value in slot 2.
            Pathfinding.NNConstraint self = (Pathfinding.NNConstraint)SLua.LuaObject.checkSelf(l);
            int v;
            // The value must be readable as an int; otherwise checkType throws and the field keeps
            // its old value, because the assignment below is never reached.
            SLua.LuaObject.checkType(l, 2, out v);
            self.graphMask = v;
            SLua.LuaObject.pushValue(l, true);
            // Only the flag was pushed, so the setter returns 1 and does not echo the assigned
            // value back to Lua.
            return 1;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int get_constrainArea(IntPtr l)
    {
        try
        {
            Pathfinding.NNConstraint self = (Pathfinding.NNConstraint)SLua.LuaObject.checkSelf(l); SLua.LuaObject.pushValue(l, true);
            // Same getter shape as graphMask: receiver check, flag, then the field value.
            SLua.LuaObject.pushValue(l, self.constrainArea);
            return 2;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int set_constrainArea(IntPtr l)
    {
        try
        {
            Pathfinding.NNConstraint self = (Pathfinding.NNConstraint)SLua.LuaObject.checkSelf(l);
            bool v;
            // constrainArea is read from slot 2 as a bool; a value that cannot be read that way
            // throws before the assignment.
            SLua.LuaObject.checkType(l, 2, out v);
            self.constrainArea = v;
            SLua.LuaObject.pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int get_area(IntPtr l)
    {
        try
        {
            Pathfinding.NNConstraint self = (Pathfinding.NNConstraint)SLua.LuaObject.checkSelf(l); SLua.LuaObject.pushValue(l, true);
            // area is returned as the int stored on the receiver.
            SLua.LuaObject.pushValue(l, self.area);
            return 2;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int set_area(IntPtr l)
    {
        try
        {
            Pathfinding.NNConstraint self = (Pathfinding.NNConstraint)SLua.LuaObject.checkSelf(l);
            int v;
            // area takes an int from slot 2; unlike the bool setters, a number is expected here.
            SLua.LuaObject.checkType(l, 2, out v);
            self.area = v;
            SLua.LuaObject.pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int get_constrainWalkability(IntPtr l)
    {
        try
        {
            Pathfinding.NNConstraint self = (Pathfinding.NNConstraint)SLua.LuaObject.checkSelf(l); SLua.LuaObject.pushValue(l, true);
            // The walkability flag field is pushed as a bool.
            SLua.LuaObject.pushValue(l, self.constrainWalkability);
            return 2;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int set_constrainWalkability(IntPtr l)
    {
        try
        {
            Pathfinding.NNConstraint self = (Pathfinding.NNConstraint)SLua.LuaObject.checkSelf(l);
            bool v;
            SLua.LuaObject.checkType(l, 2, out v);
            // As with the other setters, the field is written only after checkType succeeds.
            self.constrainWalkability = v;
            SLua.LuaObject.pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int get_walkable(IntPtr l)
    {
        try
        {
            Pathfinding.NNConstraint self = (Pathfinding.NNConstraint)SLua.LuaObject.checkSelf(l); SLua.LuaObject.pushValue(l, true);
            // walkable is read straight from the receiver object.
            SLua.LuaObject.pushValue(l, self.walkable);
            return 2;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int set_walkable(IntPtr l)
    {
        try
        {
            Pathfinding.NNConstraint self = (Pathfinding.NNConstraint)SLua.LuaObject.checkSelf(l);
            bool v;
            SLua.LuaObject.checkType(l, 2, out v);
            // The assignment changes this single NNConstraint instance; other references to the
            // same object see the new value too.
            self.walkable = v;
            SLua.LuaObject.pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int get_distanceXZ(IntPtr l)
    {
        try
        {
            Pathfinding.NNConstraint self = (Pathfinding.NNConstraint)SLua.LuaObject.checkSelf(l); SLua.LuaObject.pushValue(l, true);
            // distanceXZ is returned as a bool.
            SLua.LuaObject.pushValue(l, self.distanceXZ);
            return 2;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int set_distanceXZ(IntPtr l)
    {
        try
        {
            Pathfinding.NNConstraint self = (Pathfinding.NNConstraint)SLua.LuaObject.checkSelf(l);
            bool v;
            SLua.LuaObject.checkType(l, 2, out v);
            // distanceXZ accepts only a value that checkType can read as a bool.
            self.distanceXZ = v;
            SLua.LuaObject.pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int get_constrainTags(IntPtr l)
    {
        try
        {
            Pathfinding.NNConstraint self = (Pathfinding.NNConstraint)SLua.LuaObject.checkSelf(l); SLua.LuaObject.pushValue(l, true);
            // constrainTags is returned as a bool.
            SLua.LuaObject.pushValue(l, self.constrainTags);
            return 2;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int set_constrainTags(IntPtr l)
    {
        try
        {
            Pathfinding.NNConstraint self = (Pathfinding.NNConstraint)SLua.LuaObject.checkSelf(l);
            bool v;
            SLua.LuaObject.checkType(l, 2, out v);
            // constrainTags is one of the bool fields, alongside constrainArea,
            // constrainWalkability, walkable, distanceXZ and constrainDistance.
            self.constrainTags = v;
            SLua.LuaObject.pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int get_tags(IntPtr l)
    {
        try
        {
            Pathfinding.NNConstraint self = (Pathfinding.NNConstraint)SLua.LuaObject.checkSelf(l); SLua.LuaObject.pushValue(l, true);
            // tags is pushed as an int, the same way graphMask and area are.
            SLua.LuaObject.pushValue(l, self.tags);
            return 2;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int set_tags(IntPtr l)
    {
        try
        {
            Pathfinding.NNConstraint self = (Pathfinding.NNConstraint)SLua.LuaObject.checkSelf(l);
            int v;
            SLua.LuaObject.checkType(l, 2, out v);
            // tags is written from the int read at slot 2.
            self.tags = v;
            SLua.LuaObject.pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int get_constrainDistance(IntPtr l)
    {
        try
        {
            Pathfinding.NNConstraint self = (Pathfinding.NNConstraint)SLua.LuaObject.checkSelf(l); SLua.LuaObject.pushValue(l, true);
            // constrainDistance is returned as a bool.
            SLua.LuaObject.pushValue(l, self.constrainDistance);
            return 2;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int set_constrainDistance(IntPtr l)
    {
        try
        {
            Pathfinding.NNConstraint self = (Pathfinding.NNConstraint)SLua.LuaObject.checkSelf(l);
            bool v;
            SLua.LuaObject.checkType(l, 2, out v);
            // constrainDistance is the last of the nine read-write fields registered in reg.
            self.constrainDistance = v;
            SLua.LuaObject.pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int get_Default(IntPtr l)
    {
        try
        {
            // Default is a static member, so no receiver is checked and the getter works without
            // an object in slot 1.
            SLua.LuaObject.pushValue(l, true);
            SLua.LuaObject.pushValue(l, Pathfinding.NNConstraint.Default);
            return 2;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [SLua.MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int get_None(IntPtr l)
    {
        try
        {
            SLua.LuaObject.pushValue(l, true);
            // None is read from the type itself, like Default, and pushed after the flag.
            SLua.LuaObject.pushValue(l, Pathfinding.NNConstraint.None);
            return 2;
        }
        catch (Exception e)
        {
            return SLua.LuaObject.error(l, e);
        }
    }

    [UnityEngine.Scripting.Preserve]
    public static void reg(IntPtr l)
    {
        // The addMember calls below add to the type table opened here, so they must run after
        // getTypeTable and before createTypeMetatable.
        SLua.LuaObject.getTypeTable(l, "Pathfinding.NNConstraint");
        // Methods are registered by delegate alone, so their Lua names are taken from the C#
        // method names SuitableGraph and Suitable.
        SLua.LuaObject.addMember(l, SuitableGraph);
        SLua.LuaObject.addMember(l, Suitable);
        // Each field pairs its getter and setter under the Lua name; the trailing true registers
        // it as an instance member read through checkSelf.
        SLua.LuaObject.addMember(l, "graphMask", get_graphMask, set_graphMask, true);
        SLua.LuaObject.addMember(l, "constrainArea", get_constrainArea, set_constrainArea, true);
        SLua.LuaObject.addMember(l, "area", get_area, set_area, true);
        SLua.LuaObject.addMember(l, "constrainWalkability", get_constrainWalkability, set_constrainWalkability, true);
        SLua.LuaObject.addMember(l, "walkable", get_walkable, set_walkable, true);
        SLua.LuaObject.addMember(l, "distanceXZ", get_distanceXZ, set_distanceXZ, true);
        SLua.LuaObject.addMember(l, "constrainTags", get_constrainTags, set_constrainTags, true);
        SLua.LuaObject.addMember(l, "tags", get_tags, set_tags, true);
        SLua.LuaObject.addMember(l, "constrainDistance", get_constrainDistance, set_constrainDistance, true);
        // Default and None get a null setter, so Lua can read them but not assign them, and false
        // registers them on the type rather than on instances.
        SLua.LuaObject.addMember(l, "Default", get_Default, null, false);
        SLua.LuaObject.addMember(l, "None", get_None, null, false);
        // createTypeMetatable finishes registration, binding constructor as the Lua constructor
        // and tying the table to the NNConstraint C# type.
        SLua.LuaObject.createTypeMetatable(l, constructor, typeof(Pathfinding.NNConstraint));
    }
}
