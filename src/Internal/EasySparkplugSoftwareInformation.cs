using System.Collections.Generic;
using System.Reflection;
using JetBrains.Annotations;
using BriviNex.BaseLib.Collections.Generic.Extensions;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Internal;
using BriviNex.BaseLib.IO.Extensions;

namespace BriviNex.EasySparkplug.Internal
{
	/// <summary>
	/// Provides software information (overview, licenses, notices).
	/// </summary>
	[global::System.CLSCompliant(false)]
	[global::System.Runtime.InteropServices.ComVisible(false)]
	public sealed class EasySparkplugSoftwareInformation : SoftwareInformation
	{
		/// <summary>
		/// Creates an instance of the class.
		/// </summary>
		/// <param name="assembly">The assembly containing the license files.</param>
		public EasySparkplugSoftwareInformation([NotNull] Assembly assembly) :
			base(Always.PassThroughNonNull(assembly, nameof(assembly)))
		{
		}

		/// <summary>
		/// Returns a sequence containing notices (licenses, copyrights), excluding those that have been scanned already.
		/// </summary>
		public override IEnumerable<string> GetNotices(ISet<object> artifactsScanned)
		{
			// Checks the set and, by the method name, its elements for null before the first
			// notice is yielded.
			Always.RequiresAllNotNull(artifactsScanned, nameof(artifactsScanned));

			// Notice for this software itself...
			foreach (string notice in base.GetNotices(artifactsScanned))
				yield return notice;

			// Notice for SparkplugNet...
			yield return "SparkplugNet (MIT License)\n\n" + Assembly.GetManifestResourceStream(typeof(EasySparkplugSoftwareInformation), "LegalNotice-SparkplugNet.txt").ReadToString();
		}

		/// <summary>
		/// Returns a list of assembly fully qualified names that this assembly depends on, for which NOTICE file should be scanned.
		/// </summary>
		protected override IEnumerable<string> GetReferencedAssemblyNames()
		{
			// Adds one more assembly whose notice file is scanned beside those the base class
			// lists.
			return
				base.GetReferencedAssemblyNames().AppendOne(
					"BriviNex.MqttNet");
		}
	}
}
