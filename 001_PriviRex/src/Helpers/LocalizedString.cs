/*
 * Holds a numeric value together with its English, Russian and Kazakh texts.
 */
namespace PriviRex.Helpers
{
    public class LocalizedString
    {
        public string En { get; set; }

        public string Ru { get; set; }

        public string Kk { get; set; }

        public int Value { get; set; }
    }
}
