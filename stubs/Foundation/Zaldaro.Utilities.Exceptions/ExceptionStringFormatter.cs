// Stand-in for Zaldaro.Utilities.Exceptions.ExceptionStringFormatter, from an assembly that cannot be had here.
// "Type: message" then the first stack lines, for the exception and each inner exception.
using System;
using System.Text;

namespace Zaldaro.Utilities.Exceptions
{
    public class ExceptionStringFormatter : IExceptionStringFormatter
    {
        public string FormatExceptionString(Exception exception, int maxStackFrames)
        {
            if (exception == null)
            {
                return string.Empty;
            }

            var builder = new StringBuilder();
            var current = exception;
            var first = true;
            while (current != null)
            {
                if (!first)
                {
                    builder.AppendLine().Append("---> ");
                }

                first = false;
                builder.Append(current.GetType().FullName).Append(": ").Append(current.Message);
                if (!string.IsNullOrEmpty(current.StackTrace) && maxStackFrames > 0)
                {
                    var lines = current.StackTrace.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    for (var i = 0; i < lines.Length && i < maxStackFrames; i++)
                    {
                        builder.AppendLine().Append(lines[i].TrimEnd());
                    }
                }

                current = current.InnerException;
            }

            return builder.ToString();
        }
    }
}
