// Stand-in for Zaldaro.Model.JobKeys.JobTypeKey, from an assembly that cannot be had here.
// Base of the job type keys: equal when their ids are equal, so keys work as dictionary keys.
using System;

namespace Zaldaro.Model.JobKeys
{
    public abstract class JobTypeKey : IJobTypeKey, IEquatable<IJobTypeKey>
    {
        protected JobTypeKey(Guid id, string name)
        {
            Id = id;
            Name = name;
        }

        public Guid Id { get; }

        public string Name { get; }

        public bool Equals(IJobTypeKey other)
        {
            return other != null && other.Id == Id;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IJobTypeKey);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
