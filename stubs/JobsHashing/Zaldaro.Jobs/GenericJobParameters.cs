// Stand-in for Zaldaro.Jobs.GenericJobParameters, from an assembly that cannot be had here.
// Job parameters as a plain list of values; jobs pick out the values of the types they need.
using System.Collections.Generic;
using System.Linq;

namespace Zaldaro.Jobs
{
    public class GenericJobParameters : IJobParameters
    {
        public GenericJobParameters(params object[] values)
        {
            Values = (values ?? new object[0]).ToList().AsReadOnly();
        }

        public IReadOnlyList<object> Values { get; }

        /// <summary>The first value of type <typeparamref name="T"/>, or default when there is none.</summary>
        public T Get<T>()
        {
            return Values.OfType<T>().FirstOrDefault();
        }
    }
}
