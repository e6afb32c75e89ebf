/// <summary>
/// Command holding a single delay value as a float.
/// </summary>
public class Wait : Command
{
	public float Delay;
}
