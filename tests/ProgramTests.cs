/*
 * Runs the program's entry point with standard input and output redirected, sending one JSON
 * request with the mode as first argument and reading the printed reply back. Print draws
 * synthetic prints whose line ends become the expected minutiae, and Enroll turns two of them into
 * candidate templates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Web.Script.Serialization;
using Xunit;

namespace AFIS {
	/// <summary>
	/// Runs Program's Main on one request line through standard input and output, as its users do.
	/// </summary>
	public class ProgramTests {
		private static string Run(object request, params string[] args) {
			var output = new StringWriter();
			// A string request goes in unchanged, so tests can send hand-written JSON such as {}.
			Console.SetIn(new StringReader(request as string ?? Json.Serialize(request)));
			Console.SetOut(output);
			// Main receives args as its single string array parameter.
			typeof(Program).Assembly.EntryPoint.Invoke(null, new object[] { args });
			return output.ToString().Trim();
		}

		private static Dictionary<string, object> Reply(object request, string mode) {
			return new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(Run(request, mode));
		}

		/// <summary>
		/// A white 64x64 image with three 30-pixel lines, on rows offset, offset + 16 and offset + 32.
		/// </summary>
		private static ImageData Print(int offset) {
			var pixels = new byte[64 * 64];
			for (int i = 0; i < pixels.Length; i++) {
				int row = i / 64, column = i % 64;
				// For offset 8 this blackens rows 8, 24 and 40 across columns 8 to 37, giving two
				// ends per line and six minutiae in all.
				bool ridge = row >= offset && row <= offset + 32 && (row - offset) % 16 == 0 && column >= offset && column < offset + 30;
				pixels[i] = (byte)(ridge ? 0 : 255);
			}
			return new ImageData { BitsPerPixel = 8, Width = 64, Height = 64, BytesPerLine = 64, Dpi = 500, Image = Convert.ToBase64String(pixels) };
		}

		private static ArrayList Enroll() {
			var fingerImages = new[] { new { Finger = 1, Image = Print(8) }, new { Finger = 2, Image = Print(20) } };
			return (ArrayList)Reply(new { FingerImages = fingerImages }, "enroll")["FingerTemplates"];
		}

		[Fact]
		public void ImageToIsoFindsTheEndsOfEachLine() {
			string output = Run(new { Capture = Print(8) });
			Assert.StartsWith("ISO:", output);
			var record = Convert.FromBase64String(output.Substring(4));
			Assert.Equal("FMR\0 20\0", System.Text.Encoding.ASCII.GetString(record, 0, 8));
			// 24 bytes of record header, 4 of finger view header, 6 per minutia and 2 for the
			// extension length make 66 for six minutiae.
			Assert.Equal(24 + 4 + 6 * 6 + 2, record.Length);
			Assert.Equal(6, record[27]);
			// The first ending, type 01, at column 8 and row 8; the second at column 37.
			Assert.Equal(new byte[] { 0x40, 8, 0, 8 }, new ArraySegment<byte>(record, 28, 4));
			Assert.Equal(new byte[] { 0x40, 37, 0, 8 }, new ArraySegment<byte>(record, 34, 4));
		}

		[Fact]
		public void ImageToIsoWithoutCapturePrintsTheException() {
			Assert.StartsWith("EXCEPTION:System.Exception: Image is null", Run("{}"));
		}

		[Fact]
		public void EnrollGivesATemplateForEachFingerInOrder() {
			var fingerTemplates = Enroll();
			Assert.Equal(2, fingerTemplates.Count);
			for (int i = 0; i < 2; i++) {
				var fingerTemplate = (Dictionary<string, object>)fingerTemplates[i];
				Assert.Equal(i + 1, fingerTemplate["Finger"]);
				// Byte 24 of each template holds the finger position given at enrollment.
				Assert.Equal(i + 1, Convert.FromBase64String((string)fingerTemplate["Template"])[24]);
			}
		}

		[Fact]
		public void ProbeAcceptsTheEnrolledPrintAndRejectsAnother() {
			var candidateTemplates = Enroll();
			var accept = Reply(new { CandidateTemplates = candidateTemplates, ProbeImage = Print(8) }, "probe");
			Assert.Equal("ACCEPT", accept["Status"]);
			Assert.Equal(6, accept["Score"]);
			// The lines of Print(14) sit 6 rows from those of both enrolled prints, beyond the 3
			// pixel reach, so no minutia pairs up.
			var reject = Reply(new { CandidateTemplates = candidateTemplates, ProbeImage = Print(14) }, "probe");
			Assert.Equal("REJECT", reject["Status"]);
			Assert.Equal(0, reject["Score"]);
		}

		[Fact]
		public void ProbeTemplateIsTakenBeforeProbeImage() {
			var candidateTemplates = Enroll();
			string template = (string)((Dictionary<string, object>)candidateTemplates[1])["Template"];
			// The template of finger 2 matches while Print(14) alone would be rejected, so a
			// template wins over an image.
			var reply = Reply(new { CandidateTemplates = candidateTemplates, ProbeTemplate = template, ProbeImage = Print(14) }, "probe");
			Assert.Equal("ACCEPT", reply["Status"]);
		}

		[Fact]
		public void ProbeThresholdOfTheRequestReplacesTheDefault() {
			var candidateTemplates = Enroll();
			Assert.Equal("ACCEPT", Reply(new { CandidateTemplates = candidateTemplates, ProbeImage = Print(8), Threshold = 6 }, "probe")["Status"]);
			var reply = Reply(new { CandidateTemplates = candidateTemplates, ProbeImage = Print(8), Threshold = 7 }, "probe");
			Assert.Equal("REJECT", reply["Status"]);
			// The score stays 6 under a rejecting threshold, so the threshold sets only the
			// status.
			Assert.Equal(6, reply["Score"]);
		}

		[Theory]
		[InlineData("probe", "{'CandidateTemplates':[{'Template':'not base64!','Finger':1}],'ProbeTemplate':'AAAA'}", "Base-64")]
		[InlineData("probe", "{'CandidateTemplates':[]}", "ProbeImage is null")]
		[InlineData("enroll", "{'FingerImages':[{'Finger':1}]}", "Object reference")]
		[InlineData("verify", "{}", "unknown mode")]
		public void FailuresAreAnsweredWithErrorResponse(string mode, string request, string message) {
			// Unlike the no-argument mode, which prints EXCEPTION: and the exception, the modes
			// given as arguments answer failures with a JSON object holding Status ERROR and the
			// message.
			var reply = Reply(request, mode);
			Assert.Equal("ERROR", reply["Status"]);
			Assert.Contains(message, (string)reply["Message"]);
		}
	}
}
