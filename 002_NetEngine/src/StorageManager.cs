/*
 * Static storage layer exposed to Lua, working over a root folder that defaults to the app's
 * persistent data path. Avatars live in avatars, downloaded images in imageCache, and asset
 * bundles with a 4-byte version file in package; a device UUID is kept on Android external
 * storage. Relative helpers join names onto Root with "/". Loads run as coroutines through
 * MainThreadRunner.RunCoroutine and report through onDone callbacks. SaveImageToCache,
 * SaveAssetBundle and DeleteAssetBundle pass names through PathInside, which rejects any name that
 * resolves outside its folder. The asset version and new-user state are cached in static fields
 * after the first read.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System;
using SLua;

[CustomLuaClass]
public static class StorageManager
{
    const string AvatarDir = "avatars";
    const string AssetVersionInfoDir = "package";
    /// <summary>
    /// This is read once at class initialization; the Root setter can replace it, and every later
    /// relative path is built on the new value.
    /// </summary>
    static string _root = Application.persistentDataPath;
    const string ImageCache = "imageCache";
    const string ChatCacheFileName = "privateChatCache";
    const string PrefKeyOfUDID = "ST_GUID";
    /// <summary>
    /// This is the first place UUID files are looked for and saved; the folder from
    /// GetExternalStoragePath is the fallback.
    /// </summary>
    static string UUIDPATH = "/sdcard/.com.lantevan.st";
    /// <summary>
    /// A value of 0 means not yet loaded; LoadAssetsVersion reuses this field only when it is
    /// positive.
    /// </summary>
    static int _assetVersion = 0;
    static bool? _isNewUser = null;

    public static string CreateNewGuid() {
        return Guid.NewGuid().ToString();
    }

    public static string absAvatarDir {
        get {
            return Root + "/" + AvatarDir;
        }
    }

    /// <summary>
    /// Returns true only when the directory already existed. After creating it, the method returns
    /// false, and a creation error is logged and also returns false, so callers cannot tell
    /// creation apart from failure by the result.
    /// </summary>
    public static bool ExistOrCreateDirAbsolutely(string path) {
        if (Directory.Exists(path)) {
            return true;
        }
        try {
            Directory.CreateDirectory(path);
        } catch (Exception ex) {
            Debug.LogException(ex);
        }
        return false;
    }

    public static bool ExistOrCreateAvatarDir() {
        return ExistOrCreateDir(AvatarDir);
    }

    public static bool ExistOrCreateDir(string relativePath) {
        return ExistOrCreateDirAbsolutely(_root + "/" + relativePath);
    }

    public static bool ExistFile(string relativePath) {
		return File.Exists (_root + "/" + relativePath);
    }

    public static void WriteAllBytes(string relativePath, byte[] data) {
        File.WriteAllBytes(_root + "/" + relativePath, data);
    }

    public static string GetFullPath(string relativePath) {
        return _root + "/" + relativePath;
    }

    public static string GetNameFromURL(string url) {
        if (url == null) {
            return string.Empty;
        }

        var pos = url.LastIndexOf('/');
        if (pos == -1) {
            return url;
        }

        if (pos == url.Length - 1) {
            return string.Empty;
        }

        return url.Substring(pos + 1);
    }

    public static string Root {
        get {
            return _root;
        }
        set {
            _root = value;
        }
    }

    public static bool ExistOrCreateRoot() {
        return ExistOrCreateDirAbsolutely(_root);
    }

    /// <summary>
    /// A missing file calls onDone(null) before the first yield. Otherwise the path is escaped into
    /// a file URL and loaded with WWW, and the WWW object is disposed after onDone has received its
    /// texture.
    /// </summary>
    static IEnumerator RoutineLoadTextureFromDiskAbs(string absPath, Action<Texture2D> onDone) {
        if (!File.Exists(absPath)) {
            Debug.Log("!File.Exists");
            onDone(null);
            yield break;
        }

        var url = Uri.EscapeUriString("file://" + (absPath));
        WWW www = new WWW(url);
        yield return www;
        onDone(www.texture);
        www.Dispose();
        www = null;
    }

    public static Coroutine LoadTextureFromDiskAbs(string absPath, Action<Texture2D> onDone) {
        return MainThreadRunner.RunCoroutine(RoutineLoadTextureFromDiskAbs(absPath, onDone));
    }

    public static Coroutine LoadTextureFromDisk(string relativePath, Action<Texture2D> onDone) {
        return LoadTextureFromDiskAbs(GetFullPath(relativePath), onDone);
    }

    /// <summary>
    /// Each xRatio and yRatio reduces to 1/targetWidth and 1/targetHeight. Pixel index i maps to
    /// column i % targetWidth and row i / targetWidth (integer division), then is sampled
    /// bilinearly at those normalized coordinates. For example, with a 4x2 target, i = 5 is column
    /// 1, row 1, sampled at (0.25, 0.5). The result keeps the source format, has mipmaps, and is
    /// uploaded by Apply.
    /// </summary>
    public static Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight) {
        var result = new Texture2D(targetWidth, targetHeight, source.format, true);
        // The pixel array of the new texture is read only to get an array of the target size.
        Color[] pixels = result.GetPixels(0);
        float xRatio = ((1.0f / source.width) * (source.width / (float)targetWidth));
        float yRatio = ((1.0f / source.height) * (source.height / (float)targetHeight));
        for (int i = 0; i < pixels.Length; i++) {
            pixels[i] = source.GetPixelBilinear(xRatio * ((float)i % targetWidth), yRatio * Mathf.Floor(i / targetWidth));
        }
        result.SetPixels(pixels, 0);
        result.Apply();

        return result;
    }

    /// <summary>
    /// Uses the first file that Directory.GetFiles returns for the pattern. When nothing matches,
    /// onDone(null) runs at once, before any coroutine starts.
    /// </summary>
    public static void LoadCustomAvatar(string appendName, Action<Texture2D> onDone) {
        var files = GetAvatarFilePathsByAppendName(appendName);
        if (files.Length == 0) {
            onDone(null);
            return;
        }
        MainThreadRunner.RunCoroutine(RoutineLoadTextureFromDiskAbs(files[0], (tex) => { 
            onDone(tex);
        }));
    }

    public static void LoadCustomAvatar(int userID, Action<Texture2D> onDone) {
        var files = GetAvatarFilePathsByUserID(userID);
        if (files.Length == 0) {
            onDone(null);
            return;
        }

        MainThreadRunner.RunCoroutine(RoutineLoadTextureFromDiskAbs(files[0], (tex) => {
            onDone(tex);
        }));
    }

    /// <summary>
    /// Avatar files are named userID_appendName; this pattern matches the user-ID prefix and
    /// GetAvatarFilePathsByAppendName matches the suffix. Both need the avatar directory to exist,
    /// because Directory.GetFiles throws when it does not.
    /// </summary>
    static string[] GetAvatarFilePathsByUserID(int userID) {
        return Directory.GetFiles(absAvatarDir, userID + "_*");
    }

    static string[] GetAvatarFilePathsByAppendName(string appendName) {
        return Directory.GetFiles(absAvatarDir, "*_" + appendName);
    }

    /// <summary>
    /// Sorts files from least to most recently accessed, then keeps each one with probability
    /// 10/count, up to 10 files. With fewer than 10 files every file is kept. With 40 files each
    /// has a one-in-four chance, and the cap favours the older ones that come first.
    /// </summary>
    public static List<string> GetOldAvatarFilePaths() {
        var files = Directory.GetFiles(absAvatarDir);
        var fl = new List<string>(files);
        fl.Sort((x, y) => File.GetLastAccessTime(x) < File.GetLastAccessTime(y) ? -1 : 1);
        var result = new List<string>();
        foreach (var f in fl) {
            if (UnityEngine.Random.value < 10f / fl.Count && result.Count < 10) {
                result.Add(f);
            }
        }
        return result;
    }

    /// <summary>
    /// Deletes files last accessed more than seven days ago. Any exception is logged and ends the
    /// loop, so files after the failing one are left in place.
    /// </summary>
    public static void ClearOldAvatarFiles() {
        try {
            var files = Directory.GetFiles(absAvatarDir);
            for (int i = 0; i < files.Length; ++i) {
                var time = File.GetLastAccessTime(files[i]);
                if (DateTime.Now - time > TimeSpan.FromDays(7)) {
                    File.Delete(files[i]);
                }
            }
        } catch (Exception ex) {
            Debug.LogException(ex);
        }
    }

    /// <summary>
    /// For example, with userID 7 and exceptAppendName "b.png", 7_a.png is deleted and 7_b.png is
    /// kept.
    /// </summary>
    public static void ClearAvatarFilesByUserID(int userID, string exceptAppendName) {
        var files = GetAvatarFilePathsByUserID(userID);
        for (int i = 0; i < files.Length; ++i) {
            if (!files[i].EndsWith(exceptAppendName)) {
                File.Delete(files[i]);
            }
        }
    }

    public static void LoadMyCustomAvatar(int userId, Action<Texture2D> onSuccess) {
        LoadCustomAvatar(userId, onSuccess);
    }
    
    public static bool ExistImage(string name) {
        return ExistFile(ImageCache + "/" + name);
    }

    public static Coroutine LoadImageFromCache(string name, Action<Texture2D> onDone) {
        return LoadTextureFromDisk(ImageCache + "/" + name, onDone);
    }

    /// <summary>
    /// The cache folder is created if needed; the PNG bytes overwrite any file of the same name.
    /// </summary>
    public static void SaveImageToCache(Texture2D tex, string fileName) {
        ExistOrCreateDir(ImageCache);
        var bytes = tex.EncodeToPNG();
        File.WriteAllBytes(PathInside(GetFullPath(ImageCache), fileName), bytes);
    }

    /// <summary>
    /// Resolves both paths and throws ArgumentException unless the target lies strictly below the
    /// base. For example, a base of /d/imageCache with "../x" resolves to /d/x and throws. On
    /// success it returns the joined path, not the resolved one.
    /// </summary>
    static string PathInside(string baseDir, string relativePath) {
        var fullBase = Path.GetFullPath(baseDir).TrimEnd('/', '\\');
        var path = baseDir + "/" + relativePath;
        var fullPath = Path.GetFullPath(path);
        if (!fullPath.StartsWith(fullBase + Path.DirectorySeparatorChar, StringComparison.Ordinal)) {
            throw new ArgumentException("Path is outside of " + baseDir + ": " + relativePath);
        }
        return path;
    }

    public static Coroutine DownImageFromServer(string url, Action<Texture2D> onDone) {
        return MainThreadRunner.RunCoroutine(RoutineDownloadImage(url, onDone));
    }

    /// <summary>
    /// A WWW error is logged but does not stop the routine. A texture is used, and saved to the
    /// cache under its URL file name, only when it exists and is wider than 10 pixels; otherwise
    /// onDone receives null.
    /// </summary>
    static IEnumerator RoutineDownloadImage(string url, Action<Texture2D> onDone) {
        WWW www = new WWW(url);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(www.error);
        }

        Texture2D tex = null;
        if (www.texture != null && www.texture.width > 10)
        {
            tex = www.texture;
            SaveImageToCache(tex, GetNameFromURL(url));
        }

        onDone(tex);
        www.Dispose();
        www = null;
    }

    static IEnumerator RoutineLoadBinaryFile(string absPath, Action<byte[]> onDone) {
        if (!absPath.Contains("://")) {
            absPath = "file://" + absPath;
        }
        WWW www = new WWW(absPath);
        yield return www;
        try {

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(www.error);
            onDone(null);
        } else {
            onDone(www.bytes);
        }
        www.Dispose();
        www = null;
        } catch (Exception ex) {
            Debug.LogError(ex);
            onDone(null);
        }
    }

    static byte[] IntToBytes(int value) {
        // The integer is written as 4 big-endian bytes; for example, 258 becomes {0, 0, 1, 2}.
        // BytesToInt reverses this and needs at least 4 bytes.
        return new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
    }

    public static int BytesToInt(byte[] bytes) {
        return (bytes[0] << 24) | (bytes[1] << 16) | (bytes[2] << 8) | bytes[3];
    }

    /// <summary>
    /// ExistOrCreateDirAbsolutely returns false when it has just created UUIDPATH. So on that first
    /// save the UUID is written to the external-storage folder, not UUIDPATH.
    /// </summary>
    public static void SaveUUID(string uuid) {
        if (ExistOrCreateDirAbsolutely(UUIDPATH)) { 
            Debug.Log("save to :" + UUIDPATH);
            File.WriteAllText(UUIDPATH + "/uuid", uuid);
        } else {
            Debug.Log("save to :" + GetExternalStoragePath());
            ExistOrCreateDirAbsolutely(GetExternalStoragePath());
            File.WriteAllText(GetExternalStoragePath() + "/uuid", uuid);
        }
    }

    /// <summary>
    /// Checks UUIDPATH first, then the external-storage folder. If neither has a uuid file, it
    /// makes a new GUID and saves it through SaveUUID. The file text is returned as read, without
    /// trimming.
    /// </summary>
    public static string LoadUUID() {
        if (File.Exists(UUIDPATH + "/uuid")) {
            Debug.Log("UUID Exist at " + UUIDPATH + "/uuid");
            return File.ReadAllText(UUIDPATH + "/uuid");
        } else {
            Debug.Log("UUID does not Exist at " + UUIDPATH + "/uuid");
            if (File.Exists(GetExternalStoragePath() + "/uuid")) {
                Debug.Log("UUID Exist at " + GetExternalStoragePath() + "/uuid");
                return File.ReadAllText(GetExternalStoragePath() + "/uuid");
            } else {
                Debug.Log("UUID does not Exist at " + GetExternalStoragePath() + "/uuid");
                var uuid = Guid.NewGuid().ToString();
                Debug.Log("Create new UUID :" + uuid);

                SaveUUID(uuid);

                return uuid;
            }
        }
    }

    public static string CreateNewUUID() {
        return Guid.NewGuid().ToString();
    }

    /// <summary>
    /// Any exception, including one from the Android call in GetExternalStoragePath, is logged and
    /// reported as false.
    /// </summary>
    static internal bool ExistsUUID() {
        try {
            string path = UUIDPATH + "/uuid";
            string path_e = GetExternalStoragePath() + "/uuid";
            return File.Exists(path) || File.Exists(path_e);
        } catch(Exception ex) {
            Debug.LogException(ex);
            return false;
        }
    }

    /// <summary>
    /// Writes the version as 4 big-endian bytes to package/version under Root and updates the
    /// cache.
    /// </summary>
    public static void SaveAssetsVersion(int version) {
        ExistOrCreateDirAbsolutely(Root + "/" + AssetVersionInfoDir);
        File.WriteAllBytes(Root + "/" + AssetVersionInfoDir + "/version", IntToBytes(version));
        _assetVersion = version;
    }

    /// <summary>
    /// A positive cached value skips disk reads. A missing file, a read error, or a file that is
    /// not exactly 4 bytes gives 0, and 0 is never cached.
    /// </summary>
    public static int LoadAssetsVersion() {
        if (_assetVersion > 0) {
            return _assetVersion;
        }
        try {
            var bytes = File.ReadAllBytes(Root + "/" + AssetVersionInfoDir + "/version");
            if (bytes != null && bytes.Length == 4) {
                _assetVersion = BytesToInt(bytes);
                return _assetVersion;
            } else {
                return 0;
            }
        } catch (Exception) {
            return 0;
        }
    }

    /// <summary>
    /// A name with slashes is written in matching subfolders; for example, "ui/main.bundle" creates
    /// package/ui first. A leading slash at index 0 adds no subfolder. PathInside runs before any
    /// folder is created.
    /// </summary>
    public static void SaveAssetBundle(byte[] binary, string fileName) {
        var path = PathInside(Root + "/package", fileName);
        var subDirs = string.Empty;
        var subDirpos = fileName.LastIndexOf('/');
        if (subDirpos > 0) {
            subDirs = fileName.Substring(0, fileName.LastIndexOf('/'));
        }
        ExistOrCreateDirAbsolutely(Root + "/package/" + subDirs);

        File.WriteAllBytes(path, binary);
    }

    /// <summary>
    /// Only top-level files under package are deleted, including the version file; subfolders
    /// remain, and the cached _assetVersion keeps its value.
    /// </summary>
    public static void TryDeleteAllExternalPackages() {
        var dir = Root + "/package";
        if (Directory.Exists(dir)) {
            var files = Directory.GetFiles(dir);
            foreach(var f in files) {
                File.Delete(f);
            }
        }
    }

    public static string GetInternalAssetBundlePath(string fileName) {
        var path = Application.streamingAssetsPath + "/" + fileName;
        if (!path.Contains("://")) {
            path = "file://" + path;
        }
        return path;
    }

    public static string GetExternalAssetBundlePath(string fileName) {
        return Root + "/package/" + fileName;
    }

    public static void DeleteAssetBundle(string fileName) {
        var path = PathInside(Root + "/package", fileName);
        File.Delete(path);
    }

    public static Coroutine LoadBinaryFile(string absPath, Action<byte[]> onDone) {
        return MainThreadRunner.RunCoroutine(RoutineLoadBinaryFile(absPath, onDone));
    }

    /// <summary>
    /// Queries Android's Environment.getExternalStorageDirectory through AndroidJavaClass and
    /// appends a hidden folder name; each call makes a fresh Java call.
    /// </summary>
    static string GetExternalStoragePath() {
        using (AndroidJavaClass ajc = new AndroidJavaClass("android.os.Environment")) {
            return ajc.CallStatic<AndroidJavaObject>("getExternalStorageDirectory").Call<string>("getPath") + "/" +".com.lantevan.st";
        }
    }

    /// <summary>
    /// The user counts as new only when neither the PlayerPrefs key nor a UUID file exists. The
    /// answer is cached for the rest of the process, so later writes do not change it.
    /// </summary>
    public static bool IsNewUser() {
        if (_isNewUser != null) {
            return _isNewUser.Value;
        }
        if (!PlayerPrefs.HasKey(PrefKeyOfUDID) && !ExistsUUID()) {
            _isNewUser = true;
        } else {
            _isNewUser = false;
        }
        return _isNewUser.Value;
    }
}
