/*
 * Holds four double edge distances. The constructor chains to this() so the struct's auto-property
 * backing fields are assigned before the setters run.
 */
namespace Reporting
{
    public struct Margins
    {
        public Margins(double left, double top, double right, double bottom)
            : this()
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }

        public double Top { get; set; }

        public double Right { get; set; }

        public double Bottom { get; set; }
    }
}
