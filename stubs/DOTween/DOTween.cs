// Stand-in for DOTween (DG.Tweening): the game only imports the namespace.
namespace DG.Tweening
{
    internal static class NamespaceHolder { }
}
