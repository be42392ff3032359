/*
 * Exposes one internal constant holding a Fody version string.
 */
namespace PriviRex.Android_Fody
{
    internal class ProcessedByFody
	{
		internal const string FodyVersion = "6.1.0.0";
	}
}
