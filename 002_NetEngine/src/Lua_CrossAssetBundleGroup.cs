/*
 * Exposes CrossAssetBundleGroup to Lua scripts through SLua. Each static callback reads its
 * arguments from the Lua stack, calls the matching instance member, and pushes a leading true
 * followed by any results. The integer each callback returns is the number of values it left on
 * the stack, and Lua receives exactly that many values. An exception from argument reading or from
 * the wrapped call is caught and handed to error(l, e), so a failure is reported to the calling
 * script instead of escaping into native code. reg must run against a Lua state before any of
 * these callbacks can be reached from Lua, because it builds the table that holds them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SLua;

/// <summary>
/// Preserve keeps the class and its members from being removed by Unity's managed code stripping.
/// Nothing in C# calls these callbacks directly; they are reached only through the delegates stored
/// by reg.
/// </summary>
[UnityEngine.Scripting.Preserve]
public class Lua_CrossAssetBundleGroup : LuaObject
{
    /// <summary>
    /// Runs when Lua creates a new group. MonoPInvokeCallback allows the method to be passed to
    /// native Lua as a callback under ahead-of-time compilation. The asset path is read from slot 2
    /// and slot 1 is not read. On success two values go back: true, then the new group.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int constructor(IntPtr l)
    {
        try
        {
            CrossAssetBundleGroup group;
            string assetPath;
            checkType(l, 2, out assetPath);
            // The group is built only after the path has been read, so a failed read leaves no
            // half-made object behind.
            group = new CrossAssetBundleGroup(assetPath);
            // The leading true marks success; the catch below takes the failure path instead, so
            // true is pushed only after the wrapped call has returned.
            pushValue(l, true);
            pushValue(l, group);
            return 2;
        }
        catch (Exception e)
        {
            // error(l, e) turns the exception into a Lua-side failure, and its result is returned
            // unchanged as the count of values left on the stack.
            return error(l, e);
        }
    }

    /// <summary>
    /// Reads a Lua array of variant names from slot 2 and passes it to the group. Slot 1 holds the
    /// instance that checkSelf returns. Only true comes back, because the wrapped call returns
    /// nothing.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int SetVariants(IntPtr l)
    {
        try
        {
            // checkSelf fetches the C# object bound to slot 1. The explicit cast throws
            // InvalidCastException when that object is some other type, and the catch reports it
            // like any other failure.
            CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
            string[] variants;
            // checkArray converts the Lua table in slot 2 into a new string[] before SetVariants
            // runs.
            checkArray<string>(l, 2, out variants);
            self.SetVariants(variants);
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Returns the AssetBundleGroup.Request produced by the group as the second value. This wrapper
    /// does no waiting of its own, so the script decides how to follow the request.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int ReloadManifestIfDirty(IntPtr l)
    {
        try
        {
            CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
            AssetBundleGroup.Request ret = self.ReloadManifestIfDirty();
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
    /// Chooses between two UpdateURL overloads by stack size alone, and the count includes the
    /// instance in slot 1. For example, group:UpdateURL(list) gives a count of 2 and calls the
    /// array-only form. group:UpdateURL(url, list) gives 3 and calls the form that takes one URL
    /// and then an array.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int UpdateURL(IntPtr l)
    {
        try
        {
            // lua_gettop returns the number of values on the stack at entry, which here is the
            // instance plus the script's arguments.
            int argc = LuaDLL.lua_gettop(l);
            if (argc == 2)
            {
                CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
                string[] urls;
                checkArray<string>(l, 2, out urls);
                self.UpdateURL(urls);
                pushValue(l, true);
                return 1;
            }
            // With three values the single URL comes first in slot 2 and the array second in slot
            // 3, the reverse of where an array-only caller puts its list.
            if (argc == 3)
            {
                CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
                string url;
                checkType(l, 2, out url);
                string[] urls;
                checkArray<string>(l, 3, out urls);
                self.UpdateURL(url, urls);
                pushValue(l, true);
                return 1;
            }
            // Any other count, such as 1 or 4, raises no exception. false and a message are
            // returned as two values, so the script has to check the first value to notice the
            // mismatch.
            pushValue(l, false);
            LuaDLL.lua_pushstring(l, "No matched override function UpdateURL to call");
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Reads slot 2 as an int and forwards it to the group, then returns only true.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int UpdateVersion(IntPtr l)
    {
        try
        {
            CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
            int version;
            checkType(l, 2, out version);
            self.UpdateVersion(version);
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// checkDelegate wraps the Lua function in slot 2 as a C# Action, so the group can call back
    /// into Lua. The callback runs whenever the group invokes it, which may be after this function
    /// has returned. The immediate result is only true.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int LoadSettingAndManifest(IntPtr l)
    {
        try
        {
            CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
            Action callback;
            checkDelegate<Action>(l, 2, out callback);
            self.LoadSettingAndManifest(callback);
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Query wrappers such as this one and those down to HasUncachedBundles share one shape: check
    /// self, make the call, then push true and one result, for a count of 2.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int GetAllBundleNames(IntPtr l)
    {
        try
        {
            CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
            string[] ret = self.GetAllBundleNames();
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
    /// Passes the bundle name from slot 2 through unchanged and returns the boolean answer as the
    /// second value.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int ContainsBundle(IntPtr l)
    {
        try
        {
            CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
            string bundleName;
            checkType(l, 2, out bundleName);
            bool ret = self.ContainsBundle(bundleName);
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
    /// Same pattern as ContainsBundle, but with an asset name read from slot 2.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int ContainsAsset(IntPtr l)
    {
        try
        {
            CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
            string assetName;
            checkType(l, 2, out assetName);
            bool ret = self.ContainsAsset(assetName);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int CheckIsAllAssetBundlesCached(IntPtr l)
    {
        try
        {
            CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
            bool ret = self.CheckIsAllAssetBundlesCached();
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
    /// Pushes an array of the nested CrossAssetBundleGroup.IVirtualBundle type as a single second
    /// value.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int GetUncachedBundles(IntPtr l)
    {
        try
        {
            CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
            CrossAssetBundleGroup.IVirtualBundle[] ret = self.GetUncachedBundles();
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
    /// Returns a string array as the second value, built by the group and not by this wrapper.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int GetUncachedBundleNames(IntPtr l)
    {
        try
        {
            CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
            string[] ret = self.GetUncachedBundleNames();
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int HasUncachedBundles(IntPtr l)
    {
        try
        {
            CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
            bool ret = self.HasUncachedBundles();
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
    /// Like ReloadManifestIfDirty, this hands the resulting Request to Lua as the second value
    /// without waiting for it.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int CacheAllAssetBundles(IntPtr l)
    {
        try
        {
            CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
            AssetBundleGroup.Request ret = self.CacheAllAssetBundles();
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int GetDirtyBundles(IntPtr l)
    {
        try
        {
            CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
            CrossAssetBundleGroup.IVirtualBundle[] ret = self.GetDirtyBundles();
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
    /// Maps the C# out parameter to a third Lua return value. The three values are true, the
    /// boolean from TryLoadAsset, and the object written to asset, so the out result reaches Lua as
    /// an extra return value rather than through an argument.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int TryLoadAsset(IntPtr l)
    {
        try
        {
            CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
            string assetName;
            checkType(l, 2, out assetName);
            Type assetType;
            // Slot 3 must hold a System.Type, which the Type overload of checkType reads.
            checkType(l, 3, out assetType);
            UnityEngine.Object asset;
            bool ret = self.TryLoadAsset(assetName, assetType, out asset);
            pushValue(l, true);
            pushValue(l, ret);
            pushValue(l, asset);
            return 3;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Slot 4 is a Lua function wrapped as Action&lt;UnityEngine.Object&gt;. This wrapper returns
    /// only true, so the loaded object reaches Lua only through that callback.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int LoadAssetAsync(IntPtr l)
    {
        try
        {
            CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
            string assetName;
            checkType(l, 2, out assetName);
            Type assetType;
            checkType(l, 3, out assetType);
            Action<UnityEngine.Object> callback;
            checkDelegate<Action<UnityEngine.Object>>(l, 4, out callback);
            self.LoadAssetAsync(assetName, assetType, callback);
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Takes the same name and type arguments as LoadAssetAsync, but returns the object directly as
    /// the second value and takes no callback.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int LoadAsset(IntPtr l)
    {
        try
        {
            CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
            string assetName;
            checkType(l, 2, out assetName);
            Type assetType;
            checkType(l, 3, out assetType);
            UnityEngine.Object ret = self.LoadAsset(assetName, assetType);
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
    /// Returns the Request produced for the named bundle as the second value, like the other
    /// Request-returning wrappers.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int LoadBundleAsync(IntPtr l)
    {
        try
        {
            CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
            string bundleName;
            checkType(l, 2, out bundleName);
            AssetBundleGroup.Request ret = self.LoadBundleAsync(bundleName);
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
    /// There is no argument-count check here, so both slot 2, the bundle name, and slot 3, the
    /// flag, are always read. Unlike UnloadAllBundles, this wrapper has no shorter form.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int UnloadBundle(IntPtr l)
    {
        try
        {
            CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
            string bundleName;
            checkType(l, 2, out bundleName);
            bool unloadAllLoadedObjects;
            checkType(l, 3, out unloadAllLoadedObjects);
            self.UnloadBundle(bundleName, unloadAllLoadedObjects);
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
    public static int ReloadAllDirtyBundles(IntPtr l)
    {
        try
        {
            CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
            AssetBundleGroup.Request ret = self.ReloadAllDirtyBundles();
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
    /// Reads a Request from slot 2 with the generic checkType and returns the IEnumerator the group
    /// produces. Nothing here iterates that enumerator, so none of its steps run unless the
    /// receiver advances it.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int _ReloadAllDirtyBundles(IntPtr l)
    {
        try
        {
            CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
            AssetBundleGroup.Request request;
            // The generic form of checkType is used because Request is a nested class type rather
            // than a primitive.
            checkType<AssetBundleGroup.Request>(l, 2, out request);
            IEnumerator ret = self._ReloadAllDirtyBundles(request);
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
    /// Returns the Request as the second value, with no arguments beyond the instance.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int LoadAllBundlesAsync(IntPtr l)
    {
        try
        {
            CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
            AssetBundleGroup.Request ret = self.LoadAllBundlesAsync();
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
    /// Returns the group's boolean answer for the bundle name in slot 2.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int IsBundleLoaded(IntPtr l)
    {
        try
        {
            CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
            string bundleName;
            checkType(l, 2, out bundleName);
            bool ret = self.IsBundleLoaded(bundleName);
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
    /// Uses the same count-based dispatch as UpdateURL. A count of 1 means only the instance was
    /// passed, so the parameterless overload runs. A count of 2 means a boolean follows in slot 2.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int UnloadAllBundles(IntPtr l)
    {
        try
        {
            int argc = LuaDLL.lua_gettop(l);
            if (argc == 1)
            {
                CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
                self.UnloadAllBundles();
                pushValue(l, true);
                return 1;
            }
            // Here slot 2 is read as a bool and passed to the overload that takes
            // unloadAllLoadedObjects.
            if (argc == 2)
            {
                CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
                bool unloadAllLoadedObjects;
                checkType(l, 2, out unloadAllLoadedObjects);
                self.UnloadAllBundles(unloadAllLoadedObjects);
                pushValue(l, true);
                return 1;
            }
            // Counts other than 1 or 2 return false and a message instead of raising an error, the
            // same as in UpdateURL.
            pushValue(l, false);
            LuaDLL.lua_pushstring(l, "No matched override function UnloadAllBundles to call");
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Forwards to the group with no arguments and returns only true, so nothing loaded comes back
    /// to Lua from this call.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int LoadAllAssets(IntPtr l)
    {
        try
        {
            CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
            self.LoadAllAssets();
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Property getter that reg registers with no setter. Each read calls into the group again and
    /// returns true and the current IsManifestLoaded value, so nothing is cached on the Lua side.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int get_IsManifestLoaded(IntPtr l)
    {
        try
        {
            CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.IsManifestLoaded);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Same getter shape, reading IsManifestDirty at the moment of the call.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int get_IsManifestDirty(IntPtr l)
    {
        try
        {
            CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.IsManifestDirty);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// The following getters wrap members whose C# names begin in lower case, and reg publishes
    /// them to Lua with that same spelling.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int get_isManifestCached(IntPtr l)
    {
        try
        {
            CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.isManifestCached);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int get_isManifestInternal(IntPtr l)
    {
        try
        {
            CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.isManifestInternal);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int get_shouldManifestDownload(IntPtr l)
    {
        try
        {
            CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.shouldManifestDownload);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    public static int get_shouldAssetBundlesDownload(IntPtr l)
    {
        try
        {
            CrossAssetBundleGroup self = (CrossAssetBundleGroup)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.shouldAssetBundlesDownload);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Builds the Lua-side type in a fixed order. getTypeTable opens the table named
    /// CrossAssetBundleGroup, each addMember adds an entry to it, and createTypeMetatable then
    /// completes the type with the constructor and the C# Type. Members therefore have to be added
    /// between the first call and the last.
    /// </summary>
    [UnityEngine.Scripting.Preserve]
    public static void reg(IntPtr l)
    {
        getTypeTable(l, "CrossAssetBundleGroup");
        // These methods are registered under their C# method names, so scripts must use those
        // exact names, including the leading underscore of _ReloadAllDirtyBundles.
        addMember(l, SetVariants);
        addMember(l, ReloadManifestIfDirty);
        addMember(l, UpdateURL);
        addMember(l, UpdateVersion);
        addMember(l, LoadSettingAndManifest);
        addMember(l, GetAllBundleNames);
        addMember(l, ContainsBundle);
        addMember(l, ContainsAsset);
        addMember(l, CheckIsAllAssetBundlesCached);
        addMember(l, GetUncachedBundles);
        addMember(l, GetUncachedBundleNames);
        addMember(l, HasUncachedBundles);
        addMember(l, CacheAllAssetBundles);
        addMember(l, GetDirtyBundles);
        addMember(l, TryLoadAsset);
        addMember(l, LoadAssetAsync);
        addMember(l, LoadAsset);
        addMember(l, LoadBundleAsync);
        addMember(l, UnloadBundle);
        addMember(l, ReloadAllDirtyBundles);
        addMember(l, _ReloadAllDirtyBundles);
        addMember(l, LoadAllBundlesAsync);
        addMember(l, IsBundleLoaded);
        addMember(l, UnloadAllBundles);
        addMember(l, LoadAllAssets);
        // Each property gets a getter and a null setter, so Lua can read it but has no setter to
        // assign through. The final true marks it as an instance member rather than a static one.
        addMember(l, "IsManifestLoaded", get_IsManifestLoaded, null, true);
        addMember(l, "IsManifestDirty", get_IsManifestDirty, null, true);
        addMember(l, "isManifestCached", get_isManifestCached, null, true);
        addMember(l, "isManifestInternal", get_isManifestInternal, null, true);
        addMember(l, "shouldManifestDownload", get_shouldManifestDownload, null, true);
        addMember(l, "shouldAssetBundlesDownload", get_shouldAssetBundlesDownload, null, true);
        // Binds the constructor callback and typeof(CrossAssetBundleGroup) to the type table, so
        // creating the type from Lua reaches the constructor above.
        createTypeMetatable(l, constructor, typeof(CrossAssetBundleGroup));
    }
}
