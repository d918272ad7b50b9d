using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    [Fact]
    public void TheStartCommandLoadsTheMainMenu()
    {
        Program.Start();
        Assert.Equal((int)SceneIndices.MainMenu, Engine.ActiveScene);
        Assert.Contains("Menu/EntryLevel", Program.Run("show"));
    }
}
