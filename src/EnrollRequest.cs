/*
 * Deserialized enroll input: the finger images to turn into templates, in order.
 */
namespace AFIS {
	internal class EnrollRequest {
		public EnrollRequestFingerImage[] FingerImages { get; set; }
	}
}
