/*
 * Abstract base with only a protected constructor, so only derived task types can be created.
 */
namespace QuameLor.Core.CustomUrlScheme
{
    public abstract class CUSTask
    {
        protected CUSTask() { }
    }
}
