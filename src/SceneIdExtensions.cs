/// <summary>
/// Maps each SceneId to the scene name string used for it; any value without a case, including one
/// cast from an unlisted integer, throws an exception naming the enum type and value.
/// </summary>
public static class SceneIdExtensions
{
    public static string ToSceneName(this SceneId id)
    {
        switch (id)
        {
            case SceneId.AppStartup: return "App Startup";
            case SceneId.OpeningLogos: return "Opening Logos";
            case SceneId.ProfileChooser: return "Profile Chooser";
            case SceneId.MainMenu: return "Main Menu";
            case SceneId.Story: return "Story";
            case SceneId.MusicSelection: return "Music Selection";
            case SceneId.FingerTutorial: return "Finger Tutorial";
            case SceneId.GameTowerAnimation: return "Game Tower Animation";
            case SceneId.Game: return "Game";
            case SceneId.GameCompleted: return "Game Completed";
            case SceneId.Credits: return "Credits";
            default: throw new System.Exception($"Unknown {id.GetType()} {id}");
        }
    }
}
