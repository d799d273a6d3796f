/*
 * Shares one JavaScriptSerializer to write any response and to read the three request types.
 */
using System.Web.Script.Serialization;

namespace AFIS {
	internal class Json {
		private static readonly JavaScriptSerializer serializer = new JavaScriptSerializer();

		static Json() {
			// Raises the length limit to 100 MiB (104,857,600 characters), which allows large
			// base64 images.
			serializer.MaxJsonLength = 1024*1024*100;
		}

		public static string Serialize(object obj) {
			return serializer.Serialize(obj);
		}
		public static EnrollRequest EnrollRequest(string json) {
			return serializer.Deserialize<EnrollRequest>(json);
		}
		public static ProbeRequest ProbeRequest(string json) {
			return serializer.Deserialize<ProbeRequest>(json);
		}
		public static ImageToIsoRequest ImageToIsoRequest(string json) {
			return serializer.Deserialize<ImageToIsoRequest>(json);
		}
	}
}
