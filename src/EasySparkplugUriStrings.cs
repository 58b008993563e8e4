using System.Runtime.InteropServices;
using BriviNex.BaseLib.Annotations;

namespace BriviNex.EasySparkplug
{
	/// <summary>
	/// Contains <see cref="string"/> constants representing URIs of interaction plugins.
	/// </summary>
	[ComVisible(false)]
	[ExceptionContractAnnotation(true)]
	public static class EasySparkplugUriStrings
	{
		/// <summary>
		/// These URIs serve as identifiers for the interaction plugins, so changing one breaks
		/// plugin lookup.
		/// </summary>
		public const string ConsoleInteractionPlugin = "http://brivinex.com/Plugins/BaseLib/ConsoleInteraction";
		public const string WindowsFormsInteractionPlugin = "http://brivinex.com/Plugins/BaseLib/WindowsFormsInteraction";
	}
}
