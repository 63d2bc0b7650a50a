using SelleDor.Unity;

namespace TORRERENHelper.MiniJSON {
	
	/// <summary>
	/// SelleDor.Unity.JSON 으로 넘겨주는 얇은 래퍼.
	/// </summary>
	public static class Json {
		
		public static object Deserialize(string json) {
			return JSON.Parse(json);
		}
		
		public static string Serialize(object obj) {
			return JSON.ToJson(obj);
		}
	}
}
