/*
 * Failure result that carries an exception message under status ERROR.
 */
namespace AFIS {
	class ErrorResponse {
		public readonly string Status = "ERROR";
		public ErrorResponse(string message) {
			Message = message;
		}

		public string Message { get; set; }
	}
}
