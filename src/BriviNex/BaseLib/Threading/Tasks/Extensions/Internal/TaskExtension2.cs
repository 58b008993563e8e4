using System.Threading.Tasks;

using JetBrains.Annotations;

namespace BriviNex.BaseLib.Threading.Tasks.Extensions.Internal
{
    /// <summary>
    /// Extension methods for <see cref="Task"/>.
    /// </summary>
    public static class TaskExtension2
    {
        /// <summary>
        /// Waits for a task to complete, ignoring any exception of the task.
        /// </summary>
        /// <param name="task">The task. Cannot be <c>null</c>.</param>
        public static void SafeWait([NotNull] this Task task)
        {
            task.TryWait();
        }
    }
}
