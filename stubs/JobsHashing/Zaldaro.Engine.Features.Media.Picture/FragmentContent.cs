// Stand-in for Zaldaro.Engine.Features.Media.Picture.FragmentContent, from an assembly that cannot be had here.
// Opens the binary content of a hit fragment: a Stream or byte[] value of the fragment. The fragment's
// TryGetValue<T>(out T) belongs to the case store family and is not in this branch yet, so it is called through
// reflection; once the families are merged this can call fragment.TryGetValue directly.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Zaldaro.Model.Case;

namespace Zaldaro.Engine.Features.Media.Picture
{
    public static class FragmentContent
    {
        /// <summary>The fragment's content, or null when it holds no binary content.</summary>
        public static Stream TryOpen(ICategorizedHitFragment fragment)
        {
            if (fragment == null)
            {
                throw new ArgumentNullException(nameof(fragment));
            }

            if (TryGetValue(fragment, out Stream stream) && stream != null)
            {
                if (stream.CanSeek)
                {
                    stream.Position = 0;
                }

                return stream;
            }

            if (TryGetValue(fragment, out byte[] bytes) && bytes != null)
            {
                return new MemoryStream(bytes, false);
            }

            return null;
        }

        private static bool TryGetValue<T>(ICategorizedHitFragment fragment, out T value)
        {
            value = default(T);
            var method = typeof(ICategorizedHitFragment).GetMethods()
                .Concat(fragment.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
                .FirstOrDefault(m => m.Name == "TryGetValue" && m.IsGenericMethodDefinition &&
                                     m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsByRef);
            if (method == null)
            {
                throw new NotSupportedException(
                    "Reading a hit fragment's content needs ICategorizedHitFragment.TryGetValue<T>(out T), which is not available here.");
            }

            var arguments = new object[] { null };
            try
            {
                if (!(bool)method.MakeGenericMethod(typeof(T)).Invoke(fragment, arguments))
                {
                    return false;
                }
            }
            catch (TargetInvocationException)
            {
                // A fragment whose value is not of type T.
                return false;
            }

            if (arguments[0] is T typed)
            {
                value = typed;
                return true;
            }

            return false;
        }
    }
}
