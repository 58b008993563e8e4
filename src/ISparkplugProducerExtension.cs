using System;
using System.Threading;
using JetBrains.Annotations;   // Resharper
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Internal;
using BriviNex.BaseLib.Threading.Utilities;
using BriviNex.EasySparkplug.Engine.Implementation;
using BriviNex.EasySparkplug.OperationModel;

// ReSharper disable InvertIf

#pragma warning disable CA1031

namespace BriviNex.EasySparkplug;

/// <summary>
/// Extension methods on the <see cref="ISparkplugProducer"/> interface.
/// </summary>
/// <remarks>
/// <para><i>Property-style extension methods</i> are the methods that have no side-effects, and
/// can be used as if they were properties of the containing interface.
/// </para>
/// <para><i>Aspect-style extension methods</i> are the methods that represent <i>aspects</i> of an object.
/// In most cases, they are the methods that rarely return, i.e. the execution control never returns
/// from these methods:
/// They may always or depending on their arguments throw exceptions, get into trap,
/// function forever, make a system halt, make the computer walk away, etc.
/// Many of these methods can be viewed as <i>contracts</i>.
/// They provide a way to express them in a code, and also a way to check that the contracts are honored
/// if such checking does not fall under the exception situation.
/// However, <i>don't use these methods just like the <c>Debug.Assert</c> method</i>!</para>
/// </remarks>
// ReSharper disable NotAccessedVariable
[ExceptionContractAnnotation(true)]
public static class ISparkplugProducerExtension
{
    /// <summary>
    /// Provides a fluent-style method of adding an action that would connect a data source for
    /// the producer.
    /// </summary>
    /// <param name="producer">
    /// The Sparkplug producer.
    /// </param>
    /// <param name="action">
    /// The <see cref="Action{ISparkplugProducer}"/> to be executed.
    /// The producer is passed as the first argument of the action.
    /// </param>
    /// <returns>
    /// <paramref name="producer"/> is returned as the return value of this method.
    /// </returns>
    [JetBrains.Annotations.NotNull]
    [Throws(typeof(global::System.ArgumentNullException))]
    public static ISparkplugProducer ConnectDataSourceAction([JetBrains.Annotations.NotNull] this ISparkplugProducer producer,
        [JetBrains.Annotations.NotNull] Action<ISparkplugProducer> action)
    {
        // Validate
        Always.RequiresNotNull(producer, nameof(producer));
        Always.RequiresNotNull(action, nameof(action));

        // Define action to be executed on the event
        void ActionWrapper(object sender, SparkplugProducerProcessedEventArgs args)
        {
            action(producer);
            // Marking the event as handled is done only after the action returns; if the action
            // throws, the event is left unhandled and the exception goes to whoever raised the
            // event.
            args.Handled = true;
        }

        // Register the action on the event
        producer.ConnectDataSource += ActionWrapper;

        // Return
        return producer;
    }

    /// <summary>
    /// Reports a failure to connect a data source, given by an exception.
    /// </summary>
    [Throws(typeof(global::System.ArgumentNullException))]
    public static void DataSourceConnectionFailure(
        [JetBrains.Annotations.NotNull] this ISparkplugProducer producer,
        [JetBrains.Annotations.NotNull] Exception exception)
    {
        // Passing Timeout.Infinite as the reconnect interval schedules no reconnect; unlike
        // the message overloads, this overload does not validate the interval.
        Always.PassThroughNonNull(producer, nameof(producer))
            .DataSourceConnectionFailure(exception, Timeout.Infinite);
    }

    /// <summary>
    /// Reports a failure to connect a data source, given by a message.
    /// </summary>
    [Throws(typeof(global::System.ArgumentNullException))]
    public static void DataSourceConnectionFailure(
        [JetBrains.Annotations.NotNull] this ISparkplugProducer producer,
        [JetBrains.Annotations.NotNull] string message)
    {
        // The message is turned into an exception first, so all three overloads end in the same
        // exception-based call on the producer.
        Always.PassThroughNonNull(producer, nameof(producer))
            .DataSourceConnectionFailure(CreateDataSourceConnectionFailure(message));
    }

