namespace FaceParty.Common
{
    public static class ConstantUrls
    {
        /// <summary>
        /// MainPage.xaml.cs writes this path as a literal, so a change here must be made there as
        /// well.
        /// </summary>
        public const string EditPage = "/EditPage.xaml";
    }
}
