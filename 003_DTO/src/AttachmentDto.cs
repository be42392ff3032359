/*
 * Holds the attachment fields that its subclasses share; being abstract, it cannot be created
 * itself, and CreationDate stays plain text.
 */
namespace DTO
{
    public abstract class AttachmentDto
    {
        public long Id { get; set; }

        public string RequestNumber { get; set; }

        public string Title { get; set; }

        public string Service { get; set; }

        public string CreationDate { get; set; }
    }
}
