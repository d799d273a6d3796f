/*
 * Checks how ImageData.GetImage unpacks Base64 pixels into a [row, column] byte array, rejecting
 * formats other than 8 bits per pixel and checking the byte count.
 */
using System;
using Xunit;

namespace AFIS {
	public class ImageDataTests {
		private static ImageData Image(int bitsPerPixel, int width, int bytesPerLine, params byte[] bytes) {
			return new ImageData { BitsPerPixel = bitsPerPixel, Width = width, Height = 2, BytesPerLine = bytesPerLine, Image = Convert.ToBase64String(bytes) };
		}

		[Fact]
		public void OnlyEightBitImagesAreRead() {
			var ex = Assert.Throws<Exception>(() => Image(24, 3, 4, new byte[8]).GetImage());
			Assert.Equal("unknown image format", ex.Message);
		}

		[Fact]
		public void TheLastRowNeedsOnlyWidthBytes() {
			// With Width 3, BytesPerLine 4 and Height 2, one padded row plus 3 bytes makes 7; 6
			// bytes are too few, and Width 5 exceeds BytesPerLine.
			Assert.Equal(2, Image(8, 3, 4, new byte[7]).GetImage().GetLength(0));
			Assert.Equal("invalid image dimensions", Assert.Throws<Exception>(() => Image(8, 3, 4, new byte[6]).GetImage()).Message);
			Assert.Equal("invalid image dimensions", Assert.Throws<Exception>(() => Image(8, 5, 4, new byte[10]).GetImage()).Message);
		}

		[Fact]
		public void RowPaddingIsSkipped() {
			Assert.Equal(new byte[,] { { 1, 2, 3 }, { 4, 5, 6 } }, Image(8, 3, 4, 1, 2, 3, 9, 4, 5, 6).GetImage());
		}
	}
}
