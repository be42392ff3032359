/*
 * Declares a read-write IsValid flag that implementing types expose.
 */
namespace PriviRex.Validation
{
    public interface IValidity
    {
        bool IsValid { get; set; }
    }
}
