// The engine stand-in is one static world: test classes run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class TestSetting
{
    /// <summary>The packs' URL head points at this machine in every test, never at the host the game names.</summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void PointAssetsHere()
    {
        if (System.Environment.GetEnvironmentVariable("ASSET_URL_HEAD") == null)
            System.Environment.SetEnvironmentVariable("ASSET_URL_HEAD", "http://127.0.0.1:8000/");
    }
}
