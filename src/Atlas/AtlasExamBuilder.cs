/*
 * Builds an HTML examination report for one item by collecting case-summary values into anonymous
 * objects and rendering them with Handlebars templates stored as embedded resources. RenderExam
 * creates a fresh Handlebars instance and builds the data: an uppercased subject plus four section
 * objects in a fixed order. It then reads the root template, registers the localize helper and
 * every embedded template under its short name, and compiles and runs the root template against
 * the data. Each section object carries a name field equal to one of the template-name constants.
 * The search definition's evidence number limits both the verification rows and the artifact
 * counts to one evidence item. Any exception along the way is logged, and RenderExam returns an
 * empty string.
 */
#nullable enable
using HandlebarsDotNet;
using Zaldaro.AtlasIntegration.Api;
using Zaldaro.Common.Interfaces;
using Zaldaro.Engine.Common.Case;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Localization;
using Zaldaro.Model.Case;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Environment = System.Environment;
using Zaldaro.Utilities;
using Zaldaro.Utilities.Monads;
using Zaldaro.Logging;

namespace Zaldaro.Engine.Common.Atlas
{
    /// <summary>
    /// Holds only the constructor inputs and a version helper, and RenderExam builds everything
    /// else per call, so one builder can render more than once.
    /// </summary>
    public class AtlasExamBuilder : IAtlasExamBuilder
    {
        /// <summary>
        /// RegisterTemplates takes every resource whose name starts with this prefix and strips the
        /// prefix and suffix to get the template key.
        /// </summary>
        public const string TemplatePrefix = "Zaldaro.Engine.Common.Atlas.HtmlTemplates.";
        public const string TemplateSuffix = ".html";

        /// <summary>
        /// In all three date formats "zzz" prints the machine's local UTC offset whatever the
        /// DateTime's Kind, so a UTC value printed without conversion shows UTC clock time beside
        /// the local offset.
        /// </summary>
        public const string DateFormat = "MMM dd, yyyy HH:mm:ss zzz";
        /// <summary>
        /// "hh" is the 12-hour clock, paired with the "tt" AM/PM designator; month names and
        /// designators follow the current culture.
        /// </summary>
        public const string ShortDateFormat = "MM/dd/yyyy hh:mm:ss tt zzz";
        public const string DateRangeFormat = @"MM/dd/yyyy, hh:mm:ss tt zzz";
        /// <summary>
        /// "h" is the hours component (0–23) of the TimeSpan, so whole days are not shown; the
        /// exam's durations go through FormatDuration, which counts them in the hours.
        /// </summary>
        public const string DurationFormat = @"h\:mm\:ss";

        /// <summary>
        /// These values go into each section's name field and match the keys RegisterTemplates
        /// derives from resource names such as "axiomInfo.html".
        /// </summary>
        public const string RootTemplate = "exam";
        public const string AxiomInfoTemplate = "axiomInfo";
        public const string SearchResultsTemplate = "searchResults";
        public const string ArtifactsTemplate = "artifacts";
        public const string ScanSummaryTemplate = "scansummary";

        /// <summary>
        /// Templates call this helper with at least three arguments; the second is the resource key
        /// and the third is the fallback text.
        /// </summary>
        public const string LocalizeHelper = "localize";

        /// <summary>
        /// BuildAxiomInfo fills {0} with the current year from DateTime.Today, not with the
        /// generation time.
        /// </summary>
        public const string Copyright = "Copyright 2009-{0} Zaldaro Forensics® Inc.";

        /// <summary>
        /// Stands in as the single entry of the notes and errors lists when they are empty, so
        /// those lists always hold at least one string.
        /// </summary>
        public const string None = "None";
        public const string Match = "Match";
        public const string DoNotMatch = "Do not match";

        /// <summary>
        /// Row labels for the key/value pairs the sections render; SettingOn and SettingOff are
        /// values, not labels.
        /// </summary>
        internal class PropertyKeys
        {
            public const string SettingOn = "On";
            public const string SettingOff = "Off";
            public const string CaseNumber = "Case number";
            public const string CaseType = "Case type";
            public const string Examiner = "Examiner";
            public const string User = "User";
            public const string HostName = "Host name";
            public const string Description = "Description";
            public const string CaseInformationGeneratedAt = "Case information generated at";
            public const string OperatingSystem = "Operating system";
            public const string RuntimeVersion = "Runtime version";

            public const string StartDateTimeLocalTime = "Start Date/Time - local time";
            public const string EndDateTimeLocalTime = "End Date/Time - local time";
            public const string SearchDuration = "Search Duration";
            public const string IndexingDuration = "Indexing Duration";
            public const string SearchOutcome = "Search outcome";


