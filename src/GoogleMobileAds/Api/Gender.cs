/*
 * Gender values for an ad request; the default value is Unknown.
 */
namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown,
        Male,
        Female,
    }
}
