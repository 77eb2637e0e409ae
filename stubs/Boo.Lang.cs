// Stand-in for the Boo.Lang runtime library, which no registry here serves: only the member that
// the scripts call.
namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		/// <summary>Boo's + on two strings: their concatenation.</summary>
		public static string op_Addition(string theLeft, string theRight)
		{
			return theLeft + theRight;
		}
	}
}
