/*
 * Rotation and flip choices passed to IMeasurement.RotatePoints.
 */
namespace Welretix.ElementData 
{ 
    public enum eRotationType
    {
        NONE,
        ROTATE,
        FLIP_Y,
        FLIP_X,
        ROTATE_FLIP_X,
        ROTATE_FLIP_Y
    }
}
