/*
 * One part of a partial class; the part here holds only an empty public constructor.
 */
namespace QuameLor.Core.Generators
{
	public partial class VisualTest
	{
		public VisualTest()
		{
		}
	}
}