            public const string EvidenceNumber = "Evidence number";
            public const string Location = "Location";
            public const string VerificationStarted = "Verification started";
            public const string VerificationFinished = "Verification finished";
            /// <summary>
            /// These three take the hash type as {0}, so each stored hash type adds its own
            /// labelled row of each kind.
            /// </summary>
            public const string ImageHash = "{0} image hash";
            public const string VerificationHash = "{0} verification hash";
            public const string VerificationOutcome = "{0} verification outcome";

            public const string AxiomVersion = "AXIOM version";
            public const string OutputFolder = "Output folder";
            public const string SearchArchives = "Search archives";
            public const string SearchMobileBackups = "Search mobile backups";
            public const string MaxNestedContainerDepth = "Max nested container depth";
            public const string KeywordsEntered = "Keywords entered";
            public const string RegularExpressionsEntered = "Regular expressions entered";
            public const string ArtifactProcessing = "Artifact processing";
            public const string DateRangeFilter = "Date range filter";
            public const string PrivilegedContentKeywordsEntered = "Privileged content keywords entered";
            public const string PrivilegedContentKeywordRegexCount = "Privileged content keyword regex count";
            public const string PrivilegedContentKeywordsTag = "Privileged content keywords tag";
        }

        private readonly ILogger _logger;
        private readonly ICaseSummary _caseSummary;
        private readonly ISearchDefinition _searchDefinition;
        private readonly Zaldaro.AtlasIntegration.Api.Case _atlasCase;
        /// <summary>
        /// Created here rather than passed in; both the info section and the scan summary print its
        /// current version string.
        /// </summary>
        private readonly IVersionHelper _versionHelper = new VersionHelper();

        /// <summary>
        /// Stores the references without checks, so a null argument only surfaces during
        /// RenderExam, where it is caught and yields an empty report.
        /// </summary>
        public AtlasExamBuilder(ILogger logger, ICaseSummary caseSummary, 
                                ISearchDefinition searchDefinition, Zaldaro.AtlasIntegration.Api.Case atlasCase)
        {
            _logger = logger;
            _caseSummary = caseSummary;
            _searchDefinition = searchDefinition;
            _atlasCase = atlasCase;
        }

        public static IAtlasExamBuilder Create(ILogger logger, ICaseSummary caseSummary,
                                               ISearchDefinition searchDefinition, Zaldaro.AtlasIntegration.Api.Case atlasCase)
        {
            return new AtlasExamBuilder(logger, caseSummary, searchDefinition, atlasCase);
        }

        /// <summary>
        /// generationTime is used only for the "Case information generated at" row.
        /// </summary>
        public string RenderExam(Item atlasItem, DateTime generationTime)
        {
            try
            {
                // A new instance per call keeps the helper and templates registered below from
                // carrying over between renders.
                var handlebars = Handlebars.Create();

                var data = BuildData(atlasItem, generationTime);
                var source = BuildSource();

                // The helper and named templates are registered before the root template is
                // compiled and run so that it can call and include them.
                RegisterPartials(handlebars);
                RegisterTemplates(handlebars);

                var template = handlebars.Compile(source);
                return template(data);
            }
            catch (Exception ex)
            {
                _logger.Error("Error creating html examination:", ex);
                return String.Empty;
            }
        }

        private string BuildSource()
        {
            return ReadTemplate("Zaldaro.Engine.Common.Atlas.HtmlTemplates.exam.html");
        }

        /// <summary>
        /// The order of the titles array sets the order of the sections: info, search results, scan
        /// summary, then artifacts. A null Title throws here and ends in the empty render.
        /// </summary>
        private object BuildData(Item atlasItem, DateTime generationTime)
        {
            return new
            {
                subject = atlasItem.Title.ToUpperInvariant(),
                titles = new[]
                {
                    BuildAxiomInfo(generationTime),
                    BuildSearchResults(),
                    BuildScanSummaryTemplate(),
                    BuildArtifacts()
                }
            };
        }

