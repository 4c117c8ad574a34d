// Stand-in for Zaldaro.Axiom.Model.Case.Api.TypeId.Impl.TypeIdFactory, from an assembly that cannot be had here.
// Makes the typed ids by calling their (Guid) constructor; new ids are fresh random GUIDs.
using System;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Interfaces;

namespace Zaldaro.Axiom.Model.Case.Api.TypeId.Impl
{
    public class TypeIdFactory : ITypeIdFactory
    {
        public static ITypeIdFactory CreateDefaultInstance()
        {
            return new TypeIdFactory();
        }

        public T Create<T>(Guid value)
        {
            var constructor = typeof(T).GetConstructor(new[] { typeof(Guid) });
            if (constructor == null)
            {
                throw new NotSupportedException($"{typeof(T).Name} is not a typed id made from a Guid.");
            }
            return (T)constructor.Invoke(new object[] { value });
        }

        public T CreateLegacyId<T>()
        {
            return Create<T>(Guid.NewGuid());
        }
    }
}
