/*
 * Abstract request base with no members, constructible only through derived classes.
 */
namespace QuameLor.Core.Bluetooth.Model
{
    public abstract class BTRequest
    {
        protected BTRequest() { }
    }
}
