/*
 * A base64 ISO template plus its finger number; used for enroll output and for probe candidate
 * input.
 */
namespace AFIS {
	internal class EnrollResponseFingerTemplate {
		public string Template { get; set; }
		public int Finger { get; set; }
	}
}
