// Stand-in for Zaldaro.AtlasIntegration.Api.Exam, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;

namespace Zaldaro.AtlasIntegration.Api
{
    /// <summary>An examination of one evidence item of one case, with tags and notes.</summary>
    public class Exam
    {
        public Exam(int caseId, int itemId)
        {
            CaseId = caseId;
            ItemId = itemId;
        }

        public int Id { get; set; }

        public int CaseId { get; }

        public int ItemId { get; }

        public int? CreatedById { get; set; }

        public List<string> Tags { get; } = new List<string>();

        /// <summary>Notes to add on create.</summary>
        public List<ExamNote> NewNotes { get; } = new List<ExamNote>();
    }
}
