/*
 * Shared constants for saved image file names, a timestamp format, an animation colour and the
 * keys and callback addresses used by the social sharing services. The Facebook, Twitter, Sina
 * Weibo and Windows Live values are read-only statics, not consts.
 */
using System.Windows.Media;

namespace FaceParty
{
    public static class Constant
    {
        public const string ImageFileName = "faceparty";

        public const string ImageFileSuffix = ".jpg";

        /// <summary>
        /// Gives a fixed-width 14-digit string with the year first, so sorting these strings as
        /// text also sorts them by time.
        /// </summary>
        public const string DateTimeFormat = "yyyyMMddHHmmss";

        /// <summary>
        /// Fully opaque, since the alpha channel is 255.
        /// </summary>
        public static readonly Color MobileAnimationColor = 
            Color.FromArgb(255, 105, 210, 231);

        internal static readonly string FacebookAppId = "your-app-id";

        internal static readonly string FacebookAppSecret = "your-app-secret";

        internal static readonly string TwitterAppCallBack = "http://your-home-page";

        internal static readonly string TwitterAppSecret = "your-app-secret";

        internal static readonly string TwipicAppKey = "your-app-key";

        internal static readonly string SinaWeiboAppId = "your-app-id";

        internal static readonly string SinaWeiboAppSecret = "your-app-secret";

        internal static readonly string SinaWeiboAppCallBack = "http://your-home-page";

        internal static readonly string WindowsLiveAppId = "your-app-id";

        internal static readonly string WindowsLiveAppSecret = "your-app-secret";
    }
}
