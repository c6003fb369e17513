/// <summary>
/// Scene identifiers spaced in hundreds, from AppStartup at 1000 to Credits at 2300.
/// </summary>
public enum SceneId
{
    AppStartup = 1000,
    OpeningLogos = 1400,
    ProfileChooser = 1500,
    MainMenu = 1600,
    Story = 1700,
    MusicSelection = 1800,
    FingerTutorial = 1900,
    GameTowerAnimation = 2000,
    Game = 2100,
    GameCompleted = 2200,
    Credits = 2300
}
