/*
 * Empty abstract base that only derived task classes can construct.
 */
namespace QuameLor.Core.CustomUrlScheme
{
    public abstract class CUSTask
    {
        protected CUSTask() { }
    }
}
