/*
 * Plain data holder for a page number, rectangle position and size, and a name.
 */
namespace QuameLor.Core
{
    public class EmptySignatureFieldInfo
    {
        public int Page;
        public int X;
        public int Y;
        public int Width;
        public int Height;
        public string Name;
    }
}
