// Stand-in for pdftron PDFNet (not served): the library's start-up class, its exception and its
// 2D matrix. The licence-key start-up does nothing; PDF work is handed on to PDFsharp.
using System;

namespace pdftron
{
    /// <summary>Library start-up. Nothing to start: the PDF work is done by PDFsharp.</summary>
    public static class PDFNet
    {
        /// <summary>The vendor's licence key is accepted and ignored.</summary>
        public static void Initialize()
        {
        }

        public static void Initialize(string licenseKey)
        {
        }
    }
}

namespace pdftron.Common
{
    /// <summary>Error raised by the stand-in's document work.</summary>
    public class PDFNetException : Exception
    {
        public PDFNetException()
        {
        }

        public PDFNetException(string message) : base(message)
        {
        }

        public PDFNetException(string message, Exception inner) : base(message, inner)
        {
        }

        public string GetMessage()
        {
            return Message;
        }
    }

    /// <summary>
    /// Affine matrix [a b c d h v]: x' = a*x + c*y + h, y' = b*x + d*y + v.
    /// </summary>
    public class Matrix2D
    {
        public double m_a, m_b, m_c, m_d, m_h, m_v;

        public Matrix2D() : this(1, 0, 0, 1, 0, 0)
        {
        }

        public Matrix2D(double a, double b, double c, double d, double h, double v)
        {
            m_a = a; m_b = b; m_c = c; m_d = d; m_h = h; m_v = v;
        }

        public void Mult(ref double x, ref double y)
        {
            double nx = m_a * x + m_c * y + m_h;
            double ny = m_b * x + m_d * y + m_v;
            x = nx;
            y = ny;
        }

        /// <summary>This matrix followed by <paramref name="m"/>.</summary>
        public Matrix2D Multiply(Matrix2D m)
        {
            return new Matrix2D(
                m_a * m.m_a + m_b * m.m_c,
                m_a * m.m_b + m_b * m.m_d,
                m_c * m.m_a + m_d * m.m_c,
                m_c * m.m_b + m_d * m.m_d,
                m_h * m.m_a + m_v * m.m_c + m.m_h,
                m_h * m.m_b + m_v * m.m_d + m.m_v);
        }

        public Matrix2D Inverse()
        {
            double det = m_a * m_d - m_b * m_c;
            if (Math.Abs(det) < 1e-12)
                throw new PDFNetException("Matrix2D is not invertible");
            double a = m_d / det, b = -m_b / det, c = -m_c / det, d = m_a / det;
            return new Matrix2D(a, b, c, d, -(m_h * a + m_v * c), -(m_h * b + m_v * d));
        }
    }
}
