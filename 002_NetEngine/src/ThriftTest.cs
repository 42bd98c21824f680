using UnityEngine;

using ILuaState = System.IntPtr;
using SLua;

/// <summary>
/// Starts a Lua server in debug mode and runs the lua_thrift_test script once init completes.
/// </summary>
public class ThriftTest : MonoBehaviour {

		// Use this for initialization
		void Start () {
			LuaSvr luaSrv = new LuaSvr();
			// start must wait for the init callback, since the state is not ready before it.
			luaSrv.init(null, delegate() {
					luaSrv.start("lua_thrift_test");
					}, LuaSvrFlag.LSF_DEBUG);

		}
		
		// Update is called once per frame
		void Update () {
			
		}

		[ContextMenu("test")]
		public void test() {
		}
}
