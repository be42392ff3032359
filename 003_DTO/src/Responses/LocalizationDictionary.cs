/*
 * Maps one locale to an array of Id and Text pairs, each a BaseLocalizedModel.
 */
namespace DTO.Responses
{
    public class LocalizationDictionary
    {
        public string Locale { get; set; }

        public BaseLocalizedModel[] Translations { get; set; }
    }

    public class BaseLocalizedModel
    {
        public long Id { get; set; }

        public string Text { get; set; }
    }
}
