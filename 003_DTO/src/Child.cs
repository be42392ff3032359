/*
 * Holds the child's two Profile and three Address references, each null until a caller sets it.
 */
namespace DTO
{
    public class Child
    {
        public Profile Profile { get; set; }

        public Profile OriginalProfile { get; set; }

        public Address Address { get; set; }

        public Address TemporaryAddress { get; set; }

        public Address OriginalAddress { get; set; }
    }
}
