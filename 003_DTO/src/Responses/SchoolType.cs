namespace DTO.Responses
{
    /// <summary>
    /// Kind of school a free place belongs to, sent by the server as its number.
    /// </summary>
    public enum SchoolType
    {
    }
}
