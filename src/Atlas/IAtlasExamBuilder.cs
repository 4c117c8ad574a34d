/*
 * Turns an Atlas item and a generation time into an exam string.
 */
using System;

namespace Zaldaro.Engine.Common.Atlas
{
    using Item = Zaldaro.AtlasIntegration.Api.Item;

    public interface IAtlasExamBuilder
    {
        string RenderExam(Item atlasItem, DateTime generationTime);
    }
}
