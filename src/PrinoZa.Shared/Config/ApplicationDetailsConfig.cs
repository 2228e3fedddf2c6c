namespace PrinoZa.Shared.Models.Config;

/// <summary>
/// This class is meant to be used to store application details.
/// Those details include but could not be limited to:
///     * What environment the application is running in.
///     * Whether the workspace is production ready.
///     * Version details.
/// </summary>
public record ApplicationDetailsConfig
{
    /// <summary>
    /// Stays null when configuration supplies no value.
    /// </summary>
    public string EnvironmentName { get; set; }
    public string VersionName { get; set; }
    /// <summary>
    /// False unless configuration sets it.
    /// </summary>
    public bool IsProduction { get; set; }
}
