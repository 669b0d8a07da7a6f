/*
 * A single shared instance, created on first use, holds fixed lookup tables. The private
 * constructor fills every table once and getters read them by index. The tables cover fruit
 * records, decoration folders, sprinkle image names, pen colours, yogurt and rainbow item tables,
 * scene names and voice clip paths. One mutable slot keeps a previous scene name. Helpers capture
 * a camera region into a Texture2D, create, read and delete text files under a directory, build a
 * streaming-assets URL, and instantiate the RateUs, MiniStore and Store prefabs from Resources
 * under a parent. No getter checks its index, so callers must stay inside each table's length.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

/// <summary>
/// 公有属性
/// </summary>
public class CommonDef
{
    /// <summary>
    /// Stays null until GetInstance first runs; nothing in this class resets it afterwards, so the
    /// same object serves the whole run.
    /// </summary>
    static CommonDef _ins = null;
    /// <summary>
    /// Twelve FruitInfo records that getFruitInfoByIndex looks up by array position.
    /// </summary>
    private FruitInfo[] fInfo;
    /// <summary>
    /// Index 0 gives "on" and index 1 gives "off"; any other state number passed to
    /// getIceBoxStateStringByState throws.
    /// </summary>
    private string[] iceBoxState;
    /// <summary>
    /// One folder per decoration kind, in the same order as CommonScrollBar.DecorateType
    /// (sprinkles, candies, fruits, syrup, spoon), so DecorateItem can index it with the cast enum
    /// value; DecorateType.none casts to 5 and falls outside the five entries.
    /// </summary>
    private string[] _decorateFilePath;
    /// <summary>
    /// Twenty-nine sprinkle image names, indices 0 to 28; DecorateItem puts the sprinkles folder
    /// before each name and ".png" after it.
    /// </summary>
    private string[] _sprinklesIconPath;
    private Color[] _penColor;
    /// <summary>
    /// Index i in _fruitNameForYogurt, _fruitTypeForYogurt and _prefabNameForYogurt describes the
    /// same entry, so the three ten-item tables must be edited together; e.g. index 4 gives "4_",
    /// Two and "kiwi1".
    /// </summary>
    private string[] _fruitNameForYogurt;
    private string[] _prefabNameForYogurt;
    public enum FruitTypeForYogurt
    {
        One,
        Two,
        Three,

    }
    private FruitTypeForYogurt[] _fruitTypeForYogurt;
    /// <summary>
    /// _fruitIconPath, _fruitForRainbow and _fruitTypeForRainbow are parallel twelve-entry tables;
    /// e.g. index 0 gives icon "banana", image "banana_cut" and type 2.
    /// </summary>
    private string[] _fruitIconPath;
    private string[] _fruitForRainbow;
    private int[] _fruitTypeForRainbow;
    /// <summary>
    /// Five scene names, read through getSceneName with indices 0 to 4.
    /// </summary>
    private string[] _sceneName;
    private string[] _chooseVoicePath;
    /// <summary>
    /// The only value changed after construction; it is null until setPreSceneName is first called,
    /// and because the instance is static it outlasts scene loads.
    /// </summary>
    private string _preSceneName;

    /// <summary>
    /// 构造函数
    /// </summary>
    CommonDef()
    {
        // Filled in the order watermelon, strawberry, … apple; getFruitInfoByIndex uses this array
        // position, not the numeric value of FruitIndex.
        fInfo = new FruitInfo[12];
        fInfo[0] = new FruitInfo();
        fInfo[0]._index = Fruit.FruitIndex.watermelon;
        fInfo[0]._type = Fruit.FruitType.Three;
        fInfo[0]._fruitName = "watermelon";
        fInfo[1] = new FruitInfo();
        fInfo[1]._index = Fruit.FruitIndex.strawberry;
        fInfo[1]._type = Fruit.FruitType.One;
        fInfo[1]._fruitName = "strawberry";
        fInfo[2] = new FruitInfo();
        fInfo[2]._index = Fruit.FruitIndex.raspberry;
        fInfo[2]._type = Fruit.FruitType.One;
        fInfo[2]._fruitName = "raspberry";
        fInfo[3] = new FruitInfo();
        fInfo[3]._index = Fruit.FruitIndex.pineapple;
        fInfo[3]._type = Fruit.FruitType.Three;
        fInfo[3]._fruitName = "pineapple";
        fInfo[4] = new FruitInfo();
        fInfo[4]._index = Fruit.FruitIndex.orange;
        fInfo[4]._type = Fruit.FruitType.Three;
        fInfo[4]._fruitName = "orange";
        fInfo[5] = new FruitInfo();
        fInfo[5]._index = Fruit.FruitIndex.lime;
        fInfo[5]._type = Fruit.FruitType.Three;
        fInfo[5]._fruitName = "lime";
        fInfo[6] = new FruitInfo();
        fInfo[6]._index = Fruit.FruitIndex.lemon;
        fInfo[6]._type = Fruit.FruitType.Three;
        fInfo[6]._fruitName = "lemon";
        fInfo[7] = new FruitInfo();
        fInfo[7]._index = Fruit.FruitIndex.kiwi;
        fInfo[7]._type = Fruit.FruitType.Three;
        fInfo[7]._fruitName = "kiwi";
        fInfo[8] = new FruitInfo();
        fInfo[8]._index = Fruit.FruitIndex.grape;
        fInfo[8]._type = Fruit.FruitType.One;
        fInfo[8]._fruitName = "grape";
        fInfo[9] = new FruitInfo();
        fInfo[9]._index = Fruit.FruitIndex.blueberry;
        fInfo[9]._type = Fruit.FruitType.One;
        fInfo[9]._fruitName = "blueberry";
        fInfo[10] = new FruitInfo();
        fInfo[10]._index = Fruit.FruitIndex.banana;
        fInfo[10]._type = Fruit.FruitType.Three;
        fInfo[10]._fruitName = "banana";
        fInfo[11] = new FruitInfo();
        fInfo[11]._index = Fruit.FruitIndex.apple;
        fInfo[11]._type = Fruit.FruitType.Three;
        fInfo[11]._fruitName = "apple";

        iceBoxState = new string[2];
        iceBoxState[0] = "on";
        iceBoxState[1] = "off";

        _decorateFilePath = new string[5];
        _decorateFilePath[0] = "dec_game/sprinkles";
        _decorateFilePath[1] = "dec_game/candy";
        _decorateFilePath[2] = "dec_game/fruit";
        _decorateFilePath[3] = "dec_game/syrup";
        _decorateFilePath[4] = "dec_game/spoon";

        _sprinklesIconPath = new string[29];
        _sprinklesIconPath[0] = "sprinkles1_1";
        _sprinklesIconPath[1] = "sprinkles1_2";
        _sprinklesIconPath[2] = "sprinkles2_1";
        _sprinklesIconPath[3] = "sprinkles2_2";
        _sprinklesIconPath[4] = "sprinkles3";
        _sprinklesIconPath[5] = "sprinkles4_1";
        _sprinklesIconPath[6] = "sprinkles4_2";
        _sprinklesIconPath[7] = "sprinkles5";
        _sprinklesIconPath[8] = "sprinkles6_1";
        _sprinklesIconPath[9] = "sprinkles6_2";
        _sprinklesIconPath[10] = "sprinkles7_1";
        _sprinklesIconPath[11] = "sprinkles7_2";
        _sprinklesIconPath[12] = "sprinkles8";
        _sprinklesIconPath[13] = "sprinkles9_1";
        _sprinklesIconPath[14] = "sprinkles9_2";
        _sprinklesIconPath[15] = "sprinkles9_3";
        _sprinklesIconPath[16] = "sprinkles10_1";
        _sprinklesIconPath[17] = "sprinkles10_2";
        _sprinklesIconPath[18] = "sprinkles11_1";
        _sprinklesIconPath[19] = "sprinkles11_2";
        _sprinklesIconPath[20] = "sprinkles12_1";
        _sprinklesIconPath[21] = "sprinkles12_2";
        _sprinklesIconPath[22] = "sprinkles13_1";
        _sprinklesIconPath[23] = "sprinkles13_2";
        _sprinklesIconPath[24] = "sprinkles13_3";
        _sprinklesIconPath[25] = "sprinkles14";
        _sprinklesIconPath[26] = "sprinkles15_1";
        _sprinklesIconPath[27] = "sprinkles15_2";
        _sprinklesIconPath[28] = "sprinkles15_3";

        _penColor = new Color[12];
        // Channels are written on the 0–255 scale and divided by 255f to reach Unity's 0–1 range,
        // e.g. 115/255f ≈ 0.451; alpha is 1 in every entry.
        _penColor[0] = new Color(115/255f,45/255f,35/255f,1f);
        _penColor[1] = new Color(137/255f, 49/255f, 32/255f, 1f);
        _penColor[2] = new Color(255/255f,141/255f,191/255f,1f);
        _penColor[3] = new Color(142/255f, 255/255f, 121/255f, 1f);
        _penColor[4] = new Color(175/255f, 255/255f, 115/255f, 1f);
        _penColor[5] = new Color(241/255f, 127/255f, 1f, 1f);
        _penColor[6] = new Color(211/255f, 127/255f, 1f, 1f);
        _penColor[7] = new Color(1f, 232/255f, 51/255f, 1f);
        _penColor[8] = new Color(1f, 249/255f, 180/255f, 1f);
        _penColor[9] = new Color(1f, 136/255f, 65/255f, 1f);
        _penColor[10] = new Color(108/255f, 193/255f, 1f, 1f);
        _penColor[11] = new Color(111/255f, 1f, 246/255f, 1f);

        _fruitNameForYogurt = new string[10];
        _fruitNameForYogurt[0] = "0_";
        _fruitNameForYogurt[1] = "1_";
        _fruitNameForYogurt[2] = "2_";
        _fruitNameForYogurt[3] = "3_";
        _fruitNameForYogurt[4] = "4_";
        _fruitNameForYogurt[5] = "5_";
        _fruitNameForYogurt[6] = "6_";
        _fruitNameForYogurt[7] = "7_";
        _fruitNameForYogurt[8] = "8_";
        _fruitNameForYogurt[9] = "9_";

        _fruitTypeForYogurt = new FruitTypeForYogurt[10];
        _fruitTypeForYogurt[0] = FruitTypeForYogurt.One;
        _fruitTypeForYogurt[1] = FruitTypeForYogurt.Three;
        _fruitTypeForYogurt[2] = FruitTypeForYogurt.One;
        _fruitTypeForYogurt[3] = FruitTypeForYogurt.One;
        _fruitTypeForYogurt[4] = FruitTypeForYogurt.Two;
        _fruitTypeForYogurt[5] = FruitTypeForYogurt.Two;
        _fruitTypeForYogurt[6] = FruitTypeForYogurt.Two;
        _fruitTypeForYogurt[7] = FruitTypeForYogurt.One;
        _fruitTypeForYogurt[8] = FruitTypeForYogurt.Three;
        _fruitTypeForYogurt[9] = FruitTypeForYogurt.One;

        _prefabNameForYogurt = new string[10];
        _prefabNameForYogurt[0] = "strawberry1";
        _prefabNameForYogurt[1] = "banana1";
        _prefabNameForYogurt[2] = "blueberry1";
        _prefabNameForYogurt[3] = "grape1";
        _prefabNameForYogurt[4] = "kiwi1";
        _prefabNameForYogurt[5] = "leaf";
        _prefabNameForYogurt[6] = "leaf1";
        _prefabNameForYogurt[7] = "berry";
        _prefabNameForYogurt[8] = "orange1";
        _prefabNameForYogurt[9] = "berry1";


        _fruitIconPath = new string[12];
        _fruitIconPath[0] = "banana";
        _fruitIconPath[1] = "blueberry";
        _fruitIconPath[2] = "green_apple";
        _fruitIconPath[3] = "kiwi";
        _fruitIconPath[4] = "mango";
        _fruitIconPath[5] = "raspberry";
        _fruitIconPath[6] = "strawberry";
        _fruitIconPath[7] = "vegetable0";
        _fruitIconPath[8] = "vegetable6";
        _fruitIconPath[9] = "vegetable7";
        _fruitIconPath[10] = "vegetable8";
        _fruitIconPath[11] = "watermelon";

        _fruitForRainbow = new string[12];
        _fruitForRainbow[0] = "banana_cut";
        _fruitForRainbow[1] = "blueberry_cut";
        _fruitForRainbow[2] = "green_apple_cut";
        _fruitForRainbow[3] = "kiwi_cut";
        _fruitForRainbow[4] = "mango_cut";
        _fruitForRainbow[5] = "cut_raspberry";
        _fruitForRainbow[6] = "strawberry_cut";
        _fruitForRainbow[7] = "vegetable0_";
        _fruitForRainbow[8] = "vegetable6_";
        _fruitForRainbow[9] = "vegetable7_";
        _fruitForRainbow[10] = "vegetable8_";
        _fruitForRainbow[11] = "watermelon_cut";

        // Rainbow types are plain ints; the table only uses 0, 1 and 2.
        _fruitTypeForRainbow = new int[12];
        _fruitTypeForRainbow[0] = 2;
        _fruitTypeForRainbow[1] = 0;
        _fruitTypeForRainbow[2] = 1;
        _fruitTypeForRainbow[3] = 1;
        _fruitTypeForRainbow[4] = 1;
        _fruitTypeForRainbow[5] = 0;
        _fruitTypeForRainbow[6] = 0;
        _fruitTypeForRainbow[7] = 1;
        _fruitTypeForRainbow[8] = 1;
        _fruitTypeForRainbow[9] = 1;
        _fruitTypeForRainbow[10] = 1;
        _fruitTypeForRainbow[11] = 1;

        _sceneName = new string[5];
        _sceneName[0] = "SunshineLollyScene";
        _sceneName[1] = "FruityIceLollyPenScene";
        _sceneName[2] = "FruityNeapolitanLollyLoafScene";
        _sceneName[3] = "YogurtScene";
        _sceneName[4] = "RainbowPopsicleScene";

        // Paths mix the VO and Sounds folders; getChoiceVoicePath accepts indices 0 to 9.
        _chooseVoicePath = new string[10];
        _chooseVoicePath[0] = "VO/Great choice";
        _chooseVoicePath[1] = "VO/Great";
        _chooseVoicePath[2] = "VO/Nice";
        _chooseVoicePath[3] = "Sounds/Kids Laughing 2";
        _chooseVoicePath[4] = "Sounds/Kids Laughing 3";
        _chooseVoicePath[5] = "VO/Fabulous";
        _chooseVoicePath[6] = "VO/Good";
        _chooseVoicePath[7] = "VO/Delicious";
        _chooseVoicePath[8] = "VO/Yummy";
        _chooseVoicePath[9] = "VO/Sweet";
    }

    /// <summary>
    /// Builds the instance on the first call and returns that same object on every later call, so
    /// all tables are filled only once.
    /// </summary>
    public static CommonDef GetInstance()
    {
        if (_ins == null)
        {
            _ins = new CommonDef();
        }
        return _ins;
    }

    public string getPreSceneName()
    {
        return _preSceneName;
    }

    public void setPreSceneName(string name)
    {
        _preSceneName = name;
    }

    /// <summary>
    /// Like every getter below, this reads the array directly with no range check, so an index
    /// outside the table throws IndexOutOfRangeException.
    /// </summary>
    public string getChoiceVoicePath(int index)
    {
        return _chooseVoicePath[index];
    }
    public string getSceneName(int index)
    {
        return _sceneName[index];
    }

    public string getFruitForRainbowPath(int index)
    {
        return _fruitForRainbow[index];
    }

    public int getFruitForRainbowType(int index)
    {
        return _fruitTypeForRainbow[index];
    }

    public string getFruitIconPathByIndex(int index)
    {
        return _fruitIconPath[index];
    }

    public Color getColorByChocolateIndex(int index)
    {
        return _penColor[index];
    }

    /// <summary>
    /// Returns the stored FruitInfo object itself rather than a copy, so a caller's change to its
    /// fields is seen by every later lookup.
    /// </summary>
    public FruitInfo getFruitInfoByIndex(int index)
    {
        return fInfo[index];
    }

    public string getIceBoxStateStringByState(int index)
    {
        return iceBoxState[index];
    }

    public string getSprinklesIconPath(int index)
    {
        return _sprinklesIconPath[index];
    }

    public string getDecorateFilePath(int index)
    {
        return _decorateFilePath[index];
    }

    public FruitTypeForYogurt getFruitTypeByindex(int index)
    {
        return _fruitTypeForYogurt[index];
    }
    public string getPrefabeNameByIndex(int index)
    {
        return _prefabNameForYogurt[index];
    }
    public string getFruitNameByIndex(int index)
    {
        return _fruitNameForYogurt[index];
    }

    /// <summary>
    /// 截取包含多张相片的图片
    /// </summary>
    /// <param name="camera"></param>
    /// <param name="rect"></param>
    /// <returns></returns>
    public Texture2D CaptureCamera(Camera camera, Rect rect)
    {
        // 创建一个RenderTexture对象
        RenderTexture rt = new RenderTexture((int)rect.xMax, (int)rect.yMax, 0);
        // 临时设置相关相机的targetTexture为rt, 并手动渲染相关相机
        camera.targetTexture = rt;

        camera.Render();
        camera.Render();

        // 激活这个rt, 并从中中读取像素。 
        RenderTexture.active = rt;
        // rt is sized to rect.xMax by rect.yMax so that the region read at rect's offset lies
        // inside it, while the result is only rect.width by rect.height; e.g. rect (10, 20, 100,
        // 50) gives a 110×70 rt and a 100×50 texture. RGB24 keeps no alpha.
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(rect, 0, 0);// 注：这个时候，它是从RenderTexture.active中读取像素
        // Apply uploads the pixels that ReadPixels wrote on the CPU side; without it the texture
        // would be drawn with its old contents.
        screenShot.Apply();

        // 重置相关参数，以使用camera继续在屏幕上显示
        UnityEngine.Object.Destroy(rt);
        camera.targetTexture = null;
        //ps: 如果camera有指定要渲染的纹理，那么下面这个语句可以省略
        RenderTexture.active = null;

        // No reference to the texture is kept here, so the caller owns it.
        return screenShot;
    }

    public string getLocalInfoFileName()
    {
        return "localInfo.txt";
    }

    public string getSteamingAssetsPath()
    {
        return "jar:file://" + Application.dataPath + "!/assets/";
    }
    /// <summary>
    /// 文件创建
    /// </summary>
    /// <param name="path"></param>
    /// <param name="name"></param>
    /// <param name="info"></param>
    public void CreateFile(string path, string name, string info)
    {
        StreamWriter sw;
        // CreateFile, LoadFile and DeleteFile join path and name the same way, so one path/name
        // pair addresses one file in all three.
        FileInfo file = new FileInfo(path + "//" + name);

        // CreateText creates the file or overwrites an existing one; if the directory does not
        // exist, it throws.
        sw = file.CreateText();
        // WriteLine adds a line terminator, so LoadFile on a one-line info returns a one-element
        // list; info that contains newlines comes back as several elements.
        sw.WriteLine(info);
        sw.Close();
        sw.Dispose();
    }

    /// <summary>
    /// 文件读取
    /// </summary>
    /// <param name="path"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public ArrayList LoadFile(string path, string name)
    {
        StreamReader sr = null;

        try
        {
            // Any failure to open, such as a missing file, becomes a null return rather than an
            // exception, so callers must check for null; an existing empty file yields an empty
            // list.
            sr = File.OpenText(path + "//" + name);
        }
        catch (Exception)
        {
            return null;
        }

        string line;
        ArrayList arrayList = new ArrayList();
        // ReadLine returns null at end of file; each list element is one line without its
        // terminator.
        while ((line = sr.ReadLine()) != null)
        {
            arrayList.Add(line);
        }
        sr.Close();
        sr.Dispose();
        return arrayList;
    }

    /// <summary>
    /// 文件删除
    /// </summary>
    /// <param name="path"></param>
    /// <param name="name"></param>
    public void DeleteFile(string path, string name)
    {
        // File.Delete does nothing when the file is absent, but it throws when the directory does
        // not exist.
        File.Delete(path + "//" + name);
    }

    public void RateUs(Transform parent, Action callBack = null)
    {
        // The prefab is loaded from Resources and a new instance is made on each call, so two
        // calls show two panels.
        GameObject prefab = Resources.Load<GameObject>("Prefabs/RateUs");
        GameObject go = GameObject.Instantiate(prefab);
        // The callback, which may be null, is handed to RateUsManager.showEnd before the panel is
        // parented and activated.
        go.GetComponent<RateUsManager>().showEnd = callBack;
        go.transform.SetParent(parent);
        // SetParent keeps the world transform by default, so scale and local position are reset
        // afterwards to place the panel at the parent's origin at unit scale.
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.SetActive(true);
    }

    public void ShowMiniStore(Transform parent, MiniStore.StoreType type, string id, MiniStore.StoreType showType = MiniStore.StoreType.store, Action callBack = null)
    {
        GameObject prefab = Resources.Load<GameObject>("Prefabs/MiniStore");
        GameObject go = GameObject.Instantiate(prefab);
        go.GetComponent<MiniStore>().showEnd = callBack;
        // Init receives the store type and id before the optional button swap below.
        go.GetComponent<MiniStore>().Init(type, id);
        // goButton is indexed by StoreType value: when showType is anything but store, the button
        // for type is hidden and the button for showType is shown; with the default store, both
        // stay as Init left them.
        if (showType != MiniStore.StoreType.store)
        {
            go.GetComponent<MiniStore>().goButton[(int)type].SetActive(false);
            go.GetComponent<MiniStore>().goButton[(int)showType].SetActive(true);
        }
        go.transform.SetParent(parent);
        go.transform.localScale = Vector3.one;
        // Local position is not reset here, so the panel keeps whatever local position SetParent
        // gave it while keeping its world position.
        go.SetActive(true);
    }
    public void ShowStore(Transform parent, Action callBack = null)
    {
        // The same flow with the Store prefab, which also carries a MiniStore component but is set
        // up through InitForStore instead of Init.
        GameObject prefab = Resources.Load<GameObject>("Prefabs/Store");
        GameObject go = GameObject.Instantiate(prefab);
        go.GetComponent<MiniStore>().showEnd = callBack;
        go.GetComponent<MiniStore>().InitForStore();
        go.transform.SetParent(parent);
        go.transform.localScale = Vector3.one;
        go.SetActive(true);
    }
    
}