        private object BuildAxiomInfo(DateTime generationTime)
        {
            return new
            {
                name = AxiomInfoTemplate,
                headerLabel = "AXIOM INFORMATION",
                productName = _caseSummary.ProductName,
                version = _versionHelper.GetPrintableCurrentVersion(),
                copyright = String.Format(Copyright, DateTime.Today.Year),
                values = new[]
                {
                    CreatePair(PropertyKeys.CaseNumber, _caseSummary.CaseNumber),
                    CreatePair(PropertyKeys.CaseType, _caseSummary.CaseType?.FriendlyName),
                    CreatePair(PropertyKeys.Examiner, _caseSummary.Examiner),
                    CreatePair(PropertyKeys.User, EncodingString(_caseSummary.UserName)),
                    CreatePair(PropertyKeys.HostName, EncodingString(_caseSummary.HostName)),
                    CreatePair(PropertyKeys.Description, _caseSummary.CaseDescription),
                    CreatePair(PropertyKeys.CaseInformationGeneratedAt,
                               FormatDatetime(generationTime, DateFormat)),

                    CreatePair(PropertyKeys.OperatingSystem, Environment.OSVersion),
                    CreatePair(PropertyKeys.RuntimeVersion, Environment.Version)
                }
            };
        }

        private object BuildSearchResults()
        {
            return new
            {
                name = SearchResultsTemplate,

                values = new[]
                {
                    CreatePair(PropertyKeys.StartDateTimeLocalTime,
                               FormatDatetime(_caseSummary.StartTime, ShortDateFormat)),
                    CreatePair(PropertyKeys.EndDateTimeLocalTime,
                               FormatDatetime(_caseSummary.EndTime, ShortDateFormat)),
                    CreatePair(PropertyKeys.SearchDuration,
                               FormatDuration(_caseSummary.SearchDuration)),
                    CreatePair(PropertyKeys.IndexingDuration,
                               FormatDuration(_caseSummary.IndexingDuration)),
                    CreatePair(PropertyKeys.SearchOutcome, _caseSummary.Outcome)
                },

                notes = _caseSummary.Notes.Count,
                notesText = _caseSummary.Notes.Count > 0 ? _caseSummary.Notes.ToArray() : new[] { None },

                verification = GetVerification(),

                errorsCount = _caseSummary.Exceptions.Count,
                errors = _caseSummary.Exceptions.Count > 0 ?
                    _caseSummary.Exceptions.Select(x => x.ToString()).ToArray() : new[] { None },
                
            };
        }

        /// <summary>
        /// Uses the first verified image whose evidence number equals the search location's; with
        /// no match the section gets an empty array. Otherwise it returns four fixed rows plus
        /// three per stored hash of the first image result. For example, MD5 and SHA1 both stored
        /// give 4 + 6 = 10 rows.
        /// </summary>
        private KeyValuePair<string, object>[] GetVerification()
        {
            var verified = _caseSummary.VerifiedImages.FirstOrDefault(x =>
                x.EvidenceNumber == _searchDefinition.LocationInfo.EvidenceNumber);

            if (verified == null)
                return Array.Empty<KeyValuePair<string, object>>();

            var data = new List<KeyValuePair<string, object>>
            {
                CreatePair(PropertyKeys.EvidenceNumber, verified.EvidenceNumber),
                CreatePair(PropertyKeys.Location, Path.GetFileName(verified.ImagePath)),
                CreatePair(PropertyKeys.VerificationStarted, FormatDatetime(verified.StartDateTime, ShortDateFormat, true)),
                CreatePair(PropertyKeys.VerificationFinished, FormatDatetime(verified.EndDateTime, ShortDateFormat, true)),
                
            };

            // Any null along ImageResults, its first element or HashResults makes the whole chain
            // null, and the ?? falls back to no rows. Hashes with an empty stored value are
            // skipped.
            data.AddRange(verified.ImageResults?.FirstOrDefault()?.HashResults
                ?.Where(x => !string.IsNullOrEmpty(x.StoredHash))
                .SelectMany(x => new[]
                {
                    CreatePair(String.Format(PropertyKeys.ImageHash, x.HashType), x.StoredHash),
                    CreatePair(String.Format(PropertyKeys.VerificationHash, x.HashType), x.CalculatedHash),
                    CreatePair(String.Format(PropertyKeys.VerificationOutcome, x.HashType), x.Verified ? Match : DoNotMatch),
                }) ?? Enumerable.Empty<KeyValuePair<string, object>>());
          
            return data.ToArray();
        }

        /// <summary>
        /// Keeps the results of the search's evidence item, groups them by category and sums their
        /// counts. Categories and the artifacts inside each are sorted by uppercased name. Counts
        /// use "N0", which adds the current culture's group separators, e.g. 12345 becomes "12,345"
        /// in en-US.
        /// </summary>
        private object BuildArtifacts()
        {
            var results = _caseSummary.Results
                .Where(x => x.ParentEvidenceNumber == _searchDefinition.LocationInfo.EvidenceNumber);

