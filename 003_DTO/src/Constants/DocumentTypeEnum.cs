/*
 * Numbers the document kinds; None is 0, so an unset field of this type reads as None.
 */
namespace DTO.Constants
{
	public enum DocumentTypeEnum
	{
		None = 0,
		BirthdayCertificate = 1,
		Form063 = 2,

		Photo = 3,

		ComissionConclusion = 4,
		ReportCard = 5,
		Certificate = 6,
		Diploma = 7,
    }
}
