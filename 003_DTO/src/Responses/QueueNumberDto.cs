/*
 * Reports a child's name, birth date and both queue positions as numbers.
 */
using System;

namespace DTO.Responses
{
    public class QueueNumberDto
    {
        public int QueueNumber { get; set; }

        public int PrivilageQueueNumber { get; set; }

        public string ChildrenFullName { get; set; }

        public DateTime ChildBirthDate { get; set; }
    }
}
