/*
 * Selects whether simulated purchases always succeed (0) or always fail (1).
 */
namespace Renvetra.Framework.Purchasing.Config
{

	public enum SimulationMode
	{
		AlwaysSuccess = 0,
		AlwaysFail = 1
	}
}
