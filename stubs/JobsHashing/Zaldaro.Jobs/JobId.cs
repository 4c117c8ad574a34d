// Stand-in for Zaldaro.Jobs.JobId, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Jobs
{
    public sealed class JobId : IJobId, IEquatable<JobId>
    {
        public JobId(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; }

        public static JobId NewId()
        {
            return new JobId(Guid.NewGuid());
        }

        public bool Equals(JobId other)
        {
            return other != null && other.Id == Id;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as JobId);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public override string ToString()
        {
            return Id.ToString();
        }
    }
}
