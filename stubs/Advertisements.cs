// Stands in for Unity Ads: always ready, shows nothing, counts the ads it was asked to show.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        /// <summary>Ads shown so far (tests read it and may set it back to 0).</summary>
        public static int Shown;

        public static bool IsReady()
        {
            return true;
        }

        public static void Show()
        {
            Shown++;
        }
    }
}
