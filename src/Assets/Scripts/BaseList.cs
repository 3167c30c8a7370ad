/*
 * Empty class with no members besides a parameterless constructor.
 */
namespace AssemblyCSharp
{
	public class BaseList
	{
		public BaseList ()
		{
		}
	}
}
