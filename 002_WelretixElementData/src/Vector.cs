/*
 * A mutable 2D displacement in page units with dot product, cross product, length and scalar
 * scaling. Its operators shift a PagePoint while keeping its page index.
 */
using System;

namespace Welretix.ElementData 
{ 
    public class Vector
    {
        public Vector() { }
        public Vector(double dx, double dy)
        {
            this.dX = dx;
            this.dY = dy;
        }

        public double dX { get; set; }
        public double dY { get; set; }

        /// <summary>
        /// Returns the scalar 2D cross product, whose sign tells which side of this vector other
        /// lies on: (1,0) cross (0,1) = 1*1 - 0*0 = 1.
        /// </summary>
        public double Cross(Vector other)
        {
            return dX * other.dY - dY * other.dX;
        }

        public double Dot(Vector other)
        {
            return dX * other.dX + dY * other.dY;
        }

        public static Vector operator +(Vector left, Vector right)
        {
            return new Vector() { dX = left.dX + right.dX, dY = left.dY + right.dY };
        }

        public static Vector operator -(Vector v)
        {
            return new Vector() { dX = -v.dX, dY = -v.dY };
        }

        public static Vector operator *(Vector v, double d)
        {
            return new Vector() { dX = v.dX * d, dY = v.dY * d };
        }

        /// <summary>
        /// Dividing by zero yields infinities or NaN instead of throwing, since the components are
        /// doubles.
        /// </summary>
        public static Vector operator /(Vector v, double d)
        {
            return new Vector() { dX = v.dX / d, dY = v.dY / d };
        }

        /// <summary>
        /// The result stays on the point's page: point (3,4) plus vector (1,-1) gives (4,3).
        /// </summary>
        public static PagePoint operator +(PagePoint p, Vector v)
        {
            return new PagePoint(p.PageIndex, p.PageX + v.dX, p.PageY + v.dY);
        }

        public static PagePoint operator -(PagePoint p, Vector v)
        {
            return new PagePoint(p.PageIndex, p.PageX - v.dX, p.PageY - v.dY);
        }

        public double GetLength()
        {
            return Math.Sqrt(dX * dX + dY * dY);
        }
    }
}
