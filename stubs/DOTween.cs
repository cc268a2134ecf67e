// Stand-in for the DOTween tweening library (not the real one): ArrowController imports the
// namespace and calls nothing from it, so the namespace alone is here.
namespace DG.Tweening
{
}