    /// <summary>
    /// Reports a failure to connect a data source.
    /// </summary>
    [Throws(typeof(global::System.ArgumentNullException))]
    public static void DataSourceConnectionFailure(
        [JetBrains.Annotations.NotNull] this ISparkplugProducer producer,
        [JetBrains.Annotations.NotNull] string message, int reconnectIntervalMilliseconds)
    {
        // Validate
        TimeoutUtilities.ValidateTimeout(reconnectIntervalMilliseconds, nameof(reconnectIntervalMilliseconds));
        // The interval is checked before the producer, so a bad interval is reported even when the
        // producer is also null.
        Always.RequiresNotNull(producer, nameof(producer));

        // Call
        producer.DataSourceConnectionFailure(
            CreateDataSourceConnectionFailure(message), reconnectIntervalMilliseconds);
    }

    /// <summary>
    /// Provides a fluent-style method of adding an action that would disconnect a data source for
    /// the producer.
    /// </summary>
    /// <param name="producer">
    /// The Sparkplug producer.
    /// </param>
    /// <param name="action">
    /// The <see cref="Action{ISparkplugProducer}"/> to be executed.
    /// The producer is passed as the first argument of the action.
    /// </param>
    /// <returns>
    /// <paramref name="producer"/> is returned as the return value of this method.
    /// </returns>
    [JetBrains.Annotations.NotNull]
    [Throws(typeof(global::System.ArgumentNullException))]
    public static ISparkplugProducer DisconnectDataSourceAction([JetBrains.Annotations.NotNull] this ISparkplugProducer producer,
        [JetBrains.Annotations.NotNull] Action<ISparkplugProducer> action)
    {
        // Validate
        Always.RequiresNotNull(producer, nameof(producer));
        Always.RequiresNotNull(action, nameof(action));

        // Define action to be executed on the event
        void ActionWrapper(object sender, SparkplugProducerProcessedEventArgs args)
        {
            action(producer);
            // As with connecting, the event counts as handled only after the disconnect action has
            // completed without throwing.
            args.Handled = true;
        }

        // Register the action on the event
        producer.DisconnectDataSource += ActionWrapper;

        // Return
        return producer;
    }

    /// <summary>
    /// Returns an <see cref="IDisposable"/> that locks and unlocks publishing of changes
    /// on the specified producer.
    /// </summary>
    /// <param name="producer">
    /// The producer to be locked. Cannot be <c>null</c>.
    /// </param>
    /// <returns>
    /// The <see cref="IDisposable"/> object that provides the disposable functionality.
    /// </returns>
    /// <remarks>
    /// The specified producer is unlocked on disposing the object returned by this method.
    /// This is primarily to be used in situations when the unlocking must happen in
    /// <c>finally</c> block to guarantee execution even in the face of exception or
    /// cancellation.
    /// </remarks>
    [JetBrains.Annotations.NotNull]
    [Throws(typeof(global::System.ArgumentNullException))]
    public static IDisposable DisposableLockPublishing([JetBrains.Annotations.NotNull] this ISparkplugProducer producer)
    {
        // Validate
        Always.RequiresNotNull(producer, nameof(producer));

        // Execute the locking method
        producer.LockPublishing();

        // Create and return a disposable object
        return new ActionDefinedDisposable(producer.UnlockPublishing);
    }

