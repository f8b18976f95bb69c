// Stand-in for Prime31's P31Error: the error a failed Prime31 call reports.
namespace Prime31
{
    public class P31Error
    {
    }
}
