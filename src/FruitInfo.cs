/// <summary>
/// Holds one fruit's index, type and name; type defaults to One.
/// </summary>
public class FruitInfo
{
    public Fruit.FruitIndex _index;
    public Fruit.FruitType _type;
    public string _fruitName;
    public FruitInfo()
    {
        _fruitName = "1111";
        _type = Fruit.FruitType.One;
    }
}
