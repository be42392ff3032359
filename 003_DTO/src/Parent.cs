/*
 * Holds the parent's contacts plus two Profile and three Address references, each null until set.
 */
namespace DTO
{
    public class Parent
    {
        public Contacts Contacts { get; set; }

        public Profile Profile { get; set; }

        public Profile OriginalProfile { get; set; }

        public Address Address { get; set; }

        public Address TemporaryAddress { get; set; }

        public Address OriginalAddress { get; set; }
    }
}
