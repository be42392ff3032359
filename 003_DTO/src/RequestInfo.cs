/*
 * Describes one request's numbers, dates, extra contacts and status.
 */
using System;

namespace DTO
{
    public class RequestInfo
    {
        public string RequestNumber { get; set; }

        /// <summary>
        /// DateTime fields left unset read as DateTime.MinValue.
        /// </summary>
        public DateTime CreationDateTime { get; set; }

        public string ConNumber { get; set; }

        public string PepNumber { get; set; }

        public DateTime StateDateTime { get; set; }

        public string AddittionalEmail { get; set; }

        public string AddittionalPhone { get; set; }

        public long ClassTypeId { get; set; }

        /// <summary>
        /// Both states carry a numeric Value together with its three texts.
        /// </summary>
        public LocalizedString<int> StateInQueue { get; set; }

        public LocalizedString<int> State { get; set; }

        public bool IsApproved { get; set; }
    }
}
