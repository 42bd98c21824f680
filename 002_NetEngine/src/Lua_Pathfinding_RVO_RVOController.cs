/*
 * Exposes the pathfinding RVOController component to Lua scripts through SLua. reg builds a type
 * table holding seven instance methods and twenty property accessors, then closes it with a
 * metatable whose parent is MonoBehaviour. Every exported function has the same shape: it takes
 * the Lua state, pulls the component from stack slot 1 with checkSelf, reads any argument from
 * slot 2, acts on the component, and pushes true ahead of any result. Any exception thrown on that
 * path, including a wrong self or argument type, is caught and handed to error(l,e) instead of
 * escaping into native Lua code. Lua can reach these members only after reg has run.
 */
using System;
using SLua;
/// <summary>
/// Preserve keeps Unity's code stripping from removing this class and its members, which are
/// reached through registered delegates rather than through ordinary C# calls.
/// </summary>
[UnityEngine.Scripting.Preserve]
public class Lua_Pathfinding_RVO_RVOController : LuaObject {
	[UnityEngine.Scripting.Preserve]
	static public void reg(IntPtr l) {
		// Opens the table for the full C# type name; the addMember calls below fill it and
		// createTypeMetatable at the end finishes it, so every registration has to sit between
		// those two calls.
		getTypeTable(l,"Pathfinding.RVO.RVOController");
		// Methods are registered by delegate alone, with no separate name string, unlike the
		// properties further down.
		addMember(l,OnDisable);
		addMember(l,Awake);
		addMember(l,OnEnable);
		addMember(l,Move);
		addMember(l,Teleport);
		addMember(l,Update);
		addMember(l,OnDrawGizmos);
		// Each property pairs a name with a getter and a setter; the final argument is true for
		// every property registered here.
		addMember(l,"radius",get_radius,set_radius,true);
		addMember(l,"maxSpeed",get_maxSpeed,set_maxSpeed,true);
		addMember(l,"height",get_height,set_height,true);
		addMember(l,"locked",get_locked,set_locked,true);
		addMember(l,"lockWhenNotMoving",get_lockWhenNotMoving,set_lockWhenNotMoving,true);
		addMember(l,"agentTimeHorizon",get_agentTimeHorizon,set_agentTimeHorizon,true);
		addMember(l,"obstacleTimeHorizon",get_obstacleTimeHorizon,set_obstacleTimeHorizon,true);
		addMember(l,"neighbourDist",get_neighbourDist,set_neighbourDist,true);
		addMember(l,"maxNeighbours",get_maxNeighbours,set_maxNeighbours,true);
		addMember(l,"mask",get_mask,set_mask,true);
		addMember(l,"layer",get_layer,set_layer,true);
		addMember(l,"collidesWith",get_collidesWith,set_collidesWith,true);
		addMember(l,"wallAvoidForce",get_wallAvoidForce,set_wallAvoidForce,true);
		addMember(l,"wallAvoidFalloff",get_wallAvoidFalloff,set_wallAvoidFalloff,true);
		addMember(l,"center",get_center,set_center,true);
		addMember(l,"enableRotation",get_enableRotation,set_enableRotation,true);
		addMember(l,"rotationSpeed",get_rotationSpeed,set_rotationSpeed,true);
		addMember(l,"debug",get_debug,set_debug,true);
		// position and velocity are given a null setter, so Lua can read them but there is no C#
		// function behind an assignment to them.
		addMember(l,"position",get_position,null,true);
		addMember(l,"velocity",get_velocity,null,true);
		// MonoBehaviour is passed as the parent type, so members not listed in this table are
		// looked up through the MonoBehaviour binding rather than being registered again here.
		createTypeMetatable(l,null, typeof(Pathfinding.RVO.RVOController),typeof(UnityEngine.MonoBehaviour));
	}
	/// <summary>
	/// MonoPInvokeCallback marks this static method as callable from native Lua under ahead-of-time
	/// compilation; the LuaCSFunction delegate type fixes its signature as int taking the state
	/// pointer.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int OnDisable(IntPtr l) {
		try {
			// checkSelf reads stack slot 1; if that value is not an RVOController, the throw lands
			// in the catch below and becomes a Lua error.
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			self.OnDisable();
			// No C# result exists, so only the status value true is pushed, and the return value 1
			// tells Lua how many values are on the stack.
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			// error(l,e) reports the exception to Lua; its return value is passed back unchanged
			// as this function's result count.
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int Awake(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			// Unity calls Awake by name on its own; calling it from Lua runs the same component
			// code again, outside Unity's schedule.
			self.Awake();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int OnEnable(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			// Same wrapper shape as OnDisable: no argument is read beyond self in slot 1.
			self.OnEnable();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int Move(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			UnityEngine.Vector3 a1;
			// With the Lua call ctrl:Move(v), the colon syntax puts ctrl in slot 1 and v in slot
			// 2, so the vector is read from index 2 as a Vector3.
			checkType(l,2,out a1);
			// Move runs only after checkType has succeeded; a non-vector argument throws first and
			// the component is left untouched.
			self.Move(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int Teleport(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			UnityEngine.Vector3 a1;
			checkType(l,2,out a1);
			// Teleport reads its Vector3 argument from slot 2 in the same way as Move and pushes
			// only the status value.
			self.Teleport(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int Update(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			// Exposes the per-frame Update so Lua can step the controller directly, with self as
			// the only input.
			self.Update();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int OnDrawGizmos(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			// OnDrawGizmos is exposed like the other lifecycle methods; the wrapper does nothing
			// beyond the call.
			self.OnDrawGizmos();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_radius(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			// Getters push true first and the value second and return 2, so reading radius when it
			// is 0.5 leaves true and 0.5 on the Lua stack.
			pushValue(l,true);
			pushValue(l,self.radius);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_radius(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			System.Single v;
			// The new value sits in slot 2, after self; Lua numbers are converted to System.Single
			// here.
			checkType(l,2,out v);
			// The field is assigned only after checkType succeeds, so a bad argument throws before
			// radius changes.
			self.radius=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_maxSpeed(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			pushValue(l,true);
			// Same two-value getter pattern as radius, with maxSpeed as the pushed float.
			pushValue(l,self.maxSpeed);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_maxSpeed(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			System.Single v;
			// maxSpeed is read from slot 2 as a float, like radius.
			checkType(l,2,out v);
			self.maxSpeed=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_height(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.height);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_height(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			System.Single v;
			// height is read from slot 2 as a float and assigned only after the read succeeds.
			checkType(l,2,out v);
			self.height=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_locked(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.locked);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_locked(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			System.Boolean v;
			// locked is a boolean property, so slot 2 is read as System.Boolean instead of a
			// float.
			checkType(l,2,out v);
			self.locked=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_lockWhenNotMoving(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.lockWhenNotMoving);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_lockWhenNotMoving(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			System.Boolean v;
			// lockWhenNotMoving is read from slot 2 as a boolean, like locked.
			checkType(l,2,out v);
			self.lockWhenNotMoving=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_agentTimeHorizon(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.agentTimeHorizon);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_agentTimeHorizon(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			System.Single v;
			// agentTimeHorizon takes a float from slot 2.
			checkType(l,2,out v);
			self.agentTimeHorizon=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_obstacleTimeHorizon(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.obstacleTimeHorizon);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_obstacleTimeHorizon(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			System.Single v;
			// obstacleTimeHorizon takes a float from slot 2, matching agentTimeHorizon.
			checkType(l,2,out v);
			self.obstacleTimeHorizon=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_neighbourDist(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.neighbourDist);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_neighbourDist(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			System.Single v;
			// neighbourDist takes a float from slot 2.
			checkType(l,2,out v);
			self.neighbourDist=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_maxNeighbours(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.maxNeighbours);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_maxNeighbours(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			System.Int32 v;
			// maxNeighbours is the only integer property in this binding, so slot 2 is read as
			// System.Int32.
			checkType(l,2,out v);
			self.maxNeighbours=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_mask(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			pushValue(l,true);
			// LayerMask converts to int, so Lua receives a plain bitmask number; a mask with
			// layers 0 and 3 set arrives as 1 + 8 = 9.
			pushValue(l,(int)self.mask);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_mask(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			UnityEngine.LayerMask v;
			// LayerMask is a struct, and this setter reads it with checkValueType rather than the
			// checkType used for the float and boolean properties.
			checkValueType(l,2,out v);
			self.mask=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_layer(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			pushValue(l,true);
			// The RVOLayer value is cast to int and pushed with pushEnum, so Lua sees the enum as
			// its numeric value.
			pushEnum(l,(int)self.layer);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_layer(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			Pathfinding.RVO.RVOLayer v;
			// checkEnum reads slot 2 into an RVOLayer before it is stored in layer.
			checkEnum(l,2,out v);
			self.layer=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_collidesWith(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			pushValue(l,true);
			// collidesWith has the same RVOLayer type as layer and is pushed the same way, as an
			// int through pushEnum.
			pushEnum(l,(int)self.collidesWith);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_collidesWith(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			Pathfinding.RVO.RVOLayer v;
			// Same enum read as set_layer, storing the result in collidesWith.
			checkEnum(l,2,out v);
			self.collidesWith=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_wallAvoidForce(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.wallAvoidForce);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_wallAvoidForce(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			System.Single v;
			// wallAvoidForce takes a float from slot 2.
			checkType(l,2,out v);
			self.wallAvoidForce=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_wallAvoidFalloff(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.wallAvoidFalloff);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_wallAvoidFalloff(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			System.Single v;
			// wallAvoidFalloff takes a float from slot 2, like wallAvoidForce.
			checkType(l,2,out v);
			self.wallAvoidFalloff=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_center(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			pushValue(l,true);
			// center is a Vector3, so the second value pushed is a vector rather than a number.
			pushValue(l,self.center);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_center(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			UnityEngine.Vector3 v;
			// The Vector3 for center is read from slot 2 with checkType, the same call Move and
			// Teleport use.
			checkType(l,2,out v);
			self.center=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_enableRotation(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.enableRotation);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_enableRotation(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			System.Boolean v;
			// enableRotation is read from slot 2 as a boolean.
			checkType(l,2,out v);
			self.enableRotation=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_rotationSpeed(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.rotationSpeed);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_rotationSpeed(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			System.Single v;
			// rotationSpeed is read from slot 2 as a float.
			checkType(l,2,out v);
			self.rotationSpeed=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_debug(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.debug);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_debug(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			System.Boolean v;
			// debug is read from slot 2 as a boolean.
			checkType(l,2,out v);
			self.debug=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_position(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			pushValue(l,true);
			// position has only this getter; reg registers no setter for it.
			pushValue(l,self.position);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_velocity(IntPtr l) {
		try {
			Pathfinding.RVO.RVOController self=(Pathfinding.RVO.RVOController)checkSelf(l);
			pushValue(l,true);
			// velocity is read-only from Lua in the same way as position: true and the current
			// value, two results.
			pushValue(l,self.velocity);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
}
