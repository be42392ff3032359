/*
 * Names two purposes; with no 0 member, default(PrivilagePurpose) matches neither name.
 */
namespace DTO.Constants
{
    public enum PrivilagePurpose
    {
        Creation = 1,

        Changing = 2
    }
}
