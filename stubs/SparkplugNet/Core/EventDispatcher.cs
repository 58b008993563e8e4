// Stand-in replacement for SparkplugNet (written for this project).

using System;
using System.Diagnostics;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace SparkplugNet.Core
{
    /// <summary>
    /// Runs event work items one at a time, in order, on its own task: handlers may block, publish,
    /// or stop the instance without blocking the MQTT client's receive loop.
    /// </summary>
    internal sealed class EventDispatcher
    {
        private readonly Channel<Func<Task>> _channel =
            Channel.CreateUnbounded<Func<Task>>(new UnboundedChannelOptions { SingleReader = true });

        private volatile bool _stopped;

        public EventDispatcher()
        {
            _ = Task.Run(RunAsync);
        }

        /// <summary>Queues a work item; ignored once stopped.</summary>
        public void Enqueue(Func<Task> work)
        {
            if (!_stopped)
            {
                _channel.Writer.TryWrite(work);
            }
        }

        /// <summary>Drops the queued items and ends the loop; does not wait (it may run on the loop).</summary>
        public void Stop()
        {
            _stopped = true;
            _channel.Writer.TryComplete();
        }

        /// <summary>Invokes the handlers of an event one by one; a failing handler does not stop the others.</summary>
        public static async Task InvokeAsync<TArgs>(Func<TArgs, Task>? handlers, TArgs args)
        {
            if (handlers is null)
            {
                return;
            }

            foreach (var handler in handlers.GetInvocationList())
            {
                try
                {
                    await ((Func<TArgs, Task>)handler)(args).ConfigureAwait(false);
                }
                catch (Exception exception)
                {
                    Debug.WriteLine($"SparkplugNet: an event handler failed: {exception}");
                }
            }
        }

        private async Task RunAsync()
        {
            await foreach (var work in _channel.Reader.ReadAllAsync().ConfigureAwait(false))
            {
                if (_stopped)
                {
                    break;
                }

                try
                {
                    await work().ConfigureAwait(false);
                }
                catch (Exception exception)
                {
                    Debug.WriteLine($"SparkplugNet: event processing failed: {exception}");
                }
            }
        }
    }
}
