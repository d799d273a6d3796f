/*
 * Probe input: candidate templates plus either a base64 probe template or a probe image.
 */
using System;

namespace AFIS {
	internal class ProbeRequest {
		public EnrollResponseFingerTemplate[] CandidateTemplates { get; set; }
		public ImageData ProbeImage { get; set; }
		public string ProbeTemplate { get; set; }
		/// <summary>
		/// Takes whole numbers only; Program treats 0 as no threshold given.
		/// </summary>
		public int Threshold { get; set; }

		public byte[,] GetProbeImage() {
			if (ProbeImage != null) {
				return ProbeImage.GetImage();
			}
			throw new Exception("ProbeImage is null");
		}

		public byte[] GetProbeTemplate() {
			return Convert.FromBase64String(ProbeTemplate);
		}
	}
}
