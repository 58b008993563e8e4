/*
 * Builds a SparkplugEngineException for each engine failure case by pairing one
 * SparkplugEngineErrorCodes value with a fixed English message. Names, ids or descriptors are
 * concatenated into these messages. Each factory only constructs and returns the exception, and
 * the caller decides whether to throw it, which is why each one is marked MustUseReturnValue. Only
 * the disconnecting, SDK and unexpected-SDK factories attach an inner exception, so the others
 * carry just a code and a message.
 */
using System;
using JetBrains.Annotations;
using BriviNex.BaseLib.Extensions.Internal;

namespace BriviNex.EasySparkplug.Engine.Implementation
{
	internal class SparkplugEngine
	{
		[MustUseReturnValue]
		[NotNull]
		public static SparkplugEngineException CreateApplicationDisconnectedException([NotNull] string reasonDisplayName)
		{
			// The reason text is inserted verbatim and followed by a period, so a display name
			// "Timeout" ends the message with "Reason: Timeout.".
			return new SparkplugEngineException(SparkplugEngineErrorCodes.ApplicationDisconnected,
				"The Sparkplug application has disconnected. Reason: " + reasonDisplayName + ".");
		}

		[MustUseReturnValue]
		[NotNull]
		public static SparkplugEngineException CreateApplicationDisconnectedOrDisconnectingException([CanBeNull] Exception innerException)
		{
			// A null innerException gives the same result as the two-argument constructor, which
			// passes null itself.
			return new SparkplugEngineException(SparkplugEngineErrorCodes.ApplicationDisconnectedOrDisconnecting,
				"The Sparkplug application is disconnecting, or it has disconnected.", innerException);
		}

		[MustUseReturnValue]
		[NotNull]
		public static SparkplugEngineException CreateApplicationNotStartedException()
		{
			return new SparkplugEngineException(SparkplugEngineErrorCodes.ApplicationNotStarted,
				"The Sparkplug application is not started.");
		}

		[MustUseReturnValue]
		[NotNull]
		public static SparkplugEngineException CreateComponentNotConnectedException()
		{
			return new SparkplugEngineException(SparkplugEngineErrorCodes.ComponentNotConnected,
				"The Sparkplug component is not connected.");
		}

		[MustUseReturnValue]
		[NotNull]
		public static SparkplugEngineException CreateCustomDataSourceConnectionFailureException([NotNull] string message)
		{
			// The caller's message is used unchanged, with no prefix added.
			return new SparkplugEngineException(SparkplugEngineErrorCodes.CustomDataSourceConnectionFailure, message);
		}

		[MustUseReturnValue]
		[NotNull]
		public static SparkplugEngineException CreateMetricNotFoundException([NotNull] string metricName)
		{
			// The metric name is placed as is between double quotes, with no escaping of its
			// content.
			return new SparkplugEngineException(SparkplugEngineErrorCodes.MetricNotFound,
				"Sparkplug metric \"" + metricName + "\" not found.");
		}

		[MustUseReturnValue]
		[NotNull]
		public static SparkplugEngineException CreateEdgeNodeNotStartedException()
		{
			return new SparkplugEngineException(SparkplugEngineErrorCodes.EdgeNodeNotStarted,
				"The Sparkplug edge node is not started.");
		}

		[MustUseReturnValue]
		[NotNull]
		public static SparkplugEngineException CreateExceptionFromSdkException([NotNull] string name,
			[NotNull] Exception innerException)
		{
			// Because of the ?. operator, a null Message yields a null string, which the
			// concatenation below treats as empty.
			string errorId = innerException.GetErrorId();
			string firstLineOfMessage = innerException.Message?.FirstLine();
			// The whole inner exception is still attached, so its full message and stack trace
			// remain reachable through InnerException.
			return new SparkplugEngineException(SparkplugEngineErrorCodes.ExceptionFromSdk,
				"Sparkplug SDK error (" + errorId + ") in '" + name + "'. " + firstLineOfMessage,
				innerException);
		}

		[MustUseReturnValue]
		[NotNull]
		public static SparkplugEngineException CreateDeviceNotFoundException([NotNull] string deviceName)
		{
			return new SparkplugEngineException(SparkplugEngineErrorCodes.DeviceNotFound,
				"Sparkplug device \"" + deviceName + "\" not found.");
		}