            // Deferred: the query runs when the template enumerates categories, and results is
            // enumerated again for the total.
            var groupResults = results
                .GroupBy(x => x.Category)
                .Select(x => new
                {
                    name = x.Key.ToUpperInvariant(),
                    count = x.Sum(c => c.Count).ToString("N0"),
                    values = x.Select(c => new { name = c.Artifact.ToUpperInvariant(), hits = c.Count.ToString("N0") })
                        .OrderBy(b => b.name)
                        .ToArray()
                })
                .OrderBy(x => x.name);

            return new
            {
                name = ArtifactsTemplate,
                totalResults = results.Sum(x => x.Count).ToString("N0"),
                categories = groupResults
            };
        }

        /// <summary>
        /// Eight fixed rows come first, then the privileged-content rows, then the date range row
        /// if any. In Tag mode, keywords tagged A, A, B with one regex under A give A, 2, 1, then
        /// B, 1, 0.
        /// </summary>
        private object BuildScanSummaryTemplate()
        {
            var dataTuples = new List<KeyValuePair<string, object>>
            {
                CreatePair(PropertyKeys.AxiomVersion, _versionHelper.GetPrintableCurrentVersion()),
                CreatePair(PropertyKeys.OutputFolder, EncodingString(_caseSummary.OutputFolder)),
                CreatePair(PropertyKeys.SearchArchives,
                           _caseSummary.SearchArchives ?
                               PropertyKeys.SettingOn : PropertyKeys.SettingOff),
                CreatePair(PropertyKeys.SearchMobileBackups,
                           _caseSummary.SearchMobileBackups ?
                               PropertyKeys.SettingOn : PropertyKeys.SettingOff),
                CreatePair(PropertyKeys.MaxNestedContainerDepth,
                            _caseSummary.MaxNestedContainerDepth),
                CreatePair(PropertyKeys.KeywordsEntered,
                            _caseSummary.KeywordCount),
                CreatePair(PropertyKeys.RegularExpressionsEntered,
                            _caseSummary.KeywordRegexCount),
                CreatePair(PropertyKeys.ArtifactProcessing,
                           SearchingModeToString(_caseSummary.SearchingMode))
            };

            // A null or unrecognised mode adds no privileged-content rows. Exclude adds two totals.
            // Tag adds three rows per tag name, in the order the tags first appear.
            dataTuples.AddRange(_caseSummary.PrivilegedContentMode switch
            {
                null => Enumerable.Empty<KeyValuePair<string, object>>(),
                PrivilegedContentMode.Exclude =>
                    new[]
                    {
                        CreatePair(PropertyKeys.PrivilegedContentKeywordsEntered,
                                   _caseSummary.PrivilegedContentKeywords.Count()),
                        CreatePair(PropertyKeys.PrivilegedContentKeywordRegexCount,
                                   _caseSummary.PrivilegedContentKeywords.Count(x => x.Regex))
                    },
                PrivilegedContentMode.Tag =>
                    _caseSummary.PrivilegedContentKeywords
                        .GroupBy(x => x.TagName)
                        .SelectMany(x =>
                            new[]
                            {
                                CreatePair(PropertyKeys.PrivilegedContentKeywordsTag, x.Key),
                                CreatePair(PropertyKeys.PrivilegedContentKeywordsEntered, x.Count()),
                                CreatePair(PropertyKeys.PrivilegedContentKeywordRegexCount,
                                           x.Count(a => a.Regex))
                            }),
                _ => Enumerable.Empty<KeyValuePair<string, object>>()
            });


            // WithValue runs only when at least one time-window bound is set, so the date range
            // row is otherwise left out.
            FormatDateRangeFilter()
                .WithValue(f =>
                    dataTuples.Add(CreatePair(PropertyKeys.DateRangeFilter, f)));

            return new
            {
                name = ScanSummaryTemplate,
                values = dataTuples.ToArray()
            };
        }

        /// <summary>
        /// Registers only the localize helper. It writes the resolved text, or an empty string when
        /// fewer than three arguments are passed; non-string arguments become null through the as
        /// casts.
        /// </summary>
        private void RegisterPartials(IHandlebars handlebars)
        {
            handlebars.RegisterHelper(LocalizeHelper, (output, context, arguments) =>
            {
                string result = string.Empty;

                if (arguments.Length > 2)
                {
                    result = Localize(arguments[1] as string, arguments[2] as string);
                }

                output.Write(result);
            });
        }

        /// <summary>
        /// Stores the value's ToString, so numbers, enums and booleans become text in the current
        /// culture, e.g. an int 3 becomes "3"; a null value stays null.
        /// </summary>
        private KeyValuePair<string, object> CreatePair(string key, object? value)
        {
            return new KeyValuePair<string, object>(key, value?.ToString());
        }

