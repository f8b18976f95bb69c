// Stand-in for Chartboost's CBLocation: a named place in the game where an ad may be shown.
namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        readonly string m_Name;

        CBLocation(string name)
        {
            m_Name = name;
        }

        public override string ToString()
        {
            return m_Name;
        }
    }
}
