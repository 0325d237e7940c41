/// <summary>
/// JSON shape of the version file: bheemRequiredVersion holds the minimum version string.
/// </summary>
public class BheemVersion: ATDefinition<BheemVersion>
{
    public string bheemRequiredVersion;
}
