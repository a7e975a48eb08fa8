// Plain stand-in for Unity's ad service: an ad is always ready, and each ad shown is reported to the
// host. No ad is fetched or shown.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool IsReady()
        {
            return true;
        }

        public static void Show()
        {
            Engine.Report("ad shown");
        }
    }
}
