// Stand-in for DOTween and DOTween Pro (DG.Tweening): tweens run over the engine's frames.
namespace DG.Tweening
{
    public static class DOTween
    {
    }
}
