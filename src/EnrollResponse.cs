/*
 * Enroll result: one base64 template per input finger, with status OK.
 */
namespace AFIS {
	class EnrollResponse {
		public EnrollResponseFingerTemplate[] FingerTemplates { get; set; }
		public readonly string Status = "OK";
	}
}
