/*
 * Builds the whole scene in code: it clears the engine, then makes the player, three houses, the
 * carousel images, the build catalogue of preview pieces and the game scripts. A reflection pass
 * then fills every public field still null on every MonoBehaviour, making objects named after the
 * fields. The Hidden panels are switched off last. Object, the lookup-or-create by name, is shared
 * by everything here and by Program and the tests, so one name reaches the first object with that
 * name. The explicit setup runs before the pass, so the pass fills only what is left, and hiding
 * runs after it, so panels the pass created are hidden too.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The scene that Unity would load, built in code. Art is blank: named placeholders only.
public static class Scene
{
    public static GameManagers _GameManagers;
    public static ControlBuilds _ControlBuilds;
    public static GameObject Player;

    // Fields that hold the game's own state, not a scene object.
    static readonly string[] State = { "LastEnableObject", "LastButton", "ObjectSelectDetal" };
    // Panels that the scene starts with switched off.
    static readonly string[] Hidden = { "MenuPause", "PlayerCanvas", "MenuObject", "TextWarningBuild", "ButtonUseDetal", "InterfaceInventory",
        "InterfaceButBuild", "InterfaceButBuildsDestroy", "ImageButRotate", "ButtonNextBuy", "ObjectCostBlue" };

    public static void Build()
    {
        // Engine.Clear empties the objects, the started scripts and the trigger pairs, and resets
        // timeScale. PlayerPrefs is kept, so a rebuild still finds saved money, houses and pieces.
        Engine.Clear();
        // TriggerStroy reacts only to colliders on objects with this tag.
        Player = new GameObject("Player") { tag = "Player" };
        // A non-trigger collider, so the lot's trigger box can report the player entering and
        // leaving.
        Player.AddComponent<CapsuleCollider>();
        // z = -50 lies outside the lot's build zone, which spans z -25 to 5.
        Player.transform.position = new Vector3(0, 0, -50);
        // SetParent keeps the world position (the origin), so PosSpawn starts with a local offset
        // of (0, 0, 50) and then moves with the player.
        new GameObject("PosSpawn").transform.SetParent(Player.transform);
        // With 3 here the tests expect a held piece 3 units in front of the player: z -17 when the
        // player stands at -20.
        Object("SliderDistance").AddComponent<Slider>().value = 3;

        _GameManagers = Object("GameManagers").AddComponent<GameManagers>();
        _GameManagers.Player = Player;
        // The houses sit at x 0, 40 and 80. Only the lot is empty, so only it gets a build zone.
        _GameManagers.House = new[] { House("Дом", "House", 3000, 0, false), House("Вилла", "Villa", 8000, 40, false), House("Участок", "Lot", 1500, 80, true) };
        // One image per house at x -100, 0 and 100. The tests expect the image at x 0 while house
        // 1 is selected.
        _GameManagers.ImagesVib = Enumerable.Range(0, 3).Select(a => Image("ImageVib" + a, -100 + 100 * a)).ToArray();
        // Only the first house gets HouseLife, with its own renderer as _MeshRenderer1.
        HouseLife Life = _GameManagers.House[0].House.AddComponent<HouseLife>();
        Life._MeshRenderer1 = Life.gameObject.AddComponent<MeshRenderer>();
        Language Label = Object("TextPause").AddComponent<Language>();
        Label.Text = Label.gameObject.AddComponent<Text>();
        Label.TextRus = "Пауза";
        Label.TextEng = "Pause";

        _ControlBuilds = Object("ControlBuilds").AddComponent<ControlBuilds>();
        // The lot's zone and its TriggerStroy exist only after House ran for index 2 above.
        _ControlBuilds._TriggerStroy = _GameManagers.House[2].BoxColliderEmpty.GetComponent<TriggerStroy>();
        _ControlBuilds.NamesWindows = new[] { "Window" };
        _ControlBuilds.NamesDoors = new[] { "Door" };
        _ControlBuilds.clipStroi = new AudioClip { name = "clipStroi" };
        _ControlBuilds.Items = new[]
        {
            Category("HouseParts", "Части дома", Piece("Window", "PolGraz"), Piece("Door")),
            Category("Furniture", "Мебель", Piece("Sofa")),
        };
        // Two slots, as many as the largest category (HouseParts) has pieces.
        _ControlBuilds.ButtonsBuildMenu = Enumerable.Range(0, 2).Select(a => Image("Slot" + a, 0).gameObject.AddComponent<Button>()).ToArray();
        Object("SaveLoad").AddComponent<SaveLoad>();
        Object("PilesosAndScrebok").AddComponent<PilesosAndScrebok>();

        // Every field still unset gets the object named after it, or the script of its type.
        foreach (MonoBehaviour Script in Engine.Objects.SelectMany(g => g.GetComponents()).OfType<MonoBehaviour>().ToList())
        {
            foreach (var Field in Script.GetType().GetFields())
            {
                // A field that is already set is kept, and the State fields must stay null until
                // the game fills them.
                if (Field.GetValue(Script) != null || State.Contains(Field.Name)) continue;
                // For example, the InterfaceInventory field gets the object named
                // InterfaceInventory, and any other script with a field of that name gets the same
                // object.
                if (Field.FieldType == typeof(GameObject)) Field.SetValue(Script, Object(Field.Name));
                else if (Field.Name.StartsWith("_")) Field.SetValue(Script, Engine.Objects.Select(g => g.GetComponent(Field.FieldType)).FirstOrDefault(c => c) ?? Object(Field.Name).AddComponent(Field.FieldType));
                else if (typeof(Component).IsAssignableFrom(Field.FieldType)) Field.SetValue(Script, Object(Field.Name).GetComponent(Field.FieldType) ?? Object(Field.Name).AddComponent(Field.FieldType));
            }
        }
        // This comes after the pass, because the pass creates some of these panels.
        foreach (string Name in Hidden) Object(Name).SetActive(false);
    }

    // The scene object of that name, made if there is none yet.
    public static GameObject Object(string name) => Engine.Objects.FirstOrDefault(g => g.name == name) ?? new GameObject(name);

    /// <summary>
    /// Works on the object of that name, so a second call adds a second Image to it.
    /// </summary>
    static Image Image(string name, float x)
    {
        Image Image = Object(name).AddComponent<Image>();
        Image.rectTransform.anchoredPosition = new Vector2(x, 0);
        return Image;
    }

    /// <summary>
    /// The objects are named "House" and "CamPos" plus the English name, so each English name must
    /// be unique. The camera point sits 10 up and 20 toward -z from the house.
    /// </summary>
    static GameManagers.HouseClass House(string nameRus, string nameEng, int cost, float x, bool empty)
    {
        var House = new GameManagers.HouseClass { NameHouse = nameRus, NameHouseENG = nameEng, CostHouse = cost, EmptyHouse = empty };
        House.House = Object("House" + nameEng);
        House.House.transform.position = new Vector3(x, 0, 0);
        House.TransformCamPos = Object("CamPos" + nameEng).transform;
        House.TransformCamPos.position = new Vector3(x, 10, -20);
        if (empty)
        {
            // The build zone: a trigger box around the lot, big enough to hold the player.
            House.BoxColliderEmpty = Object("BoxColliderEmpty");
            // Centred at z -10 with size 30, the box spans x ±15 around the lot and z -25 to 5. A
            // player at (80, 0, -20) is inside it; one at z -50 is not.
            House.BoxColliderEmpty.transform.position = new Vector3(x, 0, -10);
            // The renderer starts off; the tests expect it to switch on as a highlight when
            // building is refused.
            House.BoxColliderEmpty.AddComponent<MeshRenderer>().enabled = false;
            BoxCollider Box = House.BoxColliderEmpty.AddComponent<BoxCollider>();
            Box.isTrigger = true;
            Box.size = new Vector3(30, 10, 30);
            House.BoxColliderEmpty.AddComponent<TriggerStroy>();
            // The zone starts off; the tests expect it on once the lot is owned.
            House.BoxColliderEmpty.SetActive(false);
        }
        return House;
    }

    static ControlBuilds.ItemsClass Category(string name, string title, params ControlBuilds.ItemClass[] pieces)
    {
        Image(name, 0);
        // Made with new GameObject rather than Object, so each build adds a fresh title.
        Text Title = new GameObject("Title" + name).AddComponent<Text>();
        Title.text = title;
        Title.transform.SetParent(Object(name).transform);
        return new ControlBuilds.ItemsClass { NameItems = name, ItemClass = pieces };
    }

    // A preview of a piece: parked under ParentDetals, switched off, a trigger that follows the spawn point.
    static ControlBuilds.ItemClass Piece(string name, string tag = "Untagged")
    {
        // The tag "PolGraz" marks windows; SaveLoad turns on WindowGraz only for pieces with that
        // tag.
        GameObject Preview = new GameObject(name) { tag = tag };
        Preview.transform.SetParent(Object("ParentDetals").transform);
        BoxCollider Box = Preview.AddComponent<BoxCollider>();
        // A 2×2×2 trigger. Only non-trigger colliders count as overlaps, so placed pieces, made
        // solid by SaveLoad, turn a new preview red.
        Box.size = new Vector3(2, 2, 2);
        Box.isTrigger = true;
        Preview.AddComponent<OnTriggerShader>().MatsRend = new[] { Preview.AddComponent<MeshRenderer>() };
        Preview.AddComponent<RayControl>();
        // Off on the preview; SaveLoad switches it on for placed copies.
        if (tag == "PolGraz") Preview.AddComponent<WindowGraz>().enabled = false;
        // Inactive previews are left out of frames and triggers. Clones copy this flag, which is
        // why SaveLoad switches each copy on.
        Preview.SetActive(false);
        return new ControlBuilds.ItemClass { NamePrefab = name, Prefab = Preview, SpritePrefab = new Sprite { name = "Sprite" + name } };
    }
}
