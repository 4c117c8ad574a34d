// Stand-in for Zaldaro.Utilities.Helpers.StreamHelper, from an assembly that cannot be had here.
using System;
using System.IO;

namespace Zaldaro.Utilities.Helpers
{
    public static class StreamHelper
    {
        /// <summary>Copies the rest of the input stream to the output stream.</summary>
        public static void PumpStreams(Stream input, Stream output)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            if (output == null)
            {
                throw new ArgumentNullException(nameof(output));
            }

            var buffer = new byte[81920];
            int read;
            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, read);
            }

            output.Flush();
        }
    }
}
