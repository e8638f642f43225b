/*
 * Holds a width and a height as doubles. The one-argument constructor makes a square, the empty
 * one leaves both at zero, and ToString prints both values.
 */
namespace QuameLor.Core
{
    public class SizeD
    {
        public SizeD()
        {
        }

        public SizeD(double size) : this(size, size)
        {
        }

        public SizeD(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width;
        public double Height;

        public override string ToString()
        {
            return $@"Width: {Width}, Height: {Height}";
        }
    }
}