    /// <summary>
    /// Gets a metric of a particular with a particular name.
    /// Essentially combines the following two actions into one:
    /// <list type="bullet">
    /// <item><description>
    /// looking the metric up by its name in the <see cref="ISparkplugProducer.Metrics"/> collection;
    /// </description></item>
    /// <item><description>
    /// if not successful, throwing an exception.
    /// </description></item>
    /// </list>
    /// </summary>
    /// <param name="producer">
    /// Reference to the Sparkplug producer object.
    /// </param>
    /// <param name="metricName">
    /// Name of the metric.
    /// </param>
    /// <returns>
    /// The metric.
    /// </returns>
    /// <exception cref="SparkplugException">
    /// <paramref name="metricName"/> could not be found.
    /// </exception>
    /// <example>
	/// <para>The following expression returns the <see cref="SparkplugMetric"/>
	/// object with a particular name from a specific producer:
	/// </para>
    /// <code language="C#">
    /// producer.GetMetric(metricName)
    /// </code>
    /// </example>
    [JetBrains.Annotations.NotNull]
    [Throws(typeof(global::System.ArgumentNullException))]
    public static SparkplugMetric GetMetric([JetBrains.Annotations.NotNull] this ISparkplugProducer producer,
        [JetBrains.Annotations.NotNull] string metricName)
    {
        Always.RequiresNotNull(producer, nameof(producer));
        Always.RequiresNotNull(metricName, nameof(metricName));

        // Wrap and throw
        var exception = TryGetMetric(producer, metricName, out var metric);
        if (exception != null)
        {
            // The not-found failure from TryGetMetric is wrapped in a SparkplugException.
            // GetMetric does not require the producer to be started, unlike the read and write
            // methods.
            throw SparkplugException.Create(exception);
        }

        // Return
        return metric;
    }

    /// <summary>
    /// Provides a fluent-style method of adding an action that would execute a polling function for
    /// the producer.
    /// </summary>
    /// <param name="producer">
    /// The Sparkplug producer.
    /// </param>
    /// <param name="pollFunction">
    /// The Sparkplug polling function.
    /// </param>
    /// <returns>
    /// <paramref name="producer"/> is returned as the return value of this method.
    /// </returns>
    [JetBrains.Annotations.NotNull]
    [Throws(typeof(global::System.ArgumentNullException))]
    public static ISparkplugProducer PollFunction([JetBrains.Annotations.NotNull] this ISparkplugProducer producer,
        [JetBrains.Annotations.NotNull] Func<SparkplugPayload> pollFunction)
    {
        // Validate
        Always.RequiresNotNull(producer, nameof(producer));
        Always.RequiresNotNull(pollFunction, nameof(pollFunction));

        // Define action to be executed on the event
        void ActionWrapper(object sender, SparkplugProducerPollEventArgs args)
        {
            // The payload returned by the poll function is handed back through the event
            // arguments; each call to PollFunction adds one more handler and does not replace an
            // earlier one.
            var result = pollFunction();
            args.HandleAndReturn(result);
        }

        // Register the action on the event
        producer.Poll += ActionWrapper;

        // Return
        return producer;
    }

    /// <summary>
    /// Reads a value from a metric with a particular name.
    /// </summary>
    /// <param name="producer">
    /// Reference to the Sparkplug producer object.
    /// </param>
    /// <param name="metricName">
    /// Name of the metric.
    /// </param>
    /// <returns>
    /// The <see cref="SparkplugData" /> of the metric.
    /// </returns>
    /// <example>
	/// <para>The following expression reads a value from a metric
	/// named <c>Isolation</c>:</para>
	/// <code language="C#">
    /// producer.ReadMetric("Isolation")
    /// </code>
    /// </example>
    /// <remarks>
    /// The operation is successful only if the producer is started, and
    /// the metric can be found in the <see cref="ISparkplugProducer.Metrics"/>
    /// collection.
    /// </remarks>
    [JetBrains.Annotations.NotNull]
    [Throws(typeof(global::System.ArgumentNullException))]
    [Throws(typeof(InvalidOperationException))]
    [Throws(typeof(SparkplugException))]
    public static SparkplugData ReadMetric(
        [JetBrains.Annotations.NotNull] this ISparkplugProducer producer,
        [JetBrains.Annotations.NotNull] string metricName)
    {
        // Validate
        Always.RequiresNotNull(producer, nameof(producer));
        Always.RequiresNotNull(metricName, nameof(metricName));
        // Reading requires a started producer; otherwise InvalidOperationException is thrown
        // before the metric is looked up.
        Always.RequiresState(producer.IsStarted, "The Sparkplug producer is not started.");

        // Execute
        var exception = TryReadMetric(producer, metricName, out var data);

        // Throw
        if (exception != null)
        {
            // Both failure paths end up here as one SparkplugException: a metric name that is not
            // found, and a read failure reported by the metric itself.
            throw SparkplugException.Create(exception);
        }

        // Return
        return data;
    }

