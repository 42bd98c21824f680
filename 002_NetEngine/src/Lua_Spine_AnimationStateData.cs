/*
 * Exposes Spine's AnimationStateData to Lua through SLua. It covers construction from a
 * SkeletonData, reading and setting mix durations between animations, reading SkeletonData and
 * reading or writing DefaultMix. Each callback pushes true as a success flag before any value and
 * sends exceptions to error. SetMix chooses between two overloads by checking argument types at
 * run time, and reg must run to register the members and the constructor under
 * "Spine.AnimationStateData".
 */
using System;
using SLua;
using Spine;

[UnityEngine.Scripting.Preserve]
public class Lua_Spine_AnimationStateData : SLua.LuaObject {
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int constructor(IntPtr l) {
		try {
#region argument check
			SkeletonData a1;
			// The SkeletonData is taken from slot 2, not slot 1.
			checkType(l,2,out a1);
#endregion

			var ret=new AnimationStateData(a1);
			pushValue(l,true);
			pushValue(l,ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

    [MonoPInvokeCallback(typeof(SLua.LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int SetMix(IntPtr l)
    {
        try
        {
            // The argument count, including self in slot 1, is handed to matchType so overloads
            // can be told apart by their argument list.
            int argc = LuaDLL.lua_gettop(l);

            // Types are checked from slot 2 on, and the Animation-object overload is tried first.
            // If it matched strings instead, the branch order would decide which SetMix runs.
            if (matchType(l, argc, 2, typeof(Spine.Animation), typeof(Spine.Animation), typeof(float)))
            {
                var self = (AnimationStateData)checkSelf(l);
                Spine.Animation a1;
                checkType(l, 2, out a1);
                Spine.Animation a2;
                checkType(l, 3, out a2);
                float a3;
                checkType(l, 4, out a3);
                self.SetMix(a1, a2, a3);
                pushValue(l, true);
                return 1;
            }
            else if (matchType(l, argc, 2, typeof(String), typeof(String), typeof(float)))
            {
                // This branch is reached with animation names, for example self:SetMix("idle",
                // "run", 0.2), where slots 2 and 3 fail the Animation check but match String.
                var self = (AnimationStateData)checkSelf(l);
                System.String a1;
                checkType(l, 2, out a1);
                System.String a2;
                checkType(l, 3, out a2);
                float a3;
                checkType(l, 4, out a3);
                self.SetMix(a1, a2, a3);
                pushValue(l, true);
                return 1;
            }

            // If neither overload matches, Lua gets false and a message as two values, and no
            // exception is thrown.
            pushValue(l, false);
            LuaDLL.lua_pushstring(l, "No matched override function SetMix to call");
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int GetMix(IntPtr l)
    {
        try
        {
#region argument check
            // GetMix has no string overload, so both slots must convert to Spine.Animation.
            var self = (AnimationStateData)checkSelf(l);
            Spine.Animation a1;
            checkType(l,2,out a1);
            Spine.Animation a2;
            checkType(l,3,out a2);
#endregion

            var ret = self.GetMix(a1,a2);
            // The mix duration follows the flag, so Lua receives two values.
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e) {
            return error(l,e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_SkeletonData(IntPtr l) {
		try  {
			var self=(AnimationStateData)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.SkeletonData);
			return 2;
        }
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_DefaultMix(IntPtr l) {
		try {
			var self=(AnimationStateData)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.DefaultMix);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_DefaultMix(IntPtr l) {
		try {
			var self=(AnimationStateData)checkSelf(l);
			float v;
			checkType(l,2,out v);
			self.DefaultMix=v;
			pushValue(l,true);
			// Setters push only the flag, so a successful assignment returns one value.
			return 1;
		}
		catch(Exception e)
        {
			return error(l,e);
		}
	}

	[UnityEngine.Scripting.Preserve]
	static public void reg(IntPtr l) {
		getTypeTable(l,"Spine.AnimationStateData");
		addMember(l,SetMix);
		addMember(l,GetMix);
		// SkeletonData has no setter and can only be read. Its true flag, like DefaultMix's,
		// matches getters that call checkSelf on an instance.
		addMember(l,"SkeletonData",get_SkeletonData,null,true);
		addMember(l,"DefaultMix",get_DefaultMix,set_DefaultMix,true);
		// This call attaches constructor, so building the type from Lua goes through the
		// SkeletonData-reading constructor above.
		createTypeMetatable(l,constructor, typeof(AnimationStateData));
    }
}
