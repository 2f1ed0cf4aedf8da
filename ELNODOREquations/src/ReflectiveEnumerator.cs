using System;
using System.Linq;
using System.Reflection;

namespace ELNODOR.VDAS.Utilities.Reflection
{
    /// <summary>
    /// Finds the classes derived from T in T's own assembly.
    /// </summary>
    public static class ReflectiveEnumerator<T> where T : class
    {
        /// <summary>
        /// Creates the non-abstract child of T whose class name equals name, ignoring case; null
        /// when there is none. Children without a parameterless constructor are not candidates.
        /// </summary>
        public static T InstanceOfChildByName(string name)
        {
            Type type = typeof(T).Assembly.GetTypes().FirstOrDefault(t => t.IsClass && !t.IsAbstract
                && t.IsSubclassOf(typeof(T))
                && string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase)
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null);

            return type == null ? null : (T)Activator.CreateInstance(type, true);
        }
    }
}
