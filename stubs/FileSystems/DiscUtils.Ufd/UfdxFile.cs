// Stand-in for DiscUtils.Ufd.UfdxFile, from an assembly that cannot be had here.
// A UFDX file groups UFD files: the UFD paths it names (relative to its folder), from the XML attributes or
// INI values that end in ".ufd".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace DiscUtils.Ufd
{
    public class UfdxFile
    {
        public UfdxFile(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                throw new ArgumentException("A UFDX path is required.", nameof(filePath));
            }

            FilePath = filePath;
            UfdFilePaths = Read(File.ReadAllText(filePath));
        }

        public string FilePath { get; }

        /// <summary>The UFD files named, as written (relative to the UFDX folder, or full), without repeats.</summary>
        public IList<string> UfdFilePaths { get; }

        private static IList<string> Read(string text)
        {
            IEnumerable<string> values;
            try
            {
                var document = XDocument.Parse(text);
                values = document.Descendants().SelectMany(e => e.Attributes().Select(a => a.Value).Concat(e.HasElements ? new string[0] : new[] { e.Value }));
            }
            catch (XmlException)
            {
                values = UfdParser.ParseIni(text).Values.SelectMany(section => section.Values);
            }

            return values.Select(v => v.Trim())
                .Where(v => v.EndsWith(".ufd", StringComparison.OrdinalIgnoreCase))
                .Select(v => v.Replace('\\', Path.DirectorySeparatorChar))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
        }
    }
}
