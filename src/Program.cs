using System;

namespace AFIS
{
	class Program {
		/// <summary>
		/// Handles only one line of input. With no argument it is an image to convert to an ISO
		/// template, and any failure is printed to stdout with an EXCEPTION: prefix; with "enroll" or
		/// "probe" the response is printed as JSON, a failure as an ErrorResponse. The exit code is 0.
		/// </summary>
		static void Main(string[] args) {
			if (args.Length > 0) {
				Console.WriteLine(Json.Serialize(Respond(args[0], Console.ReadLine())));
				return;
			}
			try {
				string line = Console.ReadLine();
				var imageToIsoReq = Json.ImageToIsoRequest(line);
				byte[] isotpl = Afis.ImageToIso(imageToIsoReq.GetImage());
				Console.WriteLine("ISO:{0}", Convert.ToBase64String(isotpl));
			} catch (Exception ex) {
				Console.WriteLine("EXCEPTION:{0}", ex);
			}
		}

		/// <summary>
		/// The probe is ProbeTemplate where it is given, else ProbeImage; the score is accepted at or
		/// above the request's Threshold, or Afis.DefaultThreshold where the request gives none.
		/// </summary>
		static object Respond(string mode, string line) {
			try {
				if (mode == "enroll") {
					return Afis.Enroll(Json.EnrollRequest(line));
				}
				if (mode != "probe") {
					throw new Exception("unknown mode " + mode);
				}
				var probeRequest = Json.ProbeRequest(line);
				float score = probeRequest.ProbeTemplate != null
					? Afis.ProbeWithTemplate(probeRequest, probeRequest.GetProbeTemplate())
					: Afis.ProbeWithImage(probeRequest, probeRequest.GetProbeImage());
				float threshold = probeRequest.Threshold != 0 ? probeRequest.Threshold : Afis.DefaultThreshold;
				if (score >= threshold) {
					return new ProbeAcceptResponse(score);
				}
				return new ProbeRejectResponse(score);
			} catch (Exception ex) {
				return new ErrorResponse(ex.Message);
			}
		}
	}
}
