namespace SelleDor.Unity
{
	/// <summary>
	/// 플러그인 버전 정보를 제공하는 클래스.
	/// </summary>
	public class PPVersion
	{
		/// <summary>
		/// 플러그인 버전.
		/// </summary>
		public static readonly string VERSION = "1.8";
		/// <summary>
		/// 릴리스 시간 (YYMMDD).
		/// </summary>
		public static readonly string RELEASE_DATE = "161220";
	}
}
