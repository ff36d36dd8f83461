// Stand-in for BG Curve (BansheeGz): the game imports its namespace and calls none of its members.
namespace BansheeGz.BGSpline.Curve
{
    internal static class BGCurveNamespace
    {
    }
}
