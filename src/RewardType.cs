/// <summary>
/// What a rewarded video gives. The gift boxes 1 to 3 are rewards 0 to 2 (the box index minus one).
/// </summary>
public static class RewardType
{
    public const uint FREE_COIN_1to1 = 3;
}
