/*
 * Lists a request's documents in two lists whose element types both inherit AttachmentDto.
 */
using DTO.Constants;
using System.Collections.Generic;

namespace DTO
{
    public class DocumentsInfo
    {
        public long RequestId { get; set; }

        public List<RequestDocument> CommonDocuments { get; set; }

        public List<RequestAttachmentModel> AddittionalDocuments { get; set; }
    }

    /// <summary>
    /// Adds no members, so only the type tells these apart from the additional documents.
    /// </summary>
    public class RequestDocument : AttachmentDto
    {
    }

    public class RequestAttachmentModel : AttachmentDto
    {

    }
}
