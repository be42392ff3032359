/*
 * Models a school request response as nested classes: Request, StatesInfo and Documents hang off
 * SchoolDetailInfo, with School inside Request. Most dates here are strings, while StateInfo keeps
 * a DateTime.
 */
using System;
using System.Collections.Generic;

namespace DTO.Responses
{
    /// <summary>
    /// School request details; Child here is DTO.Responses.Child, with its fields as text, not
    /// DTO.Child.
    /// </summary>
    public class SchoolDetailInfo
    {
        public Applicant Applicant { get; set; }

        public Child Child { get; set; }

        public Request Request { get; set; }

        public StatesInfo States { get; set; }

        public Documents Documents { get; set; }
    }

    /// <summary>
    /// Same shape as LocalizedString&lt;int&gt; but a separate type, so neither converts to the
    /// other.
    /// </summary>
    public class School
    {
        public string En { get; set; }

        public string Ru { get; set; }

        public string Kk { get; set; }

        public int Value { get; set; }
    }

    public class Request
    {
        public int Id { get; set; }

        public string RequestNumber { get; set; }

        /// <summary>
        /// Dates are kept as strings, so parsing and format are left to callers.
        /// </summary>
        public string CreationDateTime { get; set; }

        public int State { get; set; }

        public int Status { get; set; }

        public string StateDateTime { get; set; }

        public string AddittionalEmail { get; set; }

        public string AddittionalPhone { get; set; }

        public School School { get; set; }

        /// <summary>
        /// Inside Request this name means the int property, not the Language enum in the same
        /// namespace; write DTO.Responses.Language to reach the enum.
        /// </summary>
        public int Language { get; set; }

        public bool IsDesired { get; set; }

        public long ClassTypeId { get; set; }
    }

    /// <summary>
    /// Shares its name with DTO.StateInfo; code importing both namespaces must qualify which one it
    /// means.
    /// </summary>
    public class StateInfo
    {
        public int State { get; set; }

        public DateTime DateTime { get; set; }
    }

    public class StatesInfo
    {
        public List<StateInfo> States { get; set; }
    }

    public class OutputDocument
    {
        public string CreationDate { get; set; }

        public int Id { get; set; }

        public int Type { get; set; }
    }

    /// <summary>
    /// Differs from OutputDocument by a Generated flag in place of CreationDate.
    /// </summary>
    public class AttachmentDocument
    {
        public bool Generated { get; set; }

        public int Id { get; set; }

        public int Type { get; set; }
    }

    public class Documents
    {
        public List<OutputDocument> OutputDocuments { get; set; }

        public List<AttachmentDocument> AttachmentDocuments { get; set; }
    }
}
