/*
 * One finger to enroll: its encoded image data and its finger number.
 */
namespace AFIS {
	internal class EnrollRequestFingerImage {
		public byte[,] GetFingerImage() {
			return Image.GetImage();
		}

		public ImageData Image { get; set; }
		public int Finger { get; set; }
	}
}