		[MustUseReturnValue]
		[NotNull]
		public static SparkplugEngineException CreateMetricNotReadableException([NotNull] string metricName)
		{
			return new SparkplugEngineException(SparkplugEngineErrorCodes.MetricNotReadable,
				"Attempt to read from Sparkplug metric \"" + metricName + "\" that is not readable.");
		}

		[MustUseReturnValue]
		[NotNull]
		public static SparkplugEngineException CreateMetricNotWritableException([NotNull] string metricName)
		{
			return new SparkplugEngineException(SparkplugEngineErrorCodes.MetricNotWritable,
				"Attempt to write to Sparkplug metric \"" + metricName + "\" that is not writable.");
		}

		[MustUseReturnValue]
		[NotNull]
		public static SparkplugEngineException CreateSystemConnectionDescriptorMismatchException([NotNull] string systemId)
		{
			// The message names only the system id, not either of the two descriptors.
			return new SparkplugEngineException(SparkplugEngineErrorCodes.SystemConnectionDescriptorMismatch,
				"Found Sparkplug system with system Id \"" + systemId + "\", but the connection descriptor of the system is different from the requested connection descriptor.");
		}

		[MustUseReturnValue]
		[NotNull]
		public static SparkplugEngineException CreateSystemNotFoundByConnectionDescriptorException([NotNull] SparkplugConnectionDescriptor connectionDescriptor,
			SparkplugVersions sparkplugVersion)
		{
			// Interpolation calls ToString on the descriptor and on the SparkplugVersions value,
			// so the enum's member name appears in the message.
			return new SparkplugEngineException(SparkplugEngineErrorCodes.SystemNotFoundByConnectionDescriptor,
				$"Sparkplug system with connection descriptor \"{connectionDescriptor}\" and Sparkplug version '{sparkplugVersion}' not found in Sparkplug infrastructure, and auto-creation of systems is not enabled.");
		}

		[MustUseReturnValue]
		[NotNull]
		public static SparkplugEngineException CreateSystemNotFoundBySystemIdException([NotNull] string systemId)
		{
			return new SparkplugEngineException(SparkplugEngineErrorCodes.SystemNotFoundBySystemId,
				"Sparkplug system with system Id \"" + systemId + "\" not found in Sparkplug infrastructure, and auto-creation of systems is not enabled.");
		}

		[MustUseReturnValue]
		[NotNull]
		public static SparkplugEngineException CreateUnexpectedSdkExceptionException([NotNull] Exception innerException)
		{
			// Only the runtime type of the inner exception goes into the message, for example
			// "(System.InvalidOperationException)"; its own message stays on the inner exception.
			return new SparkplugEngineException(SparkplugEngineErrorCodes.UnexpectedSdkException,
				$"UNEXPECTED SPARKPLUG SDK EXCEPTION ({innerException.GetType()}).", innerException);
		}

		[MustUseReturnValue]
		[NotNull]
		public static SparkplugEngineException CreateMetricWriteFailureException([NotNull] string metricName)
		{
			return new SparkplugEngineException(SparkplugEngineErrorCodes.MetricWriteFailure,
				"Generic failure writing to Sparkplug metric \"" + metricName + "\".");
		}

		[MustUseReturnValue]
		[NotNull]
		public static SparkplugEngineException CreateWriteDataTypeMismatchException([NotNull] string metricName,
			SparkplugDataType writeDataType, SparkplugDataType metricDataType)
		{
			// Both data types are rendered by interpolation, with the attempted write type first
			// and the metric's own type last.
			return new SparkplugEngineException(SparkplugEngineErrorCodes.WriteDataTypeMismatch,
				$"Data type mismatch writing '{writeDataType}' to Sparkplug metric \"{metricName}\" with data type '{metricDataType}'.");
		}

		[MustUseReturnValue]
		[NotNull]
		public static SparkplugEngineException CreateWriteHistoricalDataException([NotNull] string metricName)
		{
			// As with the other metric factories, the name is quoted and no inner exception is
			// attached.
			return new SparkplugEngineException(SparkplugEngineErrorCodes.WriteHistoricalData,
				"Attempt to write historical data to Sparkplug metric \"" + metricName + "\".");
		}
	}
}
