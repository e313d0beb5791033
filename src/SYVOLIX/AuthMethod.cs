/*
 * Sign-in methods; None is zero, so it is the default value.
 */
namespace SYVOLIX
{
	public enum AuthMethod
	{
		None, 
		Anonymous, 
		Google
	}
}
