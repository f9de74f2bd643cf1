/*
 * Exception type with a default constructor and one that takes a message.
 */
namespace Translation.WindowsSDK
{
    public class InvalidProgramException : System.Exception
    {
        public InvalidProgramException() { }
        public InvalidProgramException(string message) : base(message) { }
    }
}
