/// <summary>
/// The Sunshine lolly menu slots of the juice's ingredients, the slots the other steps leave free.
/// </summary>
public static class SunshineJuiceIngredients
{
    public const int OrangeJuice = 2;
    public const int HalfACupOfSugar = 3;
    public const int TwoDropsOfLemon = 5;
}
