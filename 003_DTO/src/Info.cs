/*
 * Gathers the application data: five document lists plus school, grade, language, class type and
 * privilege choices.
 */
using DTO.Responses;
using System;
using System.Collections.Generic;

namespace DTO
{
    public class Info
    {
        /// <summary>
        /// Each list starts null, so callers must create it before adding documents.
        /// </summary>
        public List<Document> BirthCertificate { get; set; }

        public List<Document> Vpk { get; set; }

        public List<Document> Pmpk { get; set; }

        public List<Document> Photo { get; set; }

        public List<Document> BaseDoc { get; set; }

        /// <summary>
        /// Starts at 4 unless something assigns another value.
        /// </summary>
        public int ReceivedFrom { get; set; } = 4;

        public int Grade { get; set; }

        public long SchoolId { get; set; }

        public long Language { get; set; }

        public bool IsDesired { get; set; }

        public long ClassTypeId { get; set; }

        public DateTime RegistrationDate { get; set; }

        public int Privilage { get; set; }
    }
}
