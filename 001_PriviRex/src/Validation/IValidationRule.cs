/*
 * Declares a rule pairing a check on a T value with a settable message.
 */
namespace PriviRex.Validation
{
    public interface IValidationRule<T>
    {
        string ValidationMessage { get; set; }
        bool Check(T value);
    }
}
