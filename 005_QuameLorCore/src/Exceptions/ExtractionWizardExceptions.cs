namespace QuameLor.Core.Exceptions
{
}
