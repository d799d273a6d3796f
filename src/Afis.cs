/*
 * Wraps one shared SourceAFIS engine to turn finger images into ISO templates and to score a probe
 * against candidate templates. Each public method builds Person objects through the private
 * builders, either from images or from base64 templates. Persons built from images go through
 * Extract before they are used, while persons built from templates are filled straight from the
 * decoded bytes. The static constructor records the engine's original threshold before lowering
 * it, and every call uses that one engine.
 */
using System;
using SourceAFIS.Simple;

namespace AFIS {
	class Afis {
		private static readonly AfisEngine _afis = new AfisEngine();
		/// <summary>
		/// Holds the engine's threshold as it was at construction; Program falls back to it when a
		/// probe request gives no Threshold.
		/// </summary>
		public static float DefaultThreshold;

		static Afis() {
			DefaultThreshold = _afis.Threshold;
			// Runs only after DefaultThreshold has been read; swapping the two lines would record
			// 0.001 as the default.
			_afis.Threshold = 0.001f;
		}

		public static byte[] ImageToIso(byte[,] image) {
			var person = PersonFromImage(image);
			// PersonFromImage adds exactly one fingerprint, so index 0 is the extracted image.
			return person.Fingerprints[0].AsIsoTemplate;
		}

		/// <summary>
		/// Returns a template for each finger image of the request, in order, from one PersonFromImages.
		/// </summary>
		public static EnrollResponse Enroll(EnrollRequest enrollRequest) {
			var fingerprints = PersonFromImages(enrollRequest).Fingerprints;
			var fingerTemplates = new EnrollResponseFingerTemplate[fingerprints.Count];
			for (int i = 0; i < fingerprints.Count; i++) {
				fingerTemplates[i] = new EnrollResponseFingerTemplate {
					Template = Convert.ToBase64String(fingerprints[i].AsIsoTemplate),
					Finger = (int)fingerprints[i].Finger
				};
			}
			return new EnrollResponse { FingerTemplates = fingerTemplates };
		}

		public static float ProbeWithImage(ProbeRequest probeRequest, byte[,] image) {
			return _afis.Verify(PersonFromTemplates(probeRequest), PersonFromImage(image));
		}

		public static float ProbeWithTemplate(ProbeRequest probeRequest, byte[] template) {
			return _afis.Verify(PersonFromTemplates(probeRequest), PersonFromTemplates(new[] {template}));
		}

		private static Person PersonFromTemplates(ProbeRequest probeRequest) {
			var person = new Person();
			foreach (var candidateTemplate in probeRequest.CandidateTemplates) {
				var fingerprint = new Fingerprint();
				fingerprint.AsIsoTemplate = Convert.FromBase64String(candidateTemplate.Template);
				fingerprint.Finger = (Finger)candidateTemplate.Finger;
				person.Fingerprints.Add(fingerprint);
			}
			return person;
		}
		/// <summary>
		/// Finger stays unset here, unlike in the request-based overload.
		/// </summary>
		private static Person PersonFromTemplates(byte[][] templates) {
			var person = new Person();
			foreach (var template in templates) {
				var fingerprint = new Fingerprint();
				fingerprint.AsIsoTemplate = template;
				person.Fingerprints.Add(fingerprint);
			}
			return person;
		}
		private static Person PersonFromImages(EnrollRequest enrollRequest) {
			var person = new Person();
			foreach (var fingerImage in enrollRequest.FingerImages) {
				var fingerprint = new Fingerprint();
				fingerprint.Finger = (Finger)fingerImage.Finger;
				fingerprint.Image = fingerImage.GetFingerImage();
				person.Fingerprints.Add(fingerprint);
			}
			_afis.Extract(person);
			return person;
		}
		private static Person PersonFromImage(byte[,] image) {
			var person = new Person();
			var fingerprint = new Fingerprint();
			fingerprint.Image = image;
			person.Fingerprints.Add(fingerprint);
			_afis.Extract(person);
			return person;
		}
	}
}
