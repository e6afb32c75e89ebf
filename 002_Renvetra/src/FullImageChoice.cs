/// <summary>
/// ImageChoice subtype whose empty constructor adds no fields or behaviour.
/// </summary>
public class FullImageChoice : ImageChoice {
    public FullImageChoice()
    {
	}
}
