/*
 * xUnit tests that rebuild the scene for each test, drive GameManagers and ControlBuilds through
 * their public methods, and check texts, active flags, positions, angles and PlayerPrefs. The
 * constructor clears PlayerPrefs before building, so every test starts with an empty save.
 * Persistence tests call Restart again without clearing. MoveIntoLot and TakePiece chain the calls
 * in the order a player would click, with short Frames between steps so triggers and Update have
 * run.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine's state (scene, PlayerPrefs, Time) is shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    /// <summary>
    /// Read from Scene each time, so after a Restart these reach the newly built scripts.
    /// </summary>
    GameManagers Game => Scene._GameManagers;
    ControlBuilds Builds => Scene._ControlBuilds;

    public JobTests()
    {
        // Cleared before the build so SaveLoad.Start finds no pieces and the game sees no money.
        PlayerPrefs.DeleteAll();
        Restart();
    }

    static void Restart()
    {
        Scene.Build();
        // One frame runs Start on every script and the first trigger pass.
        Engine.Frame();
    }

    static void Frames(float seconds)
    {
        // 0.02 s runs one frame; 0.1 s runs about five.
        for (float t = 0; t < seconds; t += Engine.Step) Engine.Frame();
    }

    static GameObject Object(string name) => Scene.Object(name);
    static string Text(string name) => Object(name).GetComponent<Text>().text;
    /// <summary>
    /// The object's own flag; a parent being off does not change it.
    /// </summary>
    static bool On(string name) => Object(name).activeSelf;

    // Earns the lot's price from a rewarded video, buys it and moves in: the player stands in its build zone.
    void MoveIntoLot()
    {
        // The tests show that a rewarded video adds 1500, the lot's price, and sets timeScale to
        // 0. Option 1 then sets it back to 1, so later frames advance time.
        Game.OnPauseMenu(2);
        Game.OnPauseMenu(1);
        // Two steps right move from house 0 to house 2, the lot.
        Game.OnSelectHouse(1);
        Game.OnSelectHouse(1);
        Game.OnBuyHouse();
        Game.OnBackLife(1);
        // These frames let the engine report the player entering the lot's zone.
        Frames(0.1f);
    }

    GameObject TakePiece(string category, string piece)
    {
        Builds.OnMenuObject(true);
        Builds.OnEnableMenuObject(Object(category));
        Builds.OnEnableObject(Object(piece));
        Builds.OnUseDet();
        Frames(0.1f);
        // The held piece, which has been moved by these frames.
        return Builds.LastEnableObject;
    }

    [Fact]
    public void StartShowsStoredState()
    {
        PlayerPrefs.SetInt("Money", 2000);
        PlayerPrefs.SetInt("Lang", 1);
        // Ownership is stored under the Russian house names.
        PlayerPrefs.SetInt("Дом", 1);
        PlayerPrefs.SetInt("Участок", 1);
        // The build reads the stored values on Start.
        Restart();
        Assert.Equal("2000", Text("TextMoney"));
        Assert.Equal("2000", Text("TextMoney2"));
        Assert.Equal("House", Text("TextNameHouse"));
        Assert.False(On("ButtonBuy") || On("ButtonNextBuy"));
        Assert.True(On("BoxColliderEmpty"));
        Assert.Equal(0, Object("HouseHouse").GetComponent<MeshRenderer>().materials[0].color.a);
        Game.OnPauseMenu(2);
        // A rewarded video adds 1500: 2000 + 1500 = 3500.
        Assert.Equal("3500", Text("TextMoney"));
    }

    [Fact]
    public void BrowseHousesStopsAtBothEnds()
    {
        Game.OnSelectHouse(0);
        // Moving left from the first house stays at 0.
        Assert.Equal(0, Game.Sel);
        Game.OnSelectHouse(1);
        Assert.Equal("8000", Text("TextCostHouse"));
        Assert.Equal("Вилла", Text("TextNameHouse"));
        Assert.True(On("ObjectCostOrange") && !On("ObjectCostBlue") && On("ButtonBuy"));
        // The camera follows the selected house: the villa's x is 40.
        Assert.Equal(40, Object("Camera1").transform.position.x);
        Assert.Equal(0, Game.VibImage.rectTransform.anchoredPosition.x);
        Game.OnSelectHouse(1);
        Game.OnSelectHouse(1);
        Assert.Equal(2, Game.Sel);
        Assert.Equal("1500", Text("TextMoneyEmptyHouse"));
        Assert.True(On("ObjectCostBlue") && !On("ObjectCostOrange") && On("ButtonNextBuy"));
        // The image under the lot, at -100 + 100 × 2 = 100.
        Assert.Equal(100, Game.VibImage.rectTransform.anchoredPosition.x);
    }

    [Fact]
    public void BuyHouseNeedsTheStoredMoney()
    {
        // With no money the purchase is refused.
        Game.OnBuyHouse();
        Assert.Equal(0, PlayerPrefs.GetInt("Дом"));
        Assert.True(On("ButtonBuy"));
        Game.OnPauseMenu(2);
        // Two videos give 3000, exactly the price of the first house, which leaves 0 after buying.
        Game.OnPauseMenu(2);
        Game.OnBuyHouse();
        Assert.Equal(1, PlayerPrefs.GetInt("Дом"));
        Assert.Equal(0, PlayerPrefs.GetInt("Money"));
        Assert.Equal("0", Text("TextMoney"));
        Assert.False(On("ButtonBuy"));
    }

    [Fact]
    public void MoveInAndBack()
    {
        MoveIntoLot();
        Assert.False(On("HouseHouse") || On("HouseVilla") || On("Camera1") || On("ObjectByHouse"));
        Assert.True(On("HouseLot") && On("PlayerCanvas") && On("BoxColliderEmpty"));
        // x 80 and z -20 lie inside the zone (x 65 to 95, z -25 to 5), so the next assert expects
        // IsTrigger.
        Assert.Equal(new Vector3(80, 0, -20), Scene.Player.transform.position);
        Assert.True(Object("BoxColliderEmpty").GetComponent<TriggerStroy>().IsTrigger);
        Game.OnBackLife(0);
        Assert.True(On("HouseHouse") && On("HouseVilla") && On("Camera1") && On("ObjectByHouse"));
        Assert.False(On("PlayerCanvas") || On("ButtonBuy"));
    }

    [Fact]
    public void PauseMenuAndRewardedVideo()
    {
        Game.OnPauseMenu(0);
        Assert.True(On("MenuPause"));
        Game.OnPauseMenu(2);
        Assert.Equal(1500, PlayerPrefs.GetInt("Money"));
        Assert.Equal("1500", Text("TextMoney2"));
        Assert.Equal(0, Time.timeScale);
        Game.OnPauseMenu(1);
        // Resuming sets timeScale back to 1.
        Assert.Equal(1, Time.timeScale);
        Assert.False(On("MenuPause"));
        Game.OnPauseMenu(3);
        Assert.Equal("Menu", SceneManager.LoadedScene);
    }

    [Fact]
    public void LanguageTogglesNamesAndLabels()
    {
        Assert.Equal("Пауза", Text("TextPause"));
        Game.OnLanguage();
        // One frame runs before each check.
        Frames(0.02f);
        Assert.Equal("House", Text("TextNameHouse"));
        Assert.Equal("Pause", Text("TextPause"));
        Game.OnLanguage();
        Frames(0.02f);
        Assert.Equal("Дом", Text("TextNameHouse"));
        Assert.Equal("Пауза", Text("TextPause"));
    }

    [Fact]
    public void BuildMenuOpensOnlyInTheBuildZone()
    {
        MoveIntoLot();
        Builds.OnMenuObject2(true);
        Assert.True(On("MenuObject") && On("ObjectButtonInterer") && !On("ObjectButtonHouseBuild"));
        Builds.OnModeLife();
        Assert.True(On("ButtonInventory") && !On("InterfaceButBuild"));
        Builds.OnCloseMenuBuilds();
        Assert.False(On("MenuObject"));
    }

    [Fact]
    public void BuildMenuRefusedOutsideTheZoneOrWithTheInventoryOpen()
    {
        MoveIntoLot();
        Object("InterfaceInventory").SetActive(true);
        Builds.OnMenuObject(true);
        Assert.False(On("MenuObject"));
        // z -50 is outside the zone, and the frames let OnTriggerExit clear the flag.
        Scene.Player.transform.position = new Vector3(0, 0, -50);
        Frames(0.1f);
        Builds.OnMenuObject(true);
        MeshRenderer Highlight = Object("BoxColliderEmpty").GetComponent<MeshRenderer>();
        Assert.True(On("TextWarningBuild") && Highlight.enabled);
        Frames(3.8f);
        // After 0.1 + 3.8 s the highlight is still on, and it is off by 4.1 s.
        Assert.True(Highlight.enabled);
        Frames(0.2f);
        Assert.False(Highlight.enabled);
    }

    [Fact]
    public void ChooseAndTakeAPiece()
    {
        MoveIntoLot();
        Builds.OnMenuObject(true);
        Builds.OnEnableMenuObject(Object("HouseParts"));
        Assert.Equal("ЧАСТИ ДОМА", Text("TextNameDet"));
        // HouseParts has two pieces, so slot 1 shows Door; Furniture has one, so slot 1's image
        // goes off.
        Assert.Equal("Door", Builds.ButtonsBuildMenu[1].name);
        Assert.True(Builds.ButtonsBuildMenu[1].GetComponent<Image>().enabled);
        Builds.OnEnableMenuObject(Object("Furniture"));
        Assert.False(Builds.ButtonsBuildMenu[1].GetComponent<Image>().enabled);
        Builds.OnEnableObject(Object("Sofa"));
        Assert.True(On("ButtonUseDetal"));
        Builds.OnUseDet();
        Frames(0.1f);
        Assert.True(On("Sofa") && !On("MenuObject"));
        // The player's z -20 plus the slider's 3.
        Assert.Equal(new Vector3(80, 0, -17), Builds.LastEnableObject.transform.position);
    }

    [Fact]
    public void TurnAndHoldThePiece()
    {
        MoveIntoLot();
        GameObject Piece = TakePiece("Furniture", "Sofa");
        Builds.OnRotateOB(0);
        // Option 0 turns by +45 and option 1 by -45, so two of them take 45 through 0 to 315.
        Assert.Equal(45, Piece.transform.eulerAngles.y);
        Builds.OnRotateOB(1);
        Builds.OnRotateOB(1);
        Assert.Equal(315, Piece.transform.eulerAngles.y);
        Builds.ButtonInterfaceSpawn("Rotate");
        // "Rotate" adds 90: 315 + 90 = 405, which wraps to 45.
        Assert.Equal(45, Piece.transform.eulerAngles.y);
        Builds.SliderDistance.value = 5;
        Frames(0.1f);
        // The slider now reads 5: -20 + 5 = -15.
        Assert.Equal(-15, Piece.transform.position.z);
    }

    [Fact]
    public void PlacedPieceIsSavedAndBackAfterRestart()
    {
        MoveIntoLot();
        TakePiece("HouseParts", "Window");
        Builds.ButtonInterfaceSpawn("Rotate");
        Builds.ButtonInterfaceSpawn("Spawn");
        Assert.False(On("Window") || Builds.LastEnableObject);
        // PlayerPrefs is not cleared, so SaveLoad.Start restores the window.
        Restart();
        GameObject Placed = Object("Window(Clone)");
        Assert.True(Placed.activeSelf);
        Assert.Equal(new Vector3(80, 0, -17), Placed.transform.position);
        // Taken at 0°, then "Rotate" added 90.
        Assert.Equal(90, Placed.transform.eulerAngles.y);
        Assert.Null(Placed.GetComponent<RayControl>());
        Assert.False(Placed.GetComponent<OnTriggerShader>().enabled || Placed.GetComponent<Collider>().isTrigger);
        Assert.True(Placed.GetComponent<WindowGraz>().enabled);
        Assert.Equal("Mobile/Diffuse", Placed.GetComponent<MeshRenderer>().materials[0].shader.name);
        // The lot bought in MoveIntoLot is still recorded after the restart.
        Assert.Equal(1, PlayerPrefs.GetInt("Дом") + PlayerPrefs.GetInt("Участок"));
    }

    [Fact]
    public void SpawnRefusedWhileOverlappingOrOutsideTheZone()
    {
        MoveIntoLot();
        TakePiece("Furniture", "Sofa");
        Builds.ButtonInterfaceSpawn("Spawn");
        GameObject Piece = TakePiece("Furniture", "Sofa");
        // The second sofa sits at z -17, on top of the first one's solid 2-unit box, so it shows
        // red.
        Assert.Equal(new Color(1, 0, 0, 0.5f), Piece.GetComponent<MeshRenderer>().materials[0].color);
        Builds.ButtonInterfaceSpawn("Spawn");
        // The overlapping piece is refused, so the count stays at 1.
        Assert.Equal(1, PlayerPrefs.GetInt("CountObject"));
        Scene.Player.transform.position = new Vector3(0, 0, -50);
        Frames(0.1f);
        // The piece follows the player away and no longer overlaps, but it is now outside the
        // zone.
        Assert.False(Piece.GetComponent<OnTriggerShader>().IsTrigger);
        Builds.ButtonInterfaceSpawn("Spawn");
        Assert.Equal(1, PlayerPrefs.GetInt("CountObject"));
        Scene.Player.transform.position = new Vector3(80, 0, -20);
        Builds.SliderDistance.value = 6;
        // At z -14 the new box is 3 away from the placed one at -17, and 3 × 2 is not less than 2
        // + 2, so the boxes do not overlap.
        Frames(0.1f);
        Builds.ButtonInterfaceSpawn("Spawn");
        Assert.Equal(2, PlayerPrefs.GetInt("CountObject"));
    }

    [Fact]
    public void CancelAndSwitchToRemoval()
    {
        MoveIntoLot();
        GameObject Piece = TakePiece("Furniture", "Sofa");
        Builds.ButtonInterfaceSpawn("Cancel");
        Assert.False(Piece.activeSelf || Builds.LastEnableObject);
        // Cancel puts the piece back under ParentDetals and hides it.
        Assert.True(Piece.transform.IsChildOf(Object("ParentDetals").transform) && On("ObjectButBuilds"));
        TakePiece("Furniture", "Sofa");
        Builds.ButtonInterfaceSpawn("Smen");
        // "Smen" drops the held piece and switches to removal mode.
        Assert.True(Builds.EnableRay && On("InterfaceButBuildsDestroy") && !On("InterfaceButBuilds"));
        Assert.False(Piece.activeSelf || Builds.LastEnableObject);
    }
}
