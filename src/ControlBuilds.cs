/*
 * Drives placement of building pieces: menu handlers pick a category and a piece, turn the chosen
 * scene object into a preview held in LastEnableObject, and let the player rotate it, while a
 * slider sets PosSpawn's local depth. The preview is then cloned as a solid, saved copy or parked
 * again. The expected order is OnMenuObject or OnMenuObject2, then OnEnableMenuObject,
 * OnEnableObject and OnUseDet, any rotations, and finally ButtonInterfaceSpawn with "Spawn",
 * "Cancel" or "Smen". Build mode opens only while _TriggerStroy.IsTrigger is true; otherwise a
 * warning shows and empty-house markers light up until Update hides them four seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlBuilds : MonoBehaviour
{
    /// <summary>
    /// One menu category: NameItems must equal the name of the category button passed to
    /// OnEnableMenuObject, and ItemClass fills the build slots in order.
    /// </summary>
    [System.Serializable]
    public class ItemsClass
    {
        public string NameItems;
        public ItemClass[] ItemClass;
    }

    [System.Serializable]
    public class ItemClass
    {
        /// <summary>
        /// Compared with the clicked slot's name, which OnEnableMenuObject sets to Prefab.name, so
        /// the two must be equal for the piece to be selectable.
        /// </summary>
        public string NamePrefab;
        /// <summary>
        /// OnUseDet activates and moves this object directly rather than instantiating it, so it
        /// serves as the preview itself.
        /// </summary>
        public GameObject Prefab;
        public Sprite SpritePrefab;
    }

    public ItemsClass[] Items;
    public Button[] ButtonsBuildMenu;
    /// <summary>
    /// The preview being placed, or null when nothing is being placed; Spawn, Cancel and Smen each
    /// reparent it to ParentDetals and deactivate it before clearing it.
    /// </summary>
    public GameObject LastEnableObject;
    public GameObject MenuObject;
    public GameObject ObjectButtonHouseBuild;
    public GameObject ObjectButtonInterer;
    public GameObject InterfaceButBuild;
    public GameObject ObjectButBuilds;
    public GameObject LastButton;
    public AudioSource _AudioSource;
    public AudioClip clipStroi;
    public GameObject ButtonInventory;
    public GameObject InterfaceInventory;
    public PilesosAndScrebok _PilesosAndScrebok;
    public TriggerStroy _TriggerStroy;
    public string[] NamesWindows;
    public string[] NamesDoors;
    public GameObject TextWarningBuild;
    public GameManagers _GameManagers;
    /// <summary>
    /// Seconds counted by the marker countdown in Update; TmGo set to 1 arms the countdown and 0
    /// disarms it.
    /// </summary>
    public float tm;
    public float TmGo;
    public GameObject ButtonUseDetal;
    public Image ImageIconDetal;
    public Text TextNameDet;
    /// <summary>
    /// Piece chosen in the menu but not yet taken into the scene; OnUseDet promotes it to
    /// LastEnableObject.
    /// </summary>
    public GameObject ObjectSelectDetal;
    public Image ImageSelect;
    public GameObject InterfaceButBuilds;
    public GameObject InterfaceButBuildsDestroy;
    /// <summary>
    /// Set true only when switching to the destroy interface, and false whenever a build menu
    /// opens.
    /// </summary>
    public bool EnableRay;
    public GameObject ImageButRotate;
    public SaveLoad _SaveLoad;
    public GameObject ParentDetals;
    public Slider SliderDistance;
    public GameObject PosSpawn;

    void Start()
    {
    }

    void LateUpdate()
    {
        // Runs after Update each frame, so the slider value overrides any earlier change to local
        // z; a value of 3 puts PosSpawn 3 units along its parent's z axis while x and y stay as
        // they are.
        PosSpawn.transform.localPosition = new Vector3(PosSpawn.transform.localPosition.x, PosSpawn.transform.localPosition.y, SliderDistance.value);
    }

    void Update()
    {
        // The countdown armed by OnMenuObject and OnMenuObject2 adds frame time until at least 4
        // seconds have passed.
        if (TmGo == 1)
        {
            tm += Time.deltaTime;
            if (tm >= 4)
            {
                // Hides the markers of every empty house, owned or not, while the menu calls show
                // them only for owned ones; a repeated menu call during the countdown does not
                // reset tm, so the markers still hide four seconds after the first call.
                for (int a = 0; a < _GameManagers.House.Length; a++)
                {
                    if (_GameManagers.House[a].EmptyHouse)
                    {
                        _GameManagers.House[a].BoxColliderEmpty.GetComponent<MeshRenderer>().enabled = false;
                    }
                }

                // Both fields are reset so the countdown stops until a menu call arms it again;
                // TextWarningBuild is not hidden here.
                tm = 0;
                TmGo = 0;
            }
        }
    }

    /// <summary>
    /// nm 0 turns the preview 45 degrees one way around world Y and nm 1 turns it the other way;
    /// any other value does nothing. The X and Z angles are kept, so a yaw of 90 becomes 135 with
    /// nm 0.
    /// </summary>
    public void OnRotateOB(int nm)
    {
        if (LastEnableObject != null)
        {
            if (nm == 0)
            {
                LastEnableObject.transform.rotation = Quaternion.Euler(LastEnableObject.transform.eulerAngles.x, LastEnableObject.transform.eulerAngles.y + 45, LastEnableObject.transform.eulerAngles.z);
            }

            if (nm == 1)
            {
                LastEnableObject.transform.rotation = Quaternion.Euler(LastEnableObject.transform.eulerAngles.x, LastEnableObject.transform.eulerAngles.y - 45, LastEnableObject.transform.eulerAngles.z);
            }
        }
    }

    /// <summary>
    /// Handles the placement bar by a command string; the checks are separate ifs, so an unknown
    /// string does nothing.
    /// </summary>
    public void ButtonInterfaceSpawn(string typeBut)
    {
        if (typeBut == "Spawn")
        {
            if (_TriggerStroy.IsTrigger)
            {
                if (LastEnableObject != null)
                {
                    // Spawning needs build mode, a preview, and the preview's OnTriggerShader
                    // reporting IsTrigger false; if any of these fails, the call does nothing.
                    if (!LastEnableObject.GetComponent<OnTriggerShader>().IsTrigger)
                    {
                        ObjectButBuilds.SetActive(true);
                        // PieceKind ends as 0 for furniture, 1 for a window name, 2 for a door name;
                        // doors are checked last, so a name in both lists ends as 2. The value is
                        // not read later in this method.
                        int PieceKind = 0;

                        for (int a = 0; a < NamesWindows.Length; a++)
                        {
                            if (LastEnableObject.name == NamesWindows[a])
                            {
                                PieceKind = 1;
                                break;
                            }
                        }

                        for (int a = 0; a < NamesDoors.Length; a++)
                        {
                            if (LastEnableObject.name == NamesDoors[a])
                            {
                                PieceKind = 2;
                                break;
                            }
                        }

                        ImageButRotate.SetActive(false);

                        _AudioSource.clip = clipStroi;
                        _AudioSource.Play();

                        // The clone is made while the preview is still active, because Instantiate
                        // copies the active state; deactivating the preview first would give an
                        // inactive copy.
                        GameObject Ins = Instantiate(LastEnableObject, LastEnableObject.transform.position, LastEnableObject.transform.rotation);
                        // Removing RayControl and trigger shading makes the copy behave as a
                        // placed piece rather than as another preview.
                        Destroy(Ins.GetComponent<RayControl>());
                        Ins.GetComponent<OnTriggerShader>().enabled = false;

                        //FixBugsColor!
                        OnTriggerShader InsShader = Ins.GetComponent<OnTriggerShader>();
                        for (int a = 0; a < InsShader.MatsRend.Length; a++)
                        {
                            // Only the first material of each renderer in MatsRend is switched;
                            // other material slots keep their shader.
                            InsShader.MatsRend[a].materials[0].shader = Shader.Find("Mobile/Diffuse");
                        }

                        Ins.GetComponent<OnTriggerShader>().enabled = false;

                        // Pieces tagged PolGraz also get their WindowGraz behaviour enabled on the
                        // copy.
                        if (Ins.tag == "PolGraz")
                        {
                            Ins.GetComponent<WindowGraz>().enabled = true;
                            Ins.layer = 0;
                        }

                        // Each collider type present is made solid. A mesh collider has its
                        // trigger turned off before it becomes non-convex, because Unity does not
                        // allow a non-convex mesh collider to be a trigger.
                        Ins.layer = 0;
                        if (Ins.GetComponent<BoxCollider>())
                        {
                            Ins.GetComponent<BoxCollider>().isTrigger = false;
                        }

                        if (Ins.GetComponent<CapsuleCollider>())
                        {
                            Ins.GetComponent<CapsuleCollider>().isTrigger = false;
                        }

                        if (Ins.GetComponent<MeshCollider>())
                        {
                            Ins.GetComponent<MeshCollider>().isTrigger = false;
                            Ins.GetComponent<MeshCollider>().convex = false;
                        }

                        // Saving comes after the copy is fully set up, so OnSaveObject receives
                        // the final layer, colliders and pose.
                        _SaveLoad.OnSaveObject(Ins);

                        // The preview goes back under ParentDetals, hidden, so it can be picked
                        // again from the menu.
                        LastEnableObject.transform.SetParent(ParentDetals.transform);
                        LastEnableObject.SetActive(false);
                        LastEnableObject = null;
                    }
                }
            }
        }

        // Cancel hides the rotate button even when there is no preview, but shows the build
        // buttons again only when a preview was discarded.
        if (typeBut == "Cancel")
        {
            ImageButRotate.SetActive(false);

            if (LastEnableObject != null)
            {
                LastEnableObject.transform.SetParent(ParentDetals.transform);
                LastEnableObject.SetActive(false);
                LastEnableObject = null;

                ObjectButBuilds.SetActive(true);
            }
        }

        if (typeBut == "Rotate")
        {
            //Rotate
            if (LastEnableObject != null)
            {
                // Turns by 90 degrees, twice the step of OnRotateOB, keeping the X and Z angles.
                LastEnableObject.transform.rotation = Quaternion.Euler(LastEnableObject.transform.eulerAngles.x, LastEnableObject.transform.eulerAngles.y + 90, LastEnableObject.transform.eulerAngles.z);
            }
        }

        // Switches to the destroy interface: it drops any preview as Cancel does, sets EnableRay,
        // and swaps InterfaceButBuilds for InterfaceButBuildsDestroy.
        if (typeBut == "Smen")
        {
            ImageButRotate.SetActive(false);

            EnableRay = true;

            if (LastEnableObject != null)
            {
                LastEnableObject.transform.SetParent(ParentDetals.transform);
                LastEnableObject.SetActive(false);
                LastEnableObject = null;

                ObjectButBuilds.SetActive(true);
            }

            InterfaceButBuilds.SetActive(false);
            InterfaceButBuildsDestroy.SetActive(true);
        }
    }

    /// <summary>
    /// Hides every build slot, both the button and its image, so only the slots that
    /// OnEnableMenuObject refills become visible.
    /// </summary>
    public void OnObnulButtons()
    {
        for (int a = 0; a < ButtonsBuildMenu.Length; a++)
        {
            ButtonsBuildMenu[a].enabled = false;
            ButtonsBuildMenu[a].GetComponent<Image>().enabled = false;
        }
    }

    /// <summary>
    /// Opens the build menu with the ObjectButtonHouseBuild group; OnMenuObject2 follows the same
    /// path with ObjectButtonInterer and a different highlight position.
    /// </summary>
    public void OnMenuObject(bool _active)
    {
        OnObnulButtons();
        EnableRay = false;

        if (_TriggerStroy.IsTrigger)
        {
            // With the inventory open nothing is shown, although the slots are already cleared and
            // EnableRay is reset.
            if (!_PilesosAndScrebok.InterfaceInventory.activeSelf)
            {
                // Moves the tab highlight to a fixed x and keeps its y.
                ImageSelect.rectTransform.anchoredPosition = new Vector2(-129.2998f, ImageSelect.rectTransform.anchoredPosition.y);
                ButtonInventory.SetActive(false);
                InterfaceButBuild.SetActive(true);
                InterfaceButBuildsDestroy.SetActive(false);
                ObjectButtonInterer.SetActive(false);
                ObjectButtonHouseBuild.SetActive(true);
                MenuObject.SetActive(_active);
            }
        }
        else
        {
            // Outside build mode the warning shows, the markers of owned empty houses light up,
            // and the four-second countdown in Update is armed.
            TextWarningBuild.SetActive(true);

            for (int a = 0; a < _GameManagers.House.Length; a++)
            {
                // Ownership is the PlayerPrefs int stored under the house's NameHouse; a missing
                // key reads as 0, so that house counts as not owned.
                if (PlayerPrefs.GetInt(_GameManagers.House[a].NameHouse) == 1)
                {
                    if (_GameManagers.House[a].EmptyHouse)
                    {
                        _GameManagers.House[a].BoxColliderEmpty.GetComponent<MeshRenderer>().enabled = true;
                    }
                }
            }

            TmGo = 1;
        }
    }

    public void OnMenuObject2(bool _active)
    {
        OnObnulButtons();
        EnableRay = false;

        if (_TriggerStroy.IsTrigger)
        {
            if (!_PilesosAndScrebok.InterfaceInventory.activeSelf)
            {
                ImageSelect.rectTransform.anchoredPosition = new Vector2(-43.79984f, ImageSelect.rectTransform.anchoredPosition.y);
                ButtonInventory.SetActive(false);
                InterfaceButBuild.SetActive(true);
                InterfaceButBuildsDestroy.SetActive(false);
                ObjectButtonHouseBuild.SetActive(false);
                ObjectButtonInterer.SetActive(true);
                MenuObject.SetActive(_active);
            }
        }
        else
        {
            TextWarningBuild.SetActive(true);

            for (int a = 0; a < _GameManagers.House.Length; a++)
            {
                if (PlayerPrefs.GetInt(_GameManagers.House[a].NameHouse) == 1)
                {
                    if (_GameManagers.House[a].EmptyHouse)
                    {
                        _GameManagers.House[a].BoxColliderEmpty.GetComponent<MeshRenderer>().enabled = true;
                    }
                }
            }

            TmGo = 1;
        }
    }

    /// <summary>
    /// Leaves build mode for the normal view: both build interfaces hide and the inventory button
    /// returns, while the preview and the selection are left as they are.
    /// </summary>
    public void OnModeLife()
    {
        ImageSelect.rectTransform.anchoredPosition = new Vector2(43.2994f, ImageSelect.rectTransform.anchoredPosition.y);
        InterfaceButBuild.SetActive(false);
        InterfaceButBuildsDestroy.SetActive(false);
        ButtonInventory.SetActive(true);
    }

    /// <summary>
    /// Fills the build slots for the category whose NameItems equals the clicked button's name; if
    /// no category matches, all slots stay hidden.
    /// </summary>
    public void OnEnableMenuObject(GameObject _object)
    {
        ButtonInventory.SetActive(false);
        OnObnulButtons();
        ButtonUseDetal.SetActive(false);
        ImageIconDetal.enabled = false;
        // The label is read from the button's first child, which must carry a Text component.
        TextNameDet.text = _object.transform.GetChild(0).gameObject.GetComponent<Text>().text.ToUpper();
        // Only one category button is tinted green at a time: the previous one is reset to white
        // before the new one is marked.
        if (LastButton != null)
        {
            LastButton.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        }
        LastButton = _object;
        _object.GetComponent<Image>().color = new Color(112f / 255f, 1, 107f / 255f, 1);
        for (int a = 0; a < Items.Length; a++)
        {
            if (Items[a].NameItems == _object.name)
            {
                // Slot b shows piece b, so ButtonsBuildMenu needs at least as many entries as the
                // category has pieces; slots past that count stay hidden.
                for (int b = 0; b < Items[a].ItemClass.Length; b++)
                {
                    // The slot takes the piece's Prefab name, which OnEnableObject later compares
                    // with NamePrefab.
                    ButtonsBuildMenu[b].name = Items[a].ItemClass[b].Prefab.name;
                    ButtonsBuildMenu[b].GetComponent<Image>().sprite = Items[a].ItemClass[b].SpritePrefab;
                    ButtonsBuildMenu[b].enabled = true;
                    ButtonsBuildMenu[b].GetComponent<Image>().enabled = true;
                }

                break;
            }
        }
    }

    /// <summary>
    /// Searches every category for the clicked slot's name; break leaves only the inner loop, so if
    /// several categories hold the same NamePrefab, the last match wins.
    /// </summary>
    public void OnEnableObject(GameObject _object)
    {
        for (int a = 0; a < Items.Length; a++)
        {
            for (int b = 0; b < Items[a].ItemClass.Length; b++)
            {
                if (Items[a].ItemClass[b].NamePrefab == _object.name)
                {
                    // Hides the current preview but keeps the reference, which OnUseDet later
                    // replaces.
                    if (LastEnableObject != null)
                    {
                        LastEnableObject.SetActive(false);
                    }

                    ObjectSelectDetal = Items[a].ItemClass[b].Prefab;
                    ImageIconDetal.sprite = Items[a].ItemClass[b].SpritePrefab;
                    ButtonUseDetal.SetActive(true);
                    ImageIconDetal.enabled = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Drops both references and hides the menu without deactivating or reparenting a preview.
    /// </summary>
    public void OnCloseMenuBuilds()
    {
        LastEnableObject = null;
        ObjectSelectDetal = null;
        MenuObject.SetActive(false);
        ButtonUseDetal.SetActive(false);
        ImageIconDetal.enabled = false;
    }

    /// <summary>
    /// Needs a selection from OnEnableObject; if ObjectSelectDetal is null, the call fails at
    /// SetActive.
    /// </summary>
    public void OnUseDet()
    {
        ButtonUseDetal.SetActive(false);
        ImageIconDetal.enabled = false;
        LastEnableObject = ObjectSelectDetal;
        LastEnableObject.SetActive(true);
        // Unparenting lets the piece move in world space, and its rotation starts at zero on each
        // use.
        LastEnableObject.transform.SetParent(null);
        LastEnableObject.transform.rotation = Quaternion.Euler(0, 0, 0);
        ObjectSelectDetal = null;
        MenuObject.SetActive(false);
        // The build buttons stay hidden until Spawn, Cancel or Smen shows them again.
        ObjectButBuilds.SetActive(false);
        ImageButRotate.SetActive(true);
    }
}
