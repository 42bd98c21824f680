/*
 * Exposes SMapMovementAgentController to Lua through SLua by wrapping each of its methods, fields
 * and delegate members in a static function that the Lua runtime calls with a raw state pointer.
 * Every wrapper follows the same protocol: checkSelf takes the instance from stack index 1,
 * checkType or checkArray reads the remaining arguments from index 2 onward, the C# member is
 * invoked, and the wrapper pushes true followed by any result, returning how many values it
 * pushed. An exception is caught and handed to error, so it never escapes into the native caller.
 * reg must run once per Lua state to build the type table from these wrappers and link it to
 * MonoBehaviour.
 */
using System;
using SLua;
using UnityEngine;
/// <summary>
/// Unity's Preserve attribute keeps managed code stripping from removing this class and its
/// members, which are reached only through registration in reg and never through a direct C# call.
/// </summary>
[UnityEngine.Scripting.Preserve]
public class Lua_SMapMovementAgentController : LuaObject {
	public Lua_SMapMovementAgentController() {}
	/// <summary>
	/// MonoPInvokeCallback lets an ahead-of-time compiled build hand this static method to native
	/// Lua as a function pointer matching the LuaCSFunction signature; without it the callback
	/// cannot be marshalled there.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int PushOnMap(IntPtr l) {
		try {
			// lua_gettop counts every slot on the stack, including the instance at index 1, so
			// argc is one more than the number of Lua arguments.
			int argc = LuaDLL.lua_gettop(l);
			if (argc == 1) {
				SMapMovementAgentController a1;
				checkSelf(l,out a1);
				// Only the status flag is pushed after this call, so the function reports one
				// return value.
				a1.PushOnMap();
				pushValue(l,true);
				return 1;
			}
			else if (argc == 2) {
				SMapMovementAgentController a1;
				checkSelf(l,out a1);
				UnityEngine.Vector3 a2;
				// The Vector3 is read from index 2 because index 1 already holds the instance.
				checkType(l,2,out a2);
				a1.PushOnMap(a2);
				pushValue(l,true);
				return 1;
			}
			// Any count other than 1 or 2 falls through to here and returns false plus a message
			// as two values, rather than raising an exception.
			pushValue(l,false);
			LuaDLL.lua_pushstring(l,"No matched override function PushOnMap to call");
			return 2;
		}
		catch(Exception e) {
			// error converts the caught exception into the Lua-side error result, and its return
			// value becomes the number of values this function reports.
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int OnPathComplete(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			Pathfinding.Path a1;
			// The path argument must convert to Pathfinding.Path at index 2; if checkType cannot
			// convert it, the failure lands in the catch block below.
			checkType(l,2,out a1);
			self.OnPathComplete(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int MoveTo(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			UnityEngine.Vector2 a1;
			checkType(l,2,out a1);
			// MoveTo is the only wrapped method with a result, so its value is pushed after the
			// status flag.
			var ret=self.MoveTo(a1);
			pushValue(l,true);
			pushValue(l,ret);
			// The count of 2 covers both the true flag and the returned value; a caller in Lua
			// receives them in that order.
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int DirMove(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			UnityEngine.Vector2 a1;
			checkType(l,2,out a1);
			// Unlike MoveTo, DirMove produces no result, so only the status flag is returned.
			self.DirMove(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int Stop(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			self.Stop();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int Sync(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			UnityEngine.Vector3[] a1;
			// The array is read with checkArray at index 2, and the remaining arguments come from
			// fixed positions 3 through 6 as Vector3, int, float and float, so Lua callers must
			// pass all five in exactly this order.
			checkArray(l,2,out a1);
			UnityEngine.Vector3 a2;
			checkType(l,3,out a2);
			System.Int32 a3;
			checkType(l,4,out a3);
			System.Single a4;
			checkType(l,5,out a4);
			System.Single a5;
			checkType(l,6,out a5);
			// All five values are converted before Sync is called, so a conversion failure in any
			// of them leaves the instance untouched.
			self.Sync(a1,a2,a3,a4,a5);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_speed(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			// Getters push the status flag first and the field value second, then report two
			// values; every get_ wrapper in this class follows that order.
			pushValue(l,true);
			pushValue(l,self.speed);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_speed(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			System.Single v;
			checkType(l,2,out v);
			// Setters read the new value from index 2, assign it directly and report only the
			// status flag.
			self.speed=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_dir(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			pushValue(l,true);
			pushValue(l,self.dir);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_dir(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			UnityEngine.Vector2 v;
			checkType(l,2,out v);
			// dir is a Vector2, so a Lua value is converted by checkType into a two-component
			// vector before assignment.
			self.dir=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_dirMoving(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			pushValue(l,true);
			pushValue(l,self.dirMoving);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_dirMoving(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			UnityEngine.Vector2 v;
			checkType(l,2,out v);
			self.dirMoving=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_isDirMoving(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			pushValue(l,true);
			pushValue(l,self.isDirMoving);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_isDirMoving(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			System.Boolean v;
			checkType(l,2,out v);
			self.isDirMoving=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_isDirMovingBlock(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			pushValue(l,true);
			pushValue(l,self.isDirMovingBlock);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_isDirMovingBlock(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			System.Boolean v;
			checkType(l,2,out v);
			self.isDirMovingBlock=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_isMoving(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			pushValue(l,true);
			pushValue(l,self.isMoving);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_isMoving(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			System.Boolean v;
			checkType(l,2,out v);
			self.isMoving=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_OnMoveStartAction(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			System.Action v;
			// checkDelegate returns an operation code: 0 replaces the delegate, 1 appends to it
			// and 2 removes from it. Any other code leaves the delegate unchanged, but true is
			// still pushed.
			int op=checkDelegate(l,2,out v);
			if(op==0) self.OnMoveStartAction=v;
			else if(op==1) self.OnMoveStartAction+=v;
			else if(op==2) self.OnMoveStartAction-=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_OnReachCornerAction(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			System.Action v;
			int op=checkDelegate(l,2,out v);
			if(op==0) self.OnReachCornerAction=v;
			else if(op==1) self.OnReachCornerAction+=v;
			else if(op==2) self.OnReachCornerAction-=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_OnTargetReachedAction(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			System.Action v;
			int op=checkDelegate(l,2,out v);
			if(op==0) self.OnTargetReachedAction=v;
			else if(op==1) self.OnTargetReachedAction+=v;
			else if(op==2) self.OnTargetReachedAction-=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_onPathUpdate(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			System.Action<UnityEngine.Vector3[]> v;
			// onPathUpdate carries a Vector3 array, so the Lua function is wrapped as
			// Action<Vector3[]> before it is combined with the existing delegate.
			int op=checkDelegate(l,2,out v);
			if(op==0) self.onPathUpdate=v;
			else if(op==1) self.onPathUpdate+=v;
			else if(op==2) self.onPathUpdate-=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_OnDirMoving(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			System.Action<UnityEngine.Vector3> v;
			// OnDirMoving takes a single Vector3, unlike onDirUpdate further down, which takes a
			// Vector2; a Lua handler receives the value that matches its delegate type.
			int op=checkDelegate(l,2,out v);
			if(op==0) self.OnDirMoving=v;
			else if(op==1) self.OnDirMoving+=v;
			else if(op==2) self.OnDirMoving-=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_test(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			pushValue(l,true);
			pushValue(l,self.test);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_test(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			System.Boolean v;
			checkType(l,2,out v);
			self.test=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_slopeRate(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			pushValue(l,true);
			pushValue(l,self.slopeRate);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_slopeRate(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			System.Single v;
			checkType(l,2,out v);
			self.slopeRate=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_slopeSlowAngle(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			pushValue(l,true);
			pushValue(l,self.slopeSlowAngle);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_slopeSlowAngle(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			System.Single v;
			checkType(l,2,out v);
			self.slopeSlowAngle=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_onDirUpdate(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			System.Action<UnityEngine.Vector2> v;
			// The same 0, 1 and 2 operation codes apply here as for the other delegate setters.
			int op=checkDelegate(l,2,out v);
			if(op==0) self.onDirUpdate=v;
			else if(op==1) self.onDirUpdate+=v;
			else if(op==2) self.onDirUpdate-=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_dirViewRange(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			pushValue(l,true);
			pushValue(l,self.dirViewRange);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_dirViewRange(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			System.Single v;
			checkType(l,2,out v);
			self.dirViewRange=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_physicPosition(IntPtr l) {
		try {
			SMapMovementAgentController self;
			checkSelf(l,out self);
			pushValue(l,true);
			// physicPosition has only this getter; reg registers no setter for it.
			pushValue(l,self.physicPosition);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[UnityEngine.Scripting.Preserve]
	static public void reg(IntPtr l) {
		// getTypeTable opens the table under the name that Lua scripts use for this type; the
		// addMember calls that follow fill it in.
		getTypeTable(l,"SMapMovementAgentController");
		// Registering a method without a name makes SLua take the name from the wrapper itself, so
		// these method names must stay in step with the C# members they wrap.
		addMember(l,PushOnMap);
		addMember(l,OnPathComplete);
		addMember(l,MoveTo);
		addMember(l,DirMove);
		addMember(l,Stop);
		addMember(l,Sync);
		// Each property is registered with a name, a getter, a setter and true, which marks it as
		// an instance member reached through an object rather than through the type.
		addMember(l,"speed",get_speed,set_speed,true);
		addMember(l,"dir",get_dir,set_dir,true);
		addMember(l,"dirMoving",get_dirMoving,set_dirMoving,true);
		addMember(l,"isDirMoving",get_isDirMoving,set_isDirMoving,true);
		addMember(l,"isDirMovingBlock",get_isDirMovingBlock,set_isDirMovingBlock,true);
		addMember(l,"isMoving",get_isMoving,set_isMoving,true);
		// A null getter makes the delegate members write-only from Lua: handlers can be assigned,
		// added or removed there, but the current delegate cannot be read back.
		addMember(l,"OnMoveStartAction",null,set_OnMoveStartAction,true);
		addMember(l,"OnReachCornerAction",null,set_OnReachCornerAction,true);
		addMember(l,"OnTargetReachedAction",null,set_OnTargetReachedAction,true);
		addMember(l,"onPathUpdate",null,set_onPathUpdate,true);
		addMember(l,"OnDirMoving",null,set_OnDirMoving,true);
		addMember(l,"test",get_test,set_test,true);
		addMember(l,"slopeRate",get_slopeRate,set_slopeRate,true);
		addMember(l,"slopeSlowAngle",get_slopeSlowAngle,set_slopeSlowAngle,true);
		addMember(l,"onDirUpdate",null,set_onDirUpdate,true);
		addMember(l,"dirViewRange",get_dirViewRange,set_dirViewRange,true);
		// A null setter makes physicPosition read-only from Lua.
		addMember(l,"physicPosition",get_physicPosition,null,true);
		// Finishes the type and passes MonoBehaviour as its parent, so lookups for members that
		// are not registered here continue in the MonoBehaviour binding.
		createTypeMetatable(l,null, typeof(SMapMovementAgentController),typeof(UnityEngine.MonoBehaviour));
	}
}
