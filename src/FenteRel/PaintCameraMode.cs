/*
 * Camera positions for painting the car, by side or view.
 */
namespace FenteRel
{
    public enum PaintCameraMode
    {
        Left, Right, Top, Hood, Back, Front
    }
}
