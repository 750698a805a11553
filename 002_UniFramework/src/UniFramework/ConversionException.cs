/*
 * Exception type that only passes a message through to System.Exception.
 */
namespace UniFramework
{
	public class ConversionException : System.Exception
	{
		public ConversionException(string message)
			: base(message)
		{
		}
	}
}
