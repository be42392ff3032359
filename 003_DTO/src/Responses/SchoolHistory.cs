/*
 * One row of a school request history, with child and applicant details, grade and status.
 */
using System;

namespace DTO.Responses
{
    public class SchoolHistory
	{
		public int Id { get; set; }

		public string Number { get; set; }

		public DateTime CreationDate { get; set; }

		public string ChildIin { get; set; }

		/// <summary>
		/// Returns ChildIin, so both names read the same value and ChildXin cannot be set.
		/// </summary>
		public string ChildXin => ChildIin;

		public string ChildFullName { get; set; }

		public DateTime ChildBirthDate { get; set; }

		public string ApplicantIin { get; set; }

		/// <summary>
		/// Day, month and year with literal dots; 5 March 2014 gives 05.03.2014.
		/// </summary>
		public string ChildBirthDateText => ChildBirthDate.ToString("dd.MM.yyyy");

		public string RequestStatusText { get; set; }

		public string ApplicantFullName { get; set; }

		public int Status { get; set; }

		public int Grade { get; set; }

		public int SchoolId { get; set; }
	}
}
