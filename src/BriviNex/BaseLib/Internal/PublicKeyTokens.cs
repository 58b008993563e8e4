/*
 * Holds the two public key token strings used in the AssemblyNames entries.
 */
namespace BriviNex.BaseLib.Internal;

internal static class PublicKeyTokens
{
	public const string BriviNex2004 = "6faddca41dacb409";
	public const string BriviNexTest2018 = "c45dd07c296c13ff";
}
