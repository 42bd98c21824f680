using System.Collections.Generic;
using System.IO;
using ULocalization;
using UnityEngine;
using Xunit;

public class LocalizationTests : EngineTest
{
    // Each test loads its own module name: Localize keeps its modules across tests.
    void Write(string language, string module, string json)
    {
        // Files go to Resources.folder/Localize.ROOT/language/module.json, for example
        // .../French/menu.json.
        string dir = Path.Combine(Resources.folder, Localize.ROOT, language);
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, module + ".json"), json);
    }

    readonly List<(string message, LogType type)> logs = new List<(string, LogType)>();
    void OnLog(string message, string stack, LogType type) { logs.Add((message, type)); }
    /// <summary>
    /// Subscribed per test instance and removed in Dispose, so each test only sees the logs made
    /// while it runs.
    /// </summary>
    public LocalizationTests() { Application.logMessageReceived += OnLog; }

    public override void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        // debug is static, so it is reset here to keep it from carrying into later tests.
        Localize.debug = false;
        base.Dispose();
    }

    [Fact]
    public void LookupsFallBackFromTheLanguageToItsFallbacksAndFormat()
    {
        Write("French", "menu", "{\"hello\":\"Bonjour\",\"empty\":\"\"}");
        Write("English", "menu", "{\"hello\":\"Hello\",\"empty\":\"E\",\"bye\":\"Bye {0}, {1}\"}");
        // German has no file, so lookups go French, then English. French "empty" is "", and the ""
        // is returned as is rather than falling through to English "E".
        Localize.Load("menu", "French", "German", "English");
        // Loading finishes over frames, so lookups are only valid after Run.
        Run(0.1f);

        Assert.Equal("Bonjour", Localize.GetValue("menu", "hello"));
        Assert.Equal("", Localize.GetValue("menu", "empty"));
        Assert.Equal("Bye {0}, {1}", Localize.GetValue("menu", "bye"));
        Assert.Equal("Bye Ann, 3", Localize.GetValueFormat("menu", "bye", "Ann", 3));
        // Without a module name, the key is searched in every loaded module.
        Assert.Equal("Bye Bo, Cy", Localize.GetValueFormat("bye", new[] { "Bo", "Cy" }));
        Assert.True(Localize.TryGetValue("hello", out string value, out string module));
        Assert.Equal(("Bonjour", "menu"), (value, module));
    }

    [Fact]
    public void MissingModulesAndKeysGiveNullOrEmptyAndDebugLogsThem()
    {
        Write("English", "shop", "{\"buy\":\"Buy\"}");
        Localize.Load("shop", "Korean", "English");
        Run(0.1f);
        // debug makes misses log warnings, which the last two asserts check.
        Localize.debug = true;

        // An unknown module gives null. A known module without the key gives "".
        Assert.Null(Localize.GetValue("nowhere", "buy"));
        Assert.Null(Localize.GetValueFormat("nowhere", "buy", 1));
        Assert.Equal("", Localize.GetValue("shop", "sell"));
        Assert.Equal("", Localize.GetValueFormat("sell-nowhere", new[] { "x" }));
        Assert.False(Localize.TryGetValue("sell-nowhere", out string value, out string module));
        Assert.Equal(("", null), (value, module));
        Assert.False(Localize.TryGetValue(null, out value, out module));
        Assert.Contains(("Finally Can not find key = sell,return empty)", LogType.Warning), logs);
        Assert.Contains(("Can not find module = nowhere", LogType.Warning), logs);
    }

    [Fact]
    public void AModuleWithNoCollectionIsNotAddedAndALaterLoadReplacesTheOld()
    {
        Write("English", "chat", "{\"hi\":\"Hi\"}");
        Write("Spanish", "chat", "{\"hi\":\"Hola\"}");
        Localize.Load("chat", "English");
        Run(0.1f);

        // chat-none has a file in no listed language, so the load throws and the module is never
        // added.
        Localize.Load("chat-none", "English", "Spanish");
        Run(0.1f);
        Assert.Contains(("System.Exception: All fallback string collection is null!", LogType.Exception), logs);
        Assert.Null(Localize.GetValue("chat-none", "hi"));

        Localize.Load("chat", "Spanish");
        // Load is asynchronous: until the next Run, the old English collection still answers.
        Assert.Equal("Hi", Localize.GetValue("chat", "hi"));
        Run(0.1f);
        Assert.Equal("Hola", Localize.GetValue("chat", "hi"));
    }

    LocalizeUIText MakeLabel(string key)
    {
        var go = new GameObject("label");
        // The object stays inactive while _key is set by reflection, so the component only wakes
        // once the key is in place.
        go.SetActive(false);
        var label = go.AddComponent<LocalizeUIText>();
        SetField(label, "_key", key);
        go.SetActive(true);
        return label;
    }

    [Fact]
    public void LocalizeUITextShowsItsKeyAndSetsByKeyModuleFormatAndParams()
    {
        Write("English", "hud", "{\"hud-title\":\"Gold\",\"hud-count\":\"{0} of {1}\"}");
        Localize.Load("hud", "English");
        Run(0.1f);
        var label = MakeLabel("hud-title");
        // The key's text is only shown after a frame.
        Run(0.04f);
        Assert.Equal("Gold", label.text);

        Assert.Equal("{0} of {1}", label.Set("hud-count"));
        label.SetParams(3, 5);
        Assert.Equal("3 of 5", label.text);
        Assert.Equal("Gold", label.Set("hud", "hud-title"));
        Assert.Equal("1 of 2", label.SetFormat("hud", "hud-count", 1, 2));
        Assert.Equal(("1 of 2", "hud-count"), (label.text, label.key));
    }

    [Fact]
    public void LocalizeUITextMissesKeepTheTextAndABadFormatIsLoggedAndStopsTheStartReset()
    {
        Write("English", "bag", "{\"bag-title\":\"Bag\",\"bag-count\":\"{0} of {1}\"}");
        Localize.Load("bag", "English");
        Run(0.1f);
        var label = MakeLabel("bag-count");
        // "bag-count" needs two arguments. With one, the FormatException and the key are logged.
        // Start then leaves the text at "" instead of restoring the value.
        label.SetParams(7);
        Assert.Contains(logs, l => l.type == LogType.Exception && l.message.StartsWith("System.FormatException"));
        Assert.Contains(("bag-count", LogType.Error), logs);
        Run(0.04f);
        Assert.Equal("", label.text);

        Assert.Equal("Bag", label.Set("bag-title"));
        // A miss returns "" and keeps the text and key from the previous Set.
        Assert.Equal("", label.Set("nothing"));
        Assert.Equal(("Bag", "bag-title"), (label.text, label.key));
        Assert.Contains(("value not found,key:nothing", LogType.Warning), logs);
        // With an unknown module the key still changes, but the text does not.
        Assert.Equal("", label.Set("no-module", "bag-count"));
        Assert.Equal(("Bag", "bag-count"), (label.text, label.key));
        Assert.Equal("", label.SetFormat("no-module", "bag-title", 1));
        Assert.Equal("Bag", label.text);
        Assert.Contains(("value not found for module:no-module", LogType.Warning), logs);
        Assert.Contains(("value not found for module:no-module,key:bag-title", LogType.Warning), logs);
    }

    [Fact]
    public void FormatLocalizeTagsReplacesClientContentTagsAndKeepsTheTextOnAFormatError()
    {
        Write("English", "mail", "{\"mail-reward\":\"{0} got {1}\",\"mail-hi\":\"Hi\"}");
        Localize.Load("mail", "English");
        Run(0.1f);
        Assert.Equal("Mail: Ann got 3! Hi", CoreUtils.FormatLocalizeTags("Mail: <ClientContent=mail-reward P0=Ann P1=3/>! <ClientContent=mail-hi/>"));
        // P1 is missing, so formatting fails and the input comes back unchanged.
        string gap = "Mail: <ClientContent=mail-reward P0=Ann P2=3/>";
        Assert.Equal(gap, CoreUtils.FormatLocalizeTags(gap));
        Assert.Contains(logs, l => l.type == LogType.Exception && l.message.StartsWith("System.FormatException"));
    }
}