        /// <summary>
        /// Looks the key up in the engine string resources for their configured culture and falls
        /// back to defaultText when no entry is found.
        /// </summary>
        private string Localize(string key, string defaultText)
        {
            return EngineStrings.ResourceManager.GetString(key, EngineStrings.Culture) ?? defaultText;
        }

        /// <summary>
        /// Every resource with the prefix is registered, the root "exam" template included.
        /// </summary>
        private void RegisterTemplates(IHandlebars handlebars)
        {
            var names = Assembly.GetExecutingAssembly()
                .GetManifestResourceNames()
                .Where(x => x.StartsWith(TemplatePrefix));

            foreach (var name in names)
            {
                // Prefix and suffix are stripped to get the template name, e.g.
                // "Zaldaro.Engine.Common.Atlas.HtmlTemplates.axiomInfo.html" becomes "axiomInfo".
                // That name is what the "name" fields in the section data refer to. Replace
                // removes every occurrence, not just the leading and trailing one.
                var key = name.Replace(TemplatePrefix, string.Empty).Replace(TemplateSuffix, string.Empty);

                var source = ReadTemplate(name);
                handlebars.RegisterTemplate(key, source);
            }
        }

        /// <summary>
        /// A missing resource is logged and read as an empty string rather than thrown; the using
        /// declarations dispose the reader and stream on return.
        /// </summary>
        private string ReadTemplate(string resourceName)
        {
            using var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
            if (stream == null)
            {
                _logger.Error("Could not find html template: " + resourceName);
                return string.Empty;
            }
            using var reader = new StreamReader(stream);
            return reader.ReadToEnd();
        }

        /// <summary>
        /// Values that are Local or Unspecified, or any value when convertFromUtc is false, are
        /// formatted unchanged.
        /// </summary>
        private string FormatDatetime(DateTime datetime, string format = DateFormat, bool convertFromUtc = false)
        {
            if (convertFromUtc && datetime.Kind == DateTimeKind.Utc)
                datetime = TimeZoneInfo.ConvertTimeFromUtc(datetime, TimeZoneInfo.Local);

            return datetime.ToString(format);
        }

        /// <summary>
        /// Whole hours are counted past 24 and truncated toward zero. For example, 1 day 2 h 5 min
        /// 9 s gives TotalHours 26.08…, so "26" plus ":05:09" makes "26:05:09".
        /// </summary>
        private static string FormatDuration(TimeSpan duration)
        {
            return ((int)duration.TotalHours).ToString() + duration.ToString(@"\:mm\:ss");
        }

        /// <summary>
        /// Joins the set bounds with "&lt;br&gt;" and ends with the include/exclude sentence. With
        /// only a start set, this gives "Start date …&lt;br&gt;Exclude artifact hits that do not
        /// include a timestamp." when hits without a timestamp are excluded. With neither bound set
        /// it returns None, and the sentence is not added.
        /// </summary>
        private IOptional<string> FormatDateRangeFilter()
        {
            var start = _caseSummary.ArtifactHitFilterTimeWindowStart;
            var end = _caseSummary.ArtifactHitFilterTimeWindowEnd;

            var sb = new StringBuilder();

            if (start.HasValue)
            {
                sb.AppendFormat("Start date {0}", FormatDatetime(start.Value, DateRangeFormat));
                sb.Append("<br>");
            }

            if (end.HasValue)
            {
                sb.AppendFormat("End date  {0}", FormatDatetime(end.Value, DateRangeFormat));
                sb.Append("<br>");
            }

            if (sb.Length == 0)
                return Optional.None<string>();

            sb.AppendFormat("{0} artifact hits that do not include a timestamp.",
                _caseSummary.ArtifactHitFilterIncludeNoDateTimeHits ? "Include" : "Exclude");
            return Optional.Some<string>(sb.ToString());
        }

        /// <summary>
        /// Any mode other than the three listed, including values cast from unlisted numbers,
        /// prints "Unknown".
        /// </summary>
        private string SearchingModeToString(SearchingMode mode)
        {
            return mode switch
            {
                SearchingMode.ParseAndCarve => "Parsing and Carving",
                SearchingMode.ParseOnly => "Parsing",
                SearchingMode.CarveOnly => "Carving",
                _ => "Unknown"
            };
        }

        /// <summary>
        /// Applied to the user name, host name and output folder only.
        /// </summary>
        private string EncodingString(string filepath)
        {
            // Each backslash becomes the numeric character reference &#92;, e.g. "C:\Cases\Out"
            // becomes "C:&#92;Cases&#92;Out". A null path throws here, and RenderExam's catch
            // turns that into an empty render.
            return filepath.Replace(@"\", @"&#92;");
        }
    }
}
