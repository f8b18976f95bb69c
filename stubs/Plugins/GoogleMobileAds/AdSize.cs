// Stand-in for Google Mobile Ads' AdSize: a banner size.
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize("SmartBanner");

        readonly string m_Name;

        AdSize(string name)
        {
            m_Name = name;
        }

        public override string ToString()
        {
            return m_Name;
        }
    }
}
