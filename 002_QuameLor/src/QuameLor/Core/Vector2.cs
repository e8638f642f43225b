/*
 * Holds a mutable pair of double coordinates, with its Euclidean length and a readable string
 * form.
 */
using System;

namespace QuameLor.Core
{
    public class Vector2
    {
        public double X;
        public double Y;

        public Vector2()
        {
        }

        public Vector2(double x, double y)
        {
            X = x;
            Y = y;
        } 

        /// <summary>
        /// Length is the square root of X² + Y². For example, (3, 4) gives 5.
        /// </summary>
        public double Length => Math.Sqrt(Math.Pow(X, 2) + Math.Pow(Y, 2)) ;
        public override string ToString()
        {
            return string.Format("X = {0}, Y = {1}", X, Y);
        }
     }
}
