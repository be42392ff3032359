/*
 * Marker class holding one constant string; it is internal, so only this assembly can read it.
 */
namespace DTO_Fody
{
    internal class ProcessedByFody
    {
        internal const string FodyVersion = "6.1.0.0";
    }
}
