// Stand-in for Zaldaro.Image.Categorization.Attachments.IMediaCategorizationCaseWriter, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Image.Categorization.Attachments
{
    public interface IMediaCategorizationCaseWriter { }
}
