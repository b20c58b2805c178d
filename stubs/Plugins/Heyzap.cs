// Stands in for the Heyzap ads SDK: a fetched ad is a blank one that Show plays through the listeners at once.
namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;
        public delegate void NetworkCallbackListener(string network, string callback);
        public static string PublisherId;
        static NetworkCallbackListener networkListener;

        public static void Start(string publisherId, int options) { PublisherId = publisherId; }
        public static void SetNetworkCallbackListener(NetworkCallbackListener listener) { networkListener = listener; }
        internal static void Notify(string callback) { networkListener?.Invoke("heyzap", callback); }

        public static void Reset()
        {
            PublisherId = null;
            networkListener = null;
            HZIncentivizedAd.Reset();
            HZInterstitialAd.Reset();
            HZBannerAd.Reset();
        }
    }

    public class HZFullScreenAd<T>
    {
        public delegate void AdDisplayListener(string state, string tag);
        static AdDisplayListener listener;
        static bool available;

        public static void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }
        public static void fetch() { Fetch(); }
        public static bool IsAvailable() { return available; }

        /// <summary>
        /// Available at once, with the callback fired inside the call; the real SDK loads the ad
        /// over the network and reports later.
        /// </summary>
        public static void Fetch()
        {
            available = true;
            listener?.Invoke("available", "default");
        }

        /// <summary>
        /// Show, reward and hide all fire before Show returns; the real SDK reports them as the ad
        /// plays and is closed.
        /// </summary>
        public static void Show()
        {
            if (!available) return;
            available = false;
            listener?.Invoke("show", "default");
            HeyzapAds.Notify("show");
            if (typeof(T) == typeof(HZIncentivizedAd)) listener?.Invoke("incentivized_result_complete", "default");
            listener?.Invoke("hide", "default");
            HeyzapAds.Notify("hide");
        }

        public static void Reset()
        {
            listener = null;
            available = false;
        }
    }

    public class HZIncentivizedAd : HZFullScreenAd<HZIncentivizedAd> { }

    public class HZInterstitialAd : HZFullScreenAd<HZInterstitialAd> { }

    public static class HZBannerAd
    {
        public delegate void AdDisplayListener(string state, string tag);
        static AdDisplayListener listener;
        public static bool IsShowing { get; private set; }

        public static void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }

        public static void Show()
        {
            IsShowing = true;
            listener?.Invoke("show", "default");
        }

        public static void Hide()
        {
            IsShowing = false;
            listener?.Invoke("hide", "default");
        }

        public static void Reset()
        {
            listener = null;
            IsShowing = false;
        }
    }
}
