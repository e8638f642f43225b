namespace QuameLor.Core.Generators
{
	/// <summary>
	/// Holds no state or behaviour; constructing it has no effect.
	/// </summary>
	public class VisualTest
	{
		public VisualTest()
		{
		}
	}
}
