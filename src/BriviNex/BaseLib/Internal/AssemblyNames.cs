/*
 * Keeps full assembly display names as string constants, so other code can name an assembly
 * through one constant instead of repeating the version and token text. Each entry pairs a simple
 * name with the same version, neutral culture and one of the two tokens in PublicKeyTokens, so a
 * version change means editing every entry.
 */
namespace BriviNex.BaseLib.Internal;

internal static class AssemblyNames
{
	/// <summary>
	/// RealmPrefix is empty, so prepending it leaves a name unchanged, while VSRealmPrefix adds
	/// "VS-".
	/// </summary>
	public const string VSRealmPrefix = "VS-";
	public const string RealmPrefix = "";
	public const string BaseLib = "BriviNex.BaseLib, Version=5.83.0.1, Culture=neutral, PublicKeyToken=6faddca41dacb409";
	public const string BaseLibComponents = "BriviNex.BaseLibComponents, Version=5.83.0.1, Culture=neutral, PublicKeyToken=6faddca41dacb409";
	public const string BaseLibFactory = "BriviNex.BaseLibFactory, Version=5.83.0.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff";
	public const string BaseLibForms = "BriviNex.BaseLibForms, Version=5.83.0.1, Culture=neutral, PublicKeyToken=6faddca41dacb409";
	public const string BaseLibPresentation = "BriviNex.BaseLibPresentation, Version=5.83.0.1, Culture=neutral, PublicKeyToken=6faddca41dacb409";
	public const string BaseLibVS = "BriviNex.BaseLibVS, Version=5.83.0.1, Culture=neutral, PublicKeyToken=6faddca41dacb409";
	public const string MqttNet = "BriviNex.MqttNet, Version=5.83.0.1, Culture=neutral, PublicKeyToken=6faddca41dacb409";
	public const string Pcap = "BriviNex.Pcap, Version=5.83.0.1, Culture=neutral, PublicKeyToken=6faddca41dacb409";
	public const string UnitTestLib = "BriviNex.UnitTestLib, Version=5.83.0.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff";

	/// <summary>
	/// Holds unprefixed names for three of the assemblies; because RealmPrefix is empty, they equal
	/// the outer constants of the same name.
	/// </summary>
	public static class NoRealm
	{
		public const string BaseLib = "BriviNex.BaseLib, Version=5.83.0.1, Culture=neutral, PublicKeyToken=6faddca41dacb409";
		public const string BaseLibComponents = "BriviNex.BaseLibComponents, Version=5.83.0.1, Culture=neutral, PublicKeyToken=6faddca41dacb409";
		public const string BaseLibForms = "BriviNex.BaseLibForms, Version=5.83.0.1, Culture=neutral, PublicKeyToken=6faddca41dacb409";
	}
}
