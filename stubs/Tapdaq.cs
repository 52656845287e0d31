// Stand-in for the Tapdaq ad SDK: the interstitial prints that it was shown. No ad server.
using System;

namespace Tapdaq
{
    public static class AdManager
    {
        public static void ShowInterstitial(string tag)
        {
            Console.WriteLine("ad: interstitial shown (" + tag + ")");
        }
    }
}
