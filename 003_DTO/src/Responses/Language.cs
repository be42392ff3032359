/*
 * Values are implicit, Kk 0, Ru 1, En 2; reordering the members changes those numbers.
 */
namespace DTO.Responses
{
    public enum Language
    {
        Kk,

        Ru,

        En
    }
}
