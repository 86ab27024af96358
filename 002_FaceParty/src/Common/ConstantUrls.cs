/*
 * Holds the page address that several navigations to the photo editor share.
 */
namespace FaceParty.Common
{
    public static class ConstantUrls
    {
        public const string EditPage = "/EditPage.xaml";
    }
}
