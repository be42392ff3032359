/*
 * Pairs a value of type T with three text variants, En, Ru and Kk.
 */
namespace DTO
{
    public class LocalizedString<T>
    {
        public string En { get; set; }

        public string Ru { get; set; }

        public string Kk { get; set; }

        public T Value { get; set; }
    }
}
