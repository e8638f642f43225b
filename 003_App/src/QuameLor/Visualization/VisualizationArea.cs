/*
 * Base class for visualization areas. It holds the Width and Height that only subclasses can set.
 */
namespace QuameLor.Visualization
{
    public abstract class VisualizationArea
    {
        protected VisualizationArea()
        {
        }

        public double Width
        {
            get;
            protected set;
        }

        public double Height
        {
            get;
            protected set;
        }
    }
}
