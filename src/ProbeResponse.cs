/*
 * Probe outcomes: the match score labelled ACCEPT or REJECT by Program's threshold test.
 */
namespace AFIS {
	class ProbeAcceptResponse {
		public string Status = "ACCEPT";

		public ProbeAcceptResponse(float score) {
			Score = score;
		}

		public float Score { get; set; }
	}
	class ProbeRejectResponse {
		public string Status = "REJECT";

		public ProbeRejectResponse(float score) {
			Score = score;
		}

		public float Score { get; set; }
	}
}
