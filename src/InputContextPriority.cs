/// <summary>
/// Context priority levels in steps of 100, from Level0 at 0 to Level10 at 1000.
/// </summary>
public enum InputContextPriority
{
    Level0 = 0,
    Level1 = 100,
    Level2 = 200,
    Level3 = 300,
    Level4 = 400,
    Level5 = 500,
    Level6 = 600,
    Level7 = 700,
    Level8 = 800,
    Level9 = 900,
    Level10 = 1000,
}
