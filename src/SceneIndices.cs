/// <summary>
/// Build indices of the scenes, in the order of the build list.
/// </summary>
public enum SceneIndices
{
    Bootstrap = 0,
    MainMenu = 1,
    EntryLevel = 2
}
