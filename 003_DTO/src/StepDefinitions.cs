/*
 * Gives each named step a fixed GUID-formatted string.
 */
using DTO.Responses;

namespace DTO
{
	public static class StepDefinitions
	{
		/// <summary>
		/// Being const, these values are copied into every assembly compiled against them, so
		/// changing one needs those assemblies rebuilt; they can also serve as switch case labels.
		/// </summary>
		public const string Goverenment = "e88b9aad-ed2d-4c09-a224-cb1c4e320d5d";
		public const string Private = "395dad7e-d79c-4da1-8376-ed23540e2ba2";
		public const string Vilaged = "0e7e009d-c394-44e0-8d26-6da8d3793030";
		public const string Minicenter = "0f96e1d3-871e-4fbd-aa74-40623a9110b4";
		public const string Special = "897d3def-6449-4725-985e-54c7cfd0ca63";
		public const string PreSchool = "0576ef42-af7b-4d45-b0cf-4c56fa78dfc8";
		public const string Delete = "203542f5-fd6d-444b-88cc-e642dfdbacf0";

		public const string Unblock = "2e8e140a-74d0-4787-99c2-7c11d8e06496";
		public const string ChangePrivilage = "03ec7feb-2de5-4be6-bae9-ccb62910d6c5";
		public const string ApproveInterest = "ad382e6c-74d2-470f-8e06-1232a266c673";


		public const string ExtendDirection = "32c00b7a-a869-4d1c-b5bb-e528e9fdb886";
		public const string CancelDirection = "d09a73bf-3d47-4e55-9974-8ab86f9e3a9e";
	}
}
