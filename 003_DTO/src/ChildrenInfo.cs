/*
 * Describes a child in a request, with two queue positions as ints and a privilege whose
 * LocalizedString carries texts plus a numeric Value.
 */
namespace DTO
{
    public class ChildrenInfo
    {
        public string Xin { get; set; }

        public string Name { get; set; }

        public string BirthDate { get; set; }

        public LocalizedString<int> Privilage { get; set; }

        public int ActualQueueNumber { get; set; }

        public int PrivilageQueueNumber { get; set; }

        public long RequestId { get; set; }
    }
}
