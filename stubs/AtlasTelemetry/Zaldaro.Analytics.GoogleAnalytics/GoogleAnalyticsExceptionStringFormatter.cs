// Stand-in for Zaldaro.Analytics.GoogleAnalytics.GoogleAnalyticsExceptionStringFormatter, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Analytics.GoogleAnalytics
{
    public class GoogleAnalyticsExceptionStringFormatter { }
}
