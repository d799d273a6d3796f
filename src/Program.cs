using System;

namespace AFIS
{
	class Program {
		/// <summary>
		/// Handles only one line of input; any failure is printed to stdout with an EXCEPTION:
		/// prefix rather than giving a nonzero exit code.
		/// </summary>
		static void Main(string[] args) {
			try {
				string line = Console.ReadLine();
				var imageToIsoReq = Json.ImageToIsoRequest(line);
				byte[] isotpl = Afis.ImageToIso(imageToIsoReq.GetImage());
				Console.WriteLine(string.Format("ISO:{0}", Convert.ToBase64String(isotpl)));
			} catch (Exception ex) {
				Console.WriteLine("EXCEPTION:{0}", ex);
			}
		}
	}
}
