// Stand-in for Stan's Assets SA.Common.Models: Result (succeeded unless it holds an Error) and Error.
namespace SA.Common.Models
{
	public class Error
	{
		public int Code { get; private set; }
		public string Message { get; private set; }

		public Error(int code, string message)
		{
			Code = code;
			Message = message;
		}

		public override string ToString()
		{
			return Code + ": " + Message;
		}
	}

	public class Result
	{
		public Error Error { get; protected set; }

		public Result(Error error)
		{
			Error = error;
		}

		public bool IsSucceeded { get { return Error == null; } }
	}
}
