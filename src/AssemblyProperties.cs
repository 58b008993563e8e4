/// <summary>
/// Holds the branch and version strings as compile-time constants.
/// </summary>
internal static class AssemblyProperties
{
	public const string AssemblyBranch = @"2025.2";
	public const string AssemblyVersion = @"5.83.0.1";
	public const string AssemblyFileVersion = @"5.83.0.1";
}
