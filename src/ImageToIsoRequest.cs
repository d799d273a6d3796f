/*
 * Input for image-to-ISO conversion; GetImage decodes Capture and throws when it is absent.
 */
using System;

namespace AFIS {
	class ImageToIsoRequest {
		public ImageData Capture { get; set; }
		public byte[,] GetImage() {
			if (Capture != null) {
				return Capture.GetImage();
			}
			throw new Exception("Image is null");
		}
	}
}
