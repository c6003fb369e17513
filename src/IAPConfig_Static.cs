/*
 * Declares the store product identifiers and the purchase configuration built from them.
 */
using TelbeLio;

public static class IAPConfig_Static
{
    public const string BasicFullVersionID = "basicmaingame";
    public const string FullVersionID = "fullmaingame";
    public const string ExtraFullVersionID = "extramaingame";
    public const string SheetMusicAccessID = "sheetmusic";

    /// <summary>
    /// The pack identifiers stay private; other code reaches them through DLCStarterPackIDs or the
    /// product list.
    /// </summary>
    private const string DLC_EpicChristmas = "dlc.pack.epicchristmas";
    private const string DLC_TrickOrTreat = "dlc.pack.trickortreat";
    private const string DLC_Play6 = "dlc.pack.play6";
    private const string DLC_SongsAroundTheWorld = "dlc.pack.songsaroundtheworld";

    /// <summary>
    /// Registers all eight products: three full-version tiers, sheet music access and four packs,
    /// each with only ID_Default set.
    /// </summary>
    public static readonly IAPConfig IAPConfig = new IAPConfig
    {
        AppID_Default = "com.cyrolia.flutemaster",
        AppID_macOS = "com.cyrolia.flutemaster.macos",
        Products = new[]
        {
            new ProductConfig { ID_Default = BasicFullVersionID },
            new ProductConfig { ID_Default = FullVersionID },
            new ProductConfig { ID_Default = ExtraFullVersionID },
            new ProductConfig { ID_Default = SheetMusicAccessID },
            new ProductConfig { ID_Default = DLC_EpicChristmas },
            new ProductConfig { ID_Default = DLC_TrickOrTreat },
            new ProductConfig { ID_Default = DLC_Play6 },
            new ProductConfig { ID_Default = DLC_SongsAroundTheWorld },
        },
    };

    /// <summary>
    /// Userdata matches a purchase ID against this list when an entry ends with it, compared
    /// ordinally, so "play6" matches "dlc.pack.play6" as well as the full ID.
    /// </summary>
    public static readonly string[] DLCStarterPackIDs =
    {
        DLC_EpicChristmas,
        DLC_TrickOrTreat,
        DLC_Play6,
        DLC_SongsAroundTheWorld,
    };
}
