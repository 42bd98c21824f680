/*
 * Gathers the registration entry points of generated Lua wrapper classes so that SLua can expose
 * the matching C# types to Lua scripts. GetBindList builds an array of delegates, each being a
 * static reg method that takes a native Lua state pointer, and hands it back for the caller to
 * invoke against a Lua state.
 */
using System;

namespace SLua
{
	/// <summary>
	/// The LuaBinder argument is the order value that SLua uses to rank binder classes against one
	/// another.
	/// </summary>
	[LuaBinder(3)]
	public class BindCustom
	{
		public static Action<IntPtr>[] GetBindList()
		{
			// Each entry is a static method group converted to Action<IntPtr>, and a fresh array
			// is built on every call.
			Action<IntPtr>[] list= {
		global::Lua_TreeDesign_TreeNode.reg,
		global::Lua_BTNode.reg,
		global::Lua_BTLuaAction.reg,
		global::Lua_BTLuaCondition.reg,
		global::Lua_BTRepeat.reg,
		global::Lua_BTLuaRepeat.reg,
		global::Lua_BTParallelSequence.reg,
		global::Lua_BTSelector.reg,
		global::Lua_BTSequence.reg,
		global::Lua_BTTree.reg,
		global::Lua_ScreenTouch.reg,
		global::Lua_TransformDetecter.reg,
		global::Lua_UISpriteCardList.reg,
		global::Lua_FirebaseHelper.reg,
		global::Lua_SocialUtil.reg,
		global::Lua_GameBuildSetting.reg,
		global::Lua_CrossAssetBundleGroup.reg,
		global::Lua_Pathfinding_NNConstraint.reg,
		global::Lua_Pathfinding_RVO_RVOController.reg,
		global::Lua_NorbeMex_UITextFontSwitcher.reg,
		global::Lua_NorbeMex_UITextColorSwitcher.reg,
		global::Lua_NorbeMex_UITextGradientSwitcher.reg,
		global::Lua_UIHorizontalOrVerticalDynamicList.reg,
		global::Lua_UIVerticalDynamicListView.reg,
		global::Lua_Spine_AnimationStateData.reg,
		global::Lua_Spine_Event.reg,
		global::Lua_SceneJumpManager.reg,
		global::Lua_SceneJumpOp.reg,
		global::Lua_ToSceneMode.reg,
		global::Lua_SceneConfig.reg,
		global::Lua_UIStatusControl.reg,
		global::Lua_SMapCharactorRenderer.reg,
		global::Lua_SMapMovementAgentController.reg,
		global::Lua_SMapGenerater.reg,
		global::Lua_Reporter.reg,
		global::Lua_TextPrinter.reg,
		global::Lua_Firebase_Messaging_FirebaseMessaging.reg,
		global::Lua_Firebase_Analytics_FirebaseAnalytics.reg,
		global::Lua_Helpshift_HelpshiftSdk.reg,
		global::Lua_Lantevan_IAP_PurchaseResult.reg,
		global::Lua_Lantevan_IAP_SKUProduct.reg,
		global::Lua_Lantevan_IAP_IAPConfigItem.reg,
		global::Lua_Lantevan_IAP_ProductType.reg,
};
			return list;
		}
	}
}
