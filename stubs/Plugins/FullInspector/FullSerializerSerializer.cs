// Stand-in for FullInspector's FullSerializerSerializer: names the serializer a BaseBehavior uses.
namespace FullInspector
{
    public class FullSerializerSerializer
    {
    }
}
