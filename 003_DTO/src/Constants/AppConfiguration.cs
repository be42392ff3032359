/*
 * Exposes a production flag whose getter returns true on every call, reading no setting.
 */
namespace DTO.Constants
{
	public static class AppConfiguration
	{
		public static bool IsProduction
		{
			get
			{
				return true;
			}
		}
	}
}
