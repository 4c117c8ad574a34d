// Stand-in for DiscUtils.Ufd.UfdParser, from an assembly that cannot be had here.
// Reads UFD descriptors: INI text, "[Section]" lines then "key=value" lines; ';' and '#' start comments.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DiscUtils.Ufd
{
    public class UfdParser : IUfdParser
    {
        public UfdParseResult ParseUfdFile(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath))
            {
                return UfdParseResult.None("No such file: " + filePath);
            }

            IDictionary<string, IDictionary<string, string>> data;
            try
            {
                data = ParseIni(File.ReadAllText(filePath, Encoding.UTF8));
            }
            catch (IOException ex)
            {
                return UfdParseResult.None(ex.Message);
            }
            catch (UnauthorizedAccessException ex)
            {
                return UfdParseResult.None(ex.Message);
            }

            if (!data.ContainsKey(ParsedUfd.DumpsSection))
            {
                return UfdParseResult.None("No [" + ParsedUfd.DumpsSection + "] section in " + filePath);
            }

            return UfdParseResult.Some(new ParsedUfd(filePath, data));
        }

        /// <summary>Sections and their keys, case-insensitive; a later duplicate key wins.</summary>
        public static IDictionary<string, IDictionary<string, string>> ParseIni(string text)
        {
            var sections = new Dictionary<string, IDictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            IDictionary<string, string> current = null;
            using (var reader = new StringReader(text ?? string.Empty))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var trimmed = line.Trim().TrimStart('\uFEFF');
                    if (trimmed.Length == 0 || trimmed[0] == ';' || trimmed[0] == '#')
                    {
                        continue;
                    }

                    if (trimmed[0] == '[' && trimmed.EndsWith("]", StringComparison.Ordinal))
                    {
                        var name = trimmed.Substring(1, trimmed.Length - 2).Trim();
                        if (!sections.TryGetValue(name, out current))
                        {
                            current = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                            sections[name] = current;
                        }

                        continue;
                    }

                    var eq = trimmed.IndexOf('=');
                    if (eq <= 0 || current == null)
                    {
                        continue;
                    }

                    current[trimmed.Substring(0, eq).Trim()] = trimmed.Substring(eq + 1).Trim();
                }
            }

            return sections;
        }
    }
}