    /// <summary>
    /// Reads a value from a metric with a particular name.
    /// </summary>
    /// <param name="producer">
    /// Reference to the Sparkplug producer object.
    /// </param>
    /// <param name="metricName">
    /// Name of the metric.
    /// </param>
    /// <returns>
    /// The value of the metric.
    /// </returns>
    /// <example>
	/// <para>The following expression reads a value from a metric
	/// named <c>Isolation</c>:</para>
	/// <code language="C#">
    /// producer.ReadMetricValue("Isolation")
    /// </code>
    /// </example>
    /// <remarks>
    /// The operation is successful only if the producer is started, and
    /// the metric can be found in the <see cref="ISparkplugProducer.Metrics"/>
    /// collection.
    /// </remarks>
    [CanBeNull]
    [Throws(typeof(global::System.ArgumentNullException))]
    [Throws(typeof(InvalidOperationException))]
    [Throws(typeof(SparkplugException))]
    public static object ReadMetricValue(
        [JetBrains.Annotations.NotNull] this ISparkplugProducer producer,
        [JetBrains.Annotations.NotNull] string metricName)
    {
        // Validate
        Always.RequiresNotNull(producer, nameof(producer));
        Always.RequiresNotNull(metricName, nameof(metricName));
        // The started check is repeated here so that the InvalidOperationException is raised
        // before the delegated call, though ReadMetric checks it again.
        Always.RequiresState(producer.IsStarted, "The Sparkplug producer is not started.");

        // Read and throw
        var data = producer.ReadMetric(metricName);

        // Return
        return data.Value;
    }

    /// <summary>
    /// Writes a value to a metric with a particular name.
    /// </summary>
    /// <param name="producer">
    /// Reference to the Sparkplug producer object.
    /// </param>
    /// <param name="metricName">
    /// Name of the metric.
    /// </param>
    /// <param name="data">
    /// The value to be written.
    /// </param>
    /// <example>
	/// <para>The following expression writes a value to a metric
	/// named <c>Isolation</c>:</para>
	/// <code language="C#">
    /// producer.WriteMetric("Isolation", new SparkplugData(3))
    /// </code>
    /// </example>
    /// <remarks>
    /// The operation is successful only if the producer is started, and
    /// the metric can be found in the <see cref="ISparkplugProducer.Metrics"/>
    /// collection.
    /// </remarks>
    [Throws(typeof(global::System.ArgumentNullException))]
    [Throws(typeof(InvalidOperationException))]
    [Throws(typeof(SparkplugException))]
    public static void WriteMetric(
        [JetBrains.Annotations.NotNull] this ISparkplugProducer producer,
        [JetBrains.Annotations.NotNull] string metricName,
        [JetBrains.Annotations.NotNull] SparkplugData data)
    {
        // Validate
        Always.RequiresNotNull(producer, nameof(producer));
        Always.RequiresNotNull(metricName, nameof(metricName));
        Always.RequiresNotNull(data, nameof(data));
        // All arguments and the started state are checked before anything is written, so a failed
        // check leaves the metric unchanged.
        Always.RequiresState(producer.IsStarted, "The Sparkplug producer is not started.");

        // Execute
        var exception = TryWriteMetric(producer, metricName, data);

        // Throw
        if (exception != null)
        {
            // Failures from the lookup and from the metric's own write both come out as
            // SparkplugException.
            throw SparkplugException.Create(exception);
        }
    }

