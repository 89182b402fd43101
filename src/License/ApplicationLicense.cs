/*
 * Reports trial mode; the getter returns true in every case.
 */
namespace License
{
	public class ApplicationLicense
	{ 
		public static bool IsInTrialMode
		{
			get { return true; }
		}
	}
}
