// Stand-in for the outside library namespace DeviceKit, which the game imports but takes nothing from: the
// namespace must exist, so it holds this one empty type, named like no type the importing files use.
namespace DeviceKit
{
    public static class DeviceKitPlaceholder
    {
    }
}
