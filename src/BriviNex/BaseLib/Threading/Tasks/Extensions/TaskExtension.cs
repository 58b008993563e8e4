using System;
using System.Threading.Tasks;

using JetBrains.Annotations;

using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Threading.Tasks.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="Task"/>.
    /// </summary>
    public static class TaskExtension
    {
        /// <summary>
        /// Waits for a task to complete and returns its exception instead of throwing it.
        /// </summary>
        /// <param name="task">The task. Cannot be <c>null</c>.</param>
        /// <returns>
        /// <c>null</c> if the task ran to completion; otherwise the exception of the task, unwrapped from the
        /// <see cref="AggregateException"/> when it holds a single exception (a
        /// <see cref="TaskCanceledException"/> for a canceled task).
        /// </returns>
        [CanBeNull]
        public static Exception TryWait([NotNull] this Task task)
        {
            Always.RequiresNotNull(task, nameof(task));
            try
            {
                task.Wait();
                return null;
            }
            catch (AggregateException aggregateException)
            {
                AggregateException flattened = aggregateException.Flatten();
                return (flattened.InnerExceptions.Count == 1) ? flattened.InnerExceptions[0] : flattened;
            }
        }
    }
}