    /// <summary>
    /// Writes a value to a metric with a particular name.
    /// </summary>
    /// <param name="producer">
    /// Reference to the Sparkplug producer object.
    /// </param>
    /// <param name="metricName">
    /// Name of the metric.
    /// </param>
    /// <param name="value">
    /// The value to be written.
    /// </param>
    /// <example>
	/// <para>The following expression writes a value to a metric
	/// named <c>Isolation</c>:</para>
	/// <code language="C#">
    /// producer.WriteMetricValue("Isolation", 3)
    /// </code>
    /// </example>
    /// <remarks>
    /// The operation is successful only if the producer is started, and
    /// the metric can be found in the <see cref="ISparkplugProducer.Metrics"/>
    /// collection.
    /// </remarks>
    [Throws(typeof(global::System.ArgumentNullException))]
    [Throws(typeof(InvalidOperationException))]
    [Throws(typeof(SparkplugException))]
    public static void WriteMetricValue(
        [JetBrains.Annotations.NotNull] this ISparkplugProducer producer,
        [JetBrains.Annotations.NotNull] string metricName,
        [CanBeNull] object value)
    {
        // Validate
        Always.RequiresNotNull(producer, nameof(producer));
        Always.RequiresNotNull(metricName, nameof(metricName));
        // A null value is allowed here. It is wrapped in a new SparkplugData, so the null check on
        // data in WriteMetric always passes for this path.
        Always.RequiresState(producer.IsStarted, "The Sparkplug producer is not started.");

        // Call
        producer.WriteMetric(metricName, new SparkplugData(value));
    }

    /// <summary>
    /// Tries to read a metric of a particular name and return its data.
    /// </summary>
    /// <param name="producer">
    /// Reference to the Sparkplug producer object.
    /// </param>
    /// <param name="metricName">
    /// Name of the metric.
    /// </param>
    /// <param name="data">
    /// The value is returned as the value of this <c>out</c>-parameter.
    /// If failure is returned by this method, it is <c>null</c>.
    /// </param>
    /// <returns>
    /// <c>null</c> if there was no failure, or <c>Exception</c> object
    /// with details about the problem.
    /// </returns>
    /// <remarks>
    /// <para>
    /// The operation is successful only if the producer is started, and
    /// the metric can be found in the <see cref="ISparkplugProducer.Metrics"/>
    /// collection.</para>
    /// <para>
    /// The method should never throw an exception; make sure you utilize the returned
    /// failure to determine success.
    /// </para>
    /// </remarks>
    [CanBeNull]
    [ThrowsNothing]
    internal static Exception TryReadMetric([JetBrains.Annotations.NotNull] this ISparkplugProducer producer, [JetBrains.Annotations.NotNull] string metricName,
        [CanBeNull] out SparkplugData data)
    {
        // Initialize
        data = null;

        // Get the metric
        var exception = TryGetMetric(producer, metricName, out var metric);
        if (exception != null)
        {
            // When the lookup fails the out parameter keeps its initial null, which matches the
            // contract that data is null whenever a failure is returned.
            return exception;
        }

        // Perform the action
        return metric.TryRead(out data);
    }

