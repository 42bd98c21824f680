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
        string dir = Path.Combine(Resources.folder, Localize.ROOT, language);
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, module + ".json"), json);
    }

    readonly List<(string message, LogType type)> logs = new List<(string, LogType)>();
    void OnLog(string message, string stack, LogType type) { logs.Add((message, type)); }
    public LocalizationTests() { Application.logMessageReceived += OnLog; }

    public override void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Localize.debug = false;
        base.Dispose();
    }

    [Fact]
    public void LookupsFallBackFromTheLanguageToItsFallbacksAndFormat()
    {
        Write("French", "menu", "{\"hello\":\"Bonjour\",\"empty\":\"\"}");
        Write("English", "menu", "{\"hello\":\"Hello\",\"empty\":\"E\",\"bye\":\"Bye {0}, {1}\"}");
        Localize.Load("menu", "French", "German", "English");
        Run(0.1f);

        Assert.Equal("Bonjour", Localize.GetValue("menu", "hello"));
        Assert.Equal("", Localize.GetValue("menu", "empty"));
        Assert.Equal("Bye {0}, {1}", Localize.GetValue("menu", "bye"));
        Assert.Equal("Bye Ann, 3", Localize.GetValueFormat("menu", "bye", "Ann", 3));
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
        Localize.debug = true;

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

        Localize.Load("chat-none", "English", "Spanish");
        Run(0.1f);
        Assert.Contains(("System.Exception: All fallback string collection is null!", LogType.Exception), logs);
        Assert.Null(Localize.GetValue("chat-none", "hi"));

        Localize.Load("chat", "Spanish");
        Assert.Equal("Hi", Localize.GetValue("chat", "hi"));
        Run(0.1f);
        Assert.Equal("Hola", Localize.GetValue("chat", "hi"));
    }
}
