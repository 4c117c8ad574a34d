using System;
using System.IO;
using System.Text;
using Ionic.Zlib;

namespace Zaldaro.Engine.Common.Utilities
{
    public class GZIP
    {
        /// <summary>
        /// Code page 1252 maps each byte 0–255 to a single character, so compressed bytes held in a
        /// string come back unchanged.
        /// </summary>
        private static readonly Encoding _enc1252 = Encoding.GetEncoding(1252);

        //Unzips a buffer that was gzipped and has not had any file separators 
        //added to it;
        public static void UnZip(ref string fileBuffer)
        {
            try
            {
                //convert the compressed file contents into a byte array
                var fileBytes = _enc1252.GetBytes(fileBuffer);

                // If the input is not valid gzip, the exception is logged at debug level and
                // fileBuffer keeps its original, still compressed value.
                using (var inMemoryCaseFileStream = new MemoryStream(fileBytes))
                {
                    //decompress  
                    using (var gzipCaseStream = new GZipStream(inMemoryCaseFileStream, CompressionMode.Decompress))
                    {
                        // StreamReader decodes the output as UTF-8 by default (with BOM
                        // detection), not as 1252.
                        using (var caseFileSR = new StreamReader(gzipCaseStream))
                        {
                            //read in decompressed files
                            fileBuffer = caseFileSR.ReadToEnd();
                        }
                    }
                }
            }
            catch(Exception e)
            {
                Logging.Logger.Debug("Error unzipping buffer (string): ",e);
            }
        }

        //Unzips a buffer that was gzipped and has not had any file separators 
        //added to it;
        public static void UnZip(ref byte[] byteArray, bool logError = true)
        {
            try
            {
                using (var inMemoryCaseFileStream = new MemoryStream(byteArray))
                {
                    //decompress  
                    using (var gzipCaseStream = new GZipStream(inMemoryCaseFileStream, CompressionMode.Decompress))
                    {
                        using (var outMemory = new MemoryStream())
                        {
                            var bytesRead = 0;
                            // The read buffer is as large as the compressed input, so a larger
                            // output is simply read in several passes.
                            var arrCharsRead = new byte[byteArray.Length];
                            while ((bytesRead = gzipCaseStream.Read(arrCharsRead, 0, arrCharsRead.Length)) > 0)
                            {
                                outMemory.Write(arrCharsRead, 0, bytesRead);
                            }

                            // The array is replaced only on success; if decompression fails it is
                            // left as it was.
                            byteArray = outMemory.ToArray();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if(logError)
                    Logging.Logger.Debug("Error unzipping buffer (byte array): ", e);
            }
        }


        //Unzips a buffer that was gzipped and has not had any file separators 
        //added to it;
        public static string UnZip(string fileBuffer)
        {
            GZIP.UnZip(ref fileBuffer);
            return fileBuffer;
        }
    }
}
