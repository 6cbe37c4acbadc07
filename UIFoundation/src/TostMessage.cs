/*
 * Wraps a message string for display.
 */
namespace UIFoundation.Navigation
{
	public class TostMessage
	{
		public string Message { get; set; }

		public TostMessage(string message)
		{
			Message = message;
		}

		/// <summary>
		/// Returning the message lets controls that show ToString display the text directly.
		/// </summary>
		public override string ToString()
		{
			return Message;
		}
	}
}
