using System;
using System.Collections.Generic;
using polygon = System.Collections.Generic.List<ClipperLib.IntPoint>;

namespace ClipperLib
{

    internal enum Direction { dRightToLeft, dLeftToRight };

    [Flags]
    internal enum EdgeSide { esLeft = 1, esRight = 2 };

    [Flags]
    internal enum Protects { ipNone = 0, ipLeft = 1, ipRight = 2, ipBoth = 3 };

    public struct ExPolygon
    {
        public polygon outer; //polygon is a list of IntPoints, not an object itself, have to instantiate in main code using "new"
        public List<polygon> holes;
    }
}
