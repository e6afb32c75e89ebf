using System.Collections.Generic;

/// <summary>
/// When the player first logged in on this device and how much energy was used on each day since,
/// for the days not yet reported.
/// </summary>
public class EnergyHistory
{
    /// <summary>
    /// UTC time of the first login, written in the sortable format, read with Convert.ToDateTime.
    /// </summary>
    public string FirstLogin;

    /// <summary>
    /// Energy used, by day number since FirstLogin (0 is the day of the first login).
    /// </summary>
    public Dictionary<int, int> UsedEnergy = new Dictionary<int, int>();
}
