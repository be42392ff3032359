namespace PriviRex.Models
{
    /// <summary>
    /// One picker entry: its value, its invariant name and the name shown in the current language.
    /// </summary>
    public class PickerOption
    {
        public int Value { get; set; }

        public string Name { get; set; }

        public string LocalizedName { get; set; }
    }
}
