using System.Reflection;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Reflection.Utilities
{
    /// <summary>
    /// Assembly helpers.
    /// </summary>
    public static class AssemblyUtilities
    {
        /// <summary>
        /// Gets the assembly of the application: the entry assembly of the process or, when there is none
        /// (for example in some hosts), the assembly that calls this property.
        /// </summary>
        [NotNull]
        public static Assembly ApplicationAssembly
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly(); }
        }
    }
}
