using System;
using JetBrains.Annotations;   // Resharper
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.EasySparkplug.OperationModel;

namespace BriviNex.EasySparkplug;

/// <summary>
/// Extension methods on the <see cref="IEasySparkplugEdgeNode"/> interface.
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
// ReSharper disable RedundantJumpStatement
[ExceptionContractAnnotation(true)]
public static class IEasySparkplugEdgeNodeExtension
{
    /// <summary>
    /// Ensures that the specified Sparkplug edge node is started.
    /// </summary>
    /// <param name="edgeNode">
    /// The Sparkplug edge node.
    /// </param>
    /// <returns>
    /// <paramref name="edgeNode"/> is returned as the return value of this method.
    /// This facilitates <i>fluent style</i> of programming.
    /// </returns>
    [JetBrains.Annotations.NotNull]
    [Throws(typeof(global::System.ArgumentNullException))]
    public static IEasySparkplugEdgeNode AsStarted([JetBrains.Annotations.NotNull] this IEasySparkplugEdgeNode edgeNode)
    {
        Always.RequiresNotNull(edgeNode, nameof(edgeNode));
        // Start is called only when the node is not already started, so calling AsStarted on a
        // running node does nothing and has no side effect.
        if (!edgeNode.IsStarted)
        {
            edgeNode.Start();
        }

        // Returning the same instance lets a call chain continue, so AsStarted and AsStopped can
        // be put in front of other calls on the node.
        return edgeNode;
    }

    /// <summary>
    /// Ensures that the specified Sparkplug edge node is stopped.
    /// </summary>
    /// <param name="edgeNode">
    /// The Sparkplug edge node.
    /// </param>
    /// <returns>
    /// <paramref name="edgeNode"/> is returned as the return value of this method.
    /// This facilitates <i>fluent style</i> of programming.
    /// </returns>
    [JetBrains.Annotations.NotNull]
    [Throws(typeof(global::System.ArgumentNullException))]
    public static IEasySparkplugEdgeNode AsStopped([JetBrains.Annotations.NotNull] this IEasySparkplugEdgeNode edgeNode)
    {
        Always.RequiresNotNull(edgeNode, nameof(edgeNode));
        // Stop is called only when the node reports it is started, so calling AsStopped twice or
        // on a node that never ran does nothing.
        if (edgeNode.IsStarted)
        {
            edgeNode.Stop();
        }

        return edgeNode;
    }

    /// <summary>
    /// Gets a device of by its name, or throws if not found.
    /// </summary>
    /// <param name="edgeNode">
    /// Reference to the Sparkplug edge node object.
    /// </param>
    /// <param name="deviceName">
    /// Name of the device.
    /// </param>
    /// <returns>
    /// The device is successfully returned by this method.
    /// </returns>
    /// <exception cref="SparkplugException">
    /// <paramref name="deviceName"/> could not be found.
    /// </exception>
    [JetBrains.Annotations.NotNull]
    [Throws(typeof(global::System.ArgumentNullException))]
    public static SparkplugDevice GetDevice([JetBrains.Annotations.NotNull] this IEasySparkplugEdgeNode edgeNode,
        [JetBrains.Annotations.NotNull] string deviceName)
    {
        Always.RequiresNotNull(edgeNode, nameof(edgeNode));
        Always.RequiresNotNull(deviceName, nameof(deviceName));

        // Wrap and throw
        var exception = TryGetDevice(edgeNode, deviceName, out var device);
        if (exception != null)
        {
            // The failure from the Try method comes back as a plain Exception; it is wrapped in a
            // SparkplugException here so that callers of the public method deal with one exception
            // type for a missing device.
            throw SparkplugException.Create(exception);
        }

        // Return
        return device;
    }

    /// <summary>
    /// Tries to get a device (<see cref="SparkplugDevice"/>) by its name (string) from the
    /// associated Sparkplug edge node object.
    /// </summary>
    /// <param name="edgeNode">
    /// Reference to the Sparkplug edge node object.
    /// </param>
    /// <param name="deviceName">
    /// Name of the device.
    /// </param>
    /// <param name="device">
    /// The device is returned as the value of this <c>out</c>-parameter.
    /// If failure is returned by this method, it is <c>null</c>.
    /// </param>
    /// <returns>
    /// <c>null</c> if there was no failure, or <c>Exception</c> object
    /// with details about the problem.
    /// </returns>
    [CanBeNull]
    [ThrowsNothing]
    private static Exception TryGetDevice([JetBrains.Annotations.NotNull] this IEasySparkplugEdgeNode edgeNode,
        [JetBrains.Annotations.NotNull] string deviceName, [CanBeNull] out SparkplugDevice device)
    {
        device = null;
        // A lookup miss is returned rather than thrown, keeping this method free of throws as its
        // attribute declares; the out value stays null in that case.
        if (!edgeNode.Devices.TryGetValue(deviceName, out device))
        {
            // This is the only failure path: the device name is not a key in the Devices
            // collection of the node. No null check is made here, since both public callers
            // validate their arguments first.
            return Engine.Implementation.SparkplugEngine.CreateDeviceNotFoundException(deviceName);
        }

        return null;
    }
}
