namespace DTO
{
    /// <summary>
    /// Registered or temporary address of an applicant or a child.
    /// </summary>
    public class Address
    {
    }
}