    /// <summary>
    /// Tries to write a metric of a particular name and data.
    /// </summary>
    /// <param name="producer">
    /// Reference to the Sparkplug producer object.
    /// </param>
    /// <param name="metricName">
    /// Name of the metric.
    /// </param>
    /// <param name="metricData">
    /// The value to be written.
    /// </param>
    /// <returns>
	/// <c>null</c> if there was no failure, or <c>Exception</c> object
    /// with details about the problem.
    /// </returns>
    /// <remarks>
    /// <para>
    /// The operation is successful only if the producer is started, and
    /// the metric can be found in the <see cref="ISparkplugProducer.Metrics"/>
    /// collection.</para>
    /// <para>
    /// The method should never throw an exception; make sure you utilize the returned
    /// failure to determine success.
    /// </para>
    /// </remarks>
    [CanBeNull]
    [ThrowsNothing]
    internal static Exception TryWriteMetricData([JetBrains.Annotations.NotNull] this ISparkplugProducer producer,
        [JetBrains.Annotations.NotNull] string metricName,
        [JetBrains.Annotations.NotNull] SparkplugMetricData metricData)
    {
        // Get the metric
        var exception = TryGetMetric(producer, metricName, out var metric);
        if (exception != null)
        {
            return exception;
        }

        // Check historical
        if (metricData.IsHistorical)
        {
            // Historical data is refused before the type check, so a historical write always gets
            // this error even when its type also differs.
            return SparkplugEngine.CreateWriteHistoricalDataException(metricName);
        }

        // Check that the data type is the same
        if (metricData.DataType != metric.DataType)
        {
            // The incoming data type must equal the metric's declared type exactly; no conversion
            // is tried, and a mismatch is returned as a failure without writing anything.
            return SparkplugEngine.CreateWriteDataTypeMismatchException(metricName, metricData.DataType, metric.DataType);
        }

        // Perform the action
        return metric.TryWrite(metricData);
    }

    /// <summary>
    /// Tries to get a metric (<see cref="SparkplugMetric"/>) of a particular name (string)
    /// from the associated Sparkplug producer object.
    /// </summary>
    /// <param name="producer">
    /// Reference to the Sparkplug producer object.
    /// </param>
    /// <param name="metricName">
    /// Name of the metric.
    /// </param>
    /// <param name="metric">
    /// The metric is returned as the value of this <c>out</c>-parameter.
    /// If failure is returned by this method, it is <c>null</c>.
    /// </param>
    /// <returns>
    /// <c>null</c> if there was no failure, or <c>Exception</c> object
    /// with details about the problem.
    /// </returns>
    [CanBeNull]
    [ThrowsNothing]
    private static Exception TryGetMetric([JetBrains.Annotations.NotNull] this ISparkplugProducer producer, [JetBrains.Annotations.NotNull] string metricName,
        [CanBeNull] out SparkplugMetric metric)
    {
        // Retrieve the metric
        metric = null;
        // Metric names are matched as keys of the Metrics collection, using that collection's own
        // key comparison.
        if (!producer.Metrics.TryGetValue(metricName, out metric))
        {
            return SparkplugEngine.CreateMetricNotFoundException(metricName);
        }

        // Success
        return null;
    }

    /// <summary>
    /// Tries to write data to a metric of a particular name.
    /// </summary>
    /// <param name="producer">
    /// Reference to the Sparkplug producer object.
    /// </param>
    /// <param name="metricName">
    /// Name of the metric.
    /// </param>
    /// <param name="data">
    /// The value to be written.
    /// </param>
    /// <returns>
    /// <c>null</c> if there was no failure, or <c>Exception</c> object
    /// with details about the problem.
    /// </returns>
    [CanBeNull]
    [ThrowsNothing]
    private static Exception TryWriteMetric([JetBrains.Annotations.NotNull] this ISparkplugProducer producer,
        [JetBrains.Annotations.NotNull] string metricName,
        [JetBrains.Annotations.NotNull] SparkplugData data)
    {
        // Get the metric
        var exception = TryGetMetric(producer, metricName, out var metric);
        if (exception != null)
        {
            // The lookup failure is passed on as it is; wrapping it is left to the public callers.
            return exception;
        }

        // Perform the action
        return metric.TryWrite(data);
    }

    /// <summary>
    /// Create an exception representing a failure to connect a data source, together with a message.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    [ThrowsNothing]
    private static Exception CreateDataSourceConnectionFailure(
        [JetBrains.Annotations.NotNull] string message)
    {
        // A wrapper keeps the creation of this exception in one place for both message overloads.
        return SparkplugEngine.CreateCustomDataSourceConnectionFailureException(message);
    }
}
