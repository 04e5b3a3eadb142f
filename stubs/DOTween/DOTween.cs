// Stand-in for DOTween (namespace DG.Tweening). The game imports the namespace but starts no tween
// through it, so only the namespace's main class is here, with no members.
namespace DG.Tweening
{
    public static class DOTween
    {
    }
}
