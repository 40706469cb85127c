using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the engine afresh through the example's host, on a prefs file of its own.</summary>
public static class TestHost
{
    public static void Fresh() => Host.Setup(Path.GetTempFileName());

    /// <summary>Boots scene 0 and steps until the main menu is loaded and initialised.</summary>
    public static void BootToMainMenu()
    {
        Fresh();
        Host.Boot();
        Assert.True(Host.StepUntil(() => Host.ActiveScene == "MainMenu" && MapsManager.findSelf != null, 60));
        UnityEngine.EngineHost.Run(1);
    }
}
