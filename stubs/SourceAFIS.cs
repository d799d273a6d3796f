// Stand-in for the SourceAFIS.Simple fingerprint API, which no registry serves. It holds only
// the members that src/Afis.cs calls and is a plain minutiae finder and matcher, not the library.
using System;
using System.Collections.Generic;

namespace SourceAFIS.Simple {
	/// <summary>
	/// The finger positions of ISO/IEC 19794-2, 0 being unknown.
	/// </summary>
	public enum Finger { Any, RightThumb, RightIndex, RightMiddle, RightRing, RightLittle, LeftThumb, LeftIndex, LeftMiddle, LeftRing, LeftLittle }

	public class Person {
		public List<Fingerprint> Fingerprints { get; set; } = new List<Fingerprint>();
	}

	/// <summary>
	/// A ridge ending (Type 1) or bifurcation (Type 2) at column X and row Y; Angle is in 256ths of a turn.
	/// </summary>
	internal class Minutia {
		public int Type, X, Y, Angle;
	}

	public class Fingerprint {
		internal List<Minutia> Minutiae = new List<Minutia>();
		private int width, height;
		private byte[,] image;

		/// <summary>
		/// Grayscale pixels as [row, column].
		/// </summary>
		public byte[,] Image {
			get { return image; }
			set { image = value; height = value.GetLength(0); width = value.GetLength(1); }
		}
		public Finger Finger { get; set; }

		/// <summary>
		/// The minutiae as an ISO/IEC 19794-2:2005 record of one finger view, numbers big-endian.
		/// </summary>
		public byte[] AsIsoTemplate {
			get {
				var record = new List<byte> { (byte)'F', (byte)'M', (byte)'R', 0, (byte)' ', (byte)'2', (byte)'0', 0 };
				Put(record, 24 + 4 + 6 * Minutiae.Count + 2, 4);
				Put(record, 0, 2);
				Put(record, width, 2);
				Put(record, height, 2);
				Put(record, 197, 2);
				Put(record, 197, 2);
				record.AddRange(new byte[] { 1, 0, (byte)Finger, 0, 100, (byte)Minutiae.Count });
				foreach (var minutia in Minutiae) {
					Put(record, minutia.Type << 14 | minutia.X, 2);
					Put(record, minutia.Y, 2);
					record.AddRange(new byte[] { (byte)minutia.Angle, 100 });
				}
				Put(record, 0, 2);
				return record.ToArray();
			}
			set {
				width = value[14] << 8 | value[15];
				height = value[16] << 8 | value[17];
				Finger = (Finger)value[24];
				Minutiae.Clear();
				for (int i = 0, pos = 28; i < value[27]; i++, pos += 6) {
					Minutiae.Add(new Minutia { Type = value[pos] >> 6, X = (value[pos] & 0x3F) << 8 | value[pos + 1],
						Y = (value[pos + 2] & 0x3F) << 8 | value[pos + 3], Angle = value[pos + 4] });
				}
			}
		}

		private static void Put(List<byte> record, int value, int bytes) {
			for (int shift = 8 * (bytes - 1); shift >= 0; shift -= 8) {
				record.Add((byte)(value >> shift));
			}
		}
	}

	public class AfisEngine {
		// The ring of 8 neighbours in order, as row and column offsets.
		private static readonly int[] ringY = { -1, -1, 0, 1, 1, 1, 0, -1 };
		private static readonly int[] ringX = { 0, 1, 1, 1, 0, -1, -1, -1 };

		/// <summary>
		/// Scores below this are returned as 0 by Verify.
		/// </summary>
		public float Threshold { get; set; } = 5;

		/// <summary>
		/// Finds the minutiae of every fingerprint that has an Image: pixels darker than 128 are
		/// ridge, and a ridge pixel whose ring of neighbours holds one run of ridge pixels is an
		/// ending, three runs a bifurcation, pointing at its first ridge neighbour.
		/// </summary>
		public void Extract(Person person) {
			foreach (var fingerprint in person.Fingerprints) {
				var image = fingerprint.Image;
				if (image == null) {
					continue;
				}
				fingerprint.Minutiae.Clear();
				for (int y = 1; y < image.GetLength(0) - 1; y++) {
					for (int x = 1; x < image.GetLength(1) - 1; x++) {
						if (image[y, x] >= 128) {
							continue;
						}
						int runs = 0, first = -1;
						for (int i = 0; i < 8; i++) {
							bool ridge = image[y + ringY[i], x + ringX[i]] < 128;
							if (ridge && first < 0) {
								first = i;
							}
							if (ridge && image[y + ringY[(i + 7) % 8], x + ringX[(i + 7) % 8]] >= 128) {
								runs++;
							}
						}
						if (runs == 1 || runs == 3) {
							double angle = Math.Atan2(-ringY[first], ringX[first]) * 128 / Math.PI;
							fingerprint.Minutiae.Add(new Minutia { Type = runs == 1 ? 1 : 2, X = x, Y = y, Angle = ((int)Math.Round(angle) + 256) % 256 });
						}
					}
				}
			}
		}

		/// <summary>
		/// The best score over all pairs of fingerprints of the two people: how many minutiae of the
		/// first have a minutia of the same type within 3 pixels in the second.
		/// </summary>
		public float Verify(Person probe, Person candidate) {
			int best = 0;
			foreach (var a in probe.Fingerprints) {
				foreach (var b in candidate.Fingerprints) {
					int score = 0;
					foreach (var m in a.Minutiae) {
						if (b.Minutiae.Exists(n => n.Type == m.Type && (n.X - m.X) * (n.X - m.X) + (n.Y - m.Y) * (n.Y - m.Y) <= 9)) {
							score++;
						}
					}
					best = Math.Max(best, score);
				}
			}
			return best < Threshold ? 0 : best;
		}
	}
}
