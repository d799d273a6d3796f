/*
 * Decodes a base64 raw image at 8 bits per pixel into a Height-by-Width byte array, dropping the
 * padding at the end of each row.
 */
using System;

namespace AFIS {
	class ImageData {
		public int BitsPerPixel { get; set; }
		public int BytesPerLine { get; set; }
		public int Dpi { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
		public string Image { get; set; }
		
		public byte[,] GetImage() {
			if (BitsPerPixel != 8) {
				throw new Exception("unknown image format");
			}
			var image = Convert.FromBase64String(Image);
			// Example: Width 3, BytesPerLine 4 and Height 2 need 1*4+3 = 7 bytes, because the last
			// row may lack padding; the long cast keeps the product from overflowing.
			if (Width <= 0 || Height <= 0 || BytesPerLine < Width ||
				(long)(Height - 1) * BytesPerLine + Width > image.Length) {
				throw new Exception("invalid image dimensions");
			}
			var res = new byte[Height, Width];
			int inc = BytesPerLine - Width;
			int pos = 0;
			for (int y = 0; y < Height; y++) {
				for (int x = 0; x < Width; x++) {
					res[y, x] = image[pos++];
				}
				pos += inc;
			}
			return res;
		}
	}
}
