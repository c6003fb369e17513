/// <summary>
/// Scene-loading timing constants: fade durations, the item delay, and frames to wait after a load.
/// </summary>
public static class SceneLoaderConfiguration
{
    public const float LoadingItemsDelay = 0.2f;
    public const float FadeOutSceneDuration = 0.15f;
    public const float FadeInSceneDuration = 0.4f;
    public const int NFramesToWaitOnSceneLoad = 3;
}
