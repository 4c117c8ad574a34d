/*
 * Declares a single conversion from one ISourceAttribute into the categorized attribute type
 * aliased from Zaldaro.Model.Case.
 */
using Zaldaro.Axiom.Model.Case.Api.Sources;
using ICategorizedSourceAttributeType = Zaldaro.Model.Case.ICategorizedSourceAttributeType;

namespace Zaldaro.Engine.Common.Search.Sources
{
    public interface IDiscUtilsSourceAttributeConverter
    {
        ICategorizedSourceAttributeType Convert(ISourceAttribute discUtilsAttribute);
    }
}
