// Stand-in for Zaldaro.AtlasIntegration.Api.ExamNote, from an assembly that cannot be had here.
using System;

namespace Zaldaro.AtlasIntegration.Api
{
    public class ExamNote
    {
        public string Action { get; set; }

        public string Result { get; set; }

        public string User { get; set; }
    }
}
