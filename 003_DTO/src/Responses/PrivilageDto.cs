/*
 * Names one privilege option and its numeric value.
 */
namespace DTO.Responses
{
    public class PrivilageDto
    {
        public string Name { get; set; }

        public int Value { get; set; }
    }
}
