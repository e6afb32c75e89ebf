/// <summary>
/// Groups the game's enums as nested types, reached as EnumList.FadeType and the like; the class
/// itself holds no other members.
/// </summary>
public class EnumList
{
	public enum FadeType
	{
		In,
		Out
	}

	public enum NewsType
	{
		Survey,
		News,
		SurveyHome
	}

	public enum IAPType
	{
		KeyShop,
		GemShop,
		BestDealKey,
		BestDealGem,
		WeeklyPack,
		MonthlyPack,
		LimitedOffer,
		EventSale,
		FirstTimeGem,
		/// <summary>
		/// Members are numbered in order from 0, so FirstTimeKey is 9, DoubleGem 10 and DoubleKey
		/// 11; inserting a member earlier shifts every later number.
		/// </summary>
		FirstTimeKey, DoubleGem, DoubleKey
	}

	public enum VarType
	{
		String,
		Int,
		Boolean
    }

    public enum CompareOperator
    {
        Equals,
        NotEquals,
        LessThan,
        GreaterThan,
        LessThanOrEquals,
        GreaterThanOrEquals
    }

    public enum Operator
    {
        Assign,
        Add,
        Subtract,
        Multiply,
        Divide
    }

    public enum QFilter {
        None,
        Book,
        Author,
        Genre
    }

    public enum QRewardType {
        Gem,
        Energy,
        Both
    }
}
