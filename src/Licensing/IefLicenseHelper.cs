/*
 * Supplies fixed user-facing licensing messages and the list of licensed modules. The messages are
 * compile-time constants exposed through read-only static properties, one each for an expired
 * trial, a trial run, and a license that can no longer be validated during a search.
 */
using System.Collections.Generic;
using Zaldaro.Licensing.Interfaces;

namespace Zaldaro.Engine.Common.Licensing
{
    public class IefLicenseHelper
    {
        const string TRIAL_EXP_MSG = "Your trial period has expired. Please contact sales@vendor.example to obtain a license/SMS.";
        const string IN_TRIAL_MODE_MSG = "You're running a demo version of IEF.\n\nThis version lets you try all IEF's features, but you can only save up to 20 results per search. Get the full version of IEF by visiting Sample Vendor at http://www.vendor.example/iefpricing/.";
        const string LICENSE_LOST_IN_SEARCH_MSG = "Your IEF license cannot be validated. Your USB dongle may have been removed or the connection to the licensing server may have been lost. Search results will be limited to 20 results per artifact. If this is a recurring error please contact customer support.";

        public static string TrialExpiredMessage
        {
            get { return TRIAL_EXP_MSG; }
        }

        public static string InTrialModeMessage
        {
            get { return IN_TRIAL_MODE_MSG; }
        }

        public static string LicenseLostInSearchMessage
        {
            get { return LICENSE_LOST_IN_SEARCH_MSG; }
        }

        /// <summary>
        /// Builds a new list on each call, so a caller that changes it does not affect later
        /// callers. The list holds two feature types.
        /// </summary>
        internal static IList<FeatureType> Modules
        {
            get
            {
                return new List<FeatureType>
                {
                    FeatureType.ModuleIef,
                    FeatureType.ModuleSki
                };
            }
        }
    }
}
