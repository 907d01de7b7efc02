/*
 * Four page rotations in quarter turns; every other name is an alias of one of them, so Landscape
 * equals Rotate90.
 */
namespace Welretix.ElementData.Interfaces 
{ 
    public enum Orientation
    {
        Rotate0,
        Rotate90,
        Rotate180,
        Rotate270,
        Normal = Rotate0,
        Portrait = Rotate0,
        Landscape = Rotate90,
        Orientation90 = Rotate90,
        OrientationRotated90Cw = Rotate90,
        ReversePortrait = Rotate180,
        Reverse = Rotate180,
        Orientation180 = Rotate180,
        ReverseLandscape = Rotate270,
        Orientation270 = Rotate270,
        OrientationRotated270Cw = Rotate270
    }
}
