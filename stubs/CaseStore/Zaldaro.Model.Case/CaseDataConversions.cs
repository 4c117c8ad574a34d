// Stand-in for Zaldaro.Model.Case.CaseDataConversions, from an assembly that cannot be had here.
// Turns an artifact descriptor's field type and priority into the case's data type and fragment priority.
using System;
using Zaldaro.Artifacts.Api.Fragments;
using Zaldaro.Artifacts.Api.Metadata.Enums;

namespace Zaldaro.Model.Case
{
    public static class CaseDataConversions
    {
        /// <summary>The case data type of a field type: lists and byte arrays of every kind map to List and ByteArray, a file type to Attachment.</summary>
        public static DataType AsCaseDataType(this FieldType fieldType)
        {
            // Matched by name, so that the two enumerations are tied only through their member names.
            string name;
            switch (fieldType.ToString())
            {
                case "MultiValueKeywordList":
                    name = "List";
                    break;
                case "AddressByteArray":
                case "SIDByteArray":
                    name = "ByteArray";
                    break;
                case "Filetype":
                    name = "Attachment";
                    break;
                default:
                    name = fieldType.ToString();
                    break;
            }
            return (DataType)Enum.Parse(typeof(DataType), name);
        }

        /// <summary>The fragment priority of a descriptor's priority number, clamped to the known levels.</summary>
        public static FragmentPriority AsFragmentPriority(this int priority)
        {
            if (priority < (int)FragmentPriority.Highest)
            {
                return FragmentPriority.Highest;
            }
            if (priority > (int)FragmentPriority.Lowest)
            {
                return FragmentPriority.Lowest;
            }
            return (FragmentPriority)priority;
        }
    }
}
