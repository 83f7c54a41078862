/*
 * Runs the house selection and money side of the game: the player pages through House by the index
 * Sel, buys houses with a balance stored in PlayerPrefs under "Money", and switches between the
 * selection camera and the player view. Each house's ownership is the PlayerPrefs int under its
 * NameHouse, where 1 means owned, and ControlBuilds reads the same keys and the same House array.
 * The "Lang" key selects NameHouse (0) or NameHouseENG (1) for the name label. Appodeal
 * interstitials show on entering or leaving the player view and on buying, and a finished rewarded
 * video adds money.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class GameManagers : MonoBehaviour, IRewardedVideoAdListener
{
	/// <summary>
	/// EmptyHouse marks a house whose BoxColliderEmpty marker is shown once it is owned; such
	/// houses use the blue cost display in OnSelectHouse.
	/// </summary>
	[System.Serializable]
	public class HouseClass
	{
		public string NameHouse;
		public string NameHouseENG;
		public int CostHouse;
		public Transform TransformCamPos;
        public bool EmptyHouse;
        public GameObject House;
        public GameObject BoxColliderEmpty;
	}

    public Text TextMoney;
    public Text TextMoney2;
    public Text TextMoneyEmptyHouse;
    public Text TextCostHouse;
    public Text TextNameHouse;
    public int Money;
    public GameObject Camera1;
    public GameObject PlayerCanvas;
    public GameObject ButtonBuy;
    public GameObject ObjectByHouse;
    public GameObject ButtonNextBuy;
    public GameObject ObjectCostOrange;
    public GameObject ObjectCostBlue;
    public HouseClass[] House;
    /// <summary>
    /// Index into House of the house being viewed; OnSelectHouse keeps it between 0 and
    /// House.Length - 1.
    /// </summary>
    public int Sel;
    public GameObject Player;
    public GameObject MenuPause;
    /// <summary>
    /// Holds one image per house index, since OnResetVib is called with Sel.
    /// </summary>
    public Image[] ImagesVib;
    public Image VibImage;
    public ControlBuilds _ControlBuilds;

    void Start()
    {
		TextMoney.text = PlayerPrefs.GetInt("Money").ToString();
        TextMoney2.text = PlayerPrefs.GetInt("Money").ToString();

        // Start reads Sel as set in the inspector, so it must be a valid House index.
        if (PlayerPrefs.GetInt(House[Sel].NameHouse)==1)
        {
            ButtonBuy.SetActive(false);
            ButtonNextBuy.SetActive(false);
        }
    
        for(int a=0; a<House.Length; a++)
        {
            if(PlayerPrefs.GetInt(House[a].NameHouse)==1)
            {
                if(House[a].EmptyHouse)
                {
                    House[a].BoxColliderEmpty.SetActive(true);

                }
            }
        }

        // Registers this object so that Appodeal calls the rewarded video methods below.
        Appodeal.setRewardedVideoCallbacks(this);

        // Lang values other than 0 and 1 leave the label unchanged.
        if(PlayerPrefs.GetInt("Lang")==0)
        {
            TextNameHouse.text = House[Sel].NameHouse;
        }

        if (PlayerPrefs.GetInt("Lang") == 1)
        {
            TextNameHouse.text = House[Sel].NameHouseENG;
        }
    }

    public void OnResetVib(int num)
    {
        // Moves the indicator onto the image for index num; num must be below ImagesVib.Length.
        VibImage.rectTransform.anchoredPosition = ImagesVib[num].rectTransform.anchoredPosition;
    }

    void Update()
	{
	}

	/// <summary>
	/// nm 1 moves into the player view at the selected house and nm 0 returns to the selection
	/// camera; both refresh the name label, move the build highlight, show an interstitial and hide
	/// unowned houses.
	/// </summary>
	public void OnBackLife(int nm)
    {
        if (PlayerPrefs.GetInt("Lang") == 0)
        {
            TextNameHouse.text = House[Sel].NameHouse;
        }

        if (PlayerPrefs.GetInt("Lang") == 1)
        {
            TextNameHouse.text = House[Sel].NameHouseENG;
        }

        _ControlBuilds.ImageSelect.rectTransform.anchoredPosition = new Vector2(130.7994f, _ControlBuilds.ImageSelect.rectTransform.anchoredPosition.y);

        Appodeal.show(Appodeal.INTERSTITIAL);

        for (int a=0; a<House.Length; a++)
        {
            if(PlayerPrefs.GetInt(House[a].NameHouse)==0)
            {
                House[a].House.SetActive(false);
            }

            if (PlayerPrefs.GetInt(House[a].NameHouse) == 1)
            {
                if (House[a].EmptyHouse)
                {
                    House[a].BoxColliderEmpty.SetActive(true);

                }
            }
        }

        // The player stands at the x and z of the house's camera point, with y forced to 0.
        Player.transform.position = new Vector3(House[Sel].TransformCamPos.position.x, 0, House[Sel].TransformCamPos.position.z);

        if (nm == 1)
        {
            Camera1.SetActive(false);
            ObjectByHouse.SetActive(false);
			PlayerCanvas.SetActive (true);
        }
        if (nm == 0)
        {
            // Back in selection, every house is shown again, which undoes the hiding above.
            for (int a = 0; a < House.Length; a++)
            {
                House[a].House.SetActive(true);
            }

            if(PlayerPrefs.GetInt(House[Sel].NameHouse) == 1)
            {
                ButtonBuy.SetActive(false);
            }
            else
            {
                ButtonBuy.SetActive(true);
            }
            Camera1.SetActive(true);
            ObjectByHouse.SetActive(true);
            PlayerCanvas.SetActive(false);
        }
    }

	public void OnBuyHouse()
	{
		// Buys only if the stored balance covers the cost: 5000 with a cost of 3000 leaves 2000.
		// Otherwise nothing happens and no message is shown.
		if (PlayerPrefs.GetInt ("Money") >= House[Sel].CostHouse) {
            Appodeal.show(Appodeal.INTERSTITIAL);
            int Balance = PlayerPrefs.GetInt ("Money");
			Balance -= House[Sel].CostHouse;
			PlayerPrefs.SetInt ("Money", Balance);
			TextMoney.text = PlayerPrefs.GetInt ("Money").ToString ();
            TextMoney2.text = PlayerPrefs.GetInt("Money").ToString();
            ButtonBuy.SetActive(false);
            ButtonNextBuy.SetActive(false);
			// This ownership flag is what Start, OnBackLife and ControlBuilds read.
			PlayerPrefs.SetInt (House[Sel].NameHouse, 1);
		}

	}

	/// <summary>
	/// LR 0 steps left and LR 1 steps right; at either end Sel stays put, but the ownership check
	/// and the indicator update below still run.
	/// </summary>
	public void OnSelectHouse(int LR)
	{
		if (LR == 0) {//L
			if (Sel > 0) {
				Sel--;
                // A regular house shows its cost in orange with the Buy button; an empty house
                // shows it in blue with the next button.
                if(!House[Sel].EmptyHouse)
                {
                    TextCostHouse.text = House[Sel].CostHouse.ToString();

                    if (PlayerPrefs.GetInt("Lang") == 0)
                    {
                        TextNameHouse.text = House[Sel].NameHouse;
                    }

                    if (PlayerPrefs.GetInt("Lang") == 1)
                    {
                        TextNameHouse.text = House[Sel].NameHouseENG;
                    }

                    ButtonBuy.SetActive(true);
                    ButtonNextBuy.SetActive(false);
                    ObjectCostOrange.SetActive(true);
                    ObjectCostBlue.SetActive(false);
                    Camera1.transform.position = House[Sel].TransformCamPos.position;
                }
                else
                {


                    TextMoneyEmptyHouse.text = House[Sel].CostHouse.ToString();

                    if (PlayerPrefs.GetInt("Lang") == 0)
                    {
                        TextNameHouse.text = House[Sel].NameHouse;
                    }

                    if (PlayerPrefs.GetInt("Lang") == 1)
                    {
                        TextNameHouse.text = House[Sel].NameHouseENG;
                    }

                    ButtonBuy.SetActive(false);
                    ButtonNextBuy.SetActive(true);
                    ObjectCostOrange.SetActive(false);
                    ObjectCostBlue.SetActive(true);
                    Camera1.transform.position = House[Sel].TransformCamPos.position;
                }
			}
		}

		if (LR == 1) {
			if (Sel < House.Length-1) {
				Sel++;

                if (!House[Sel].EmptyHouse)
                {
                    TextCostHouse.text = House[Sel].CostHouse.ToString();

                    if (PlayerPrefs.GetInt("Lang") == 0)
                    {
                        TextNameHouse.text = House[Sel].NameHouse;
                    }

                    if (PlayerPrefs.GetInt("Lang") == 1)
                    {
                        TextNameHouse.text = House[Sel].NameHouseENG;
                    }

                    ButtonBuy.SetActive(true);
                    ButtonNextBuy.SetActive(false);
                    ObjectCostOrange.SetActive(true);
                    ObjectCostBlue.SetActive(false);
                    Camera1.transform.position = House[Sel].TransformCamPos.position;
                }
                else
                {
                    TextMoneyEmptyHouse.text = House[Sel].CostHouse.ToString();

                    if (PlayerPrefs.GetInt("Lang") == 0)
                    {
                        TextNameHouse.text = House[Sel].NameHouse;
                    }

                    if (PlayerPrefs.GetInt("Lang") == 1)
                    {
                        TextNameHouse.text = House[Sel].NameHouseENG;
                    }

                    ButtonBuy.SetActive(false);
                    ButtonNextBuy.SetActive(true);
                    ObjectCostOrange.SetActive(false);
                    ObjectCostBlue.SetActive(true);
                    Camera1.transform.position = House[Sel].TransformCamPos.position;
                }
			}
		}

        // Ownership overrides the branch above: an owned house hides both buttons, and an unowned
        // one turns Buy on, including for empty houses where the next button is also shown.
        if (PlayerPrefs.GetInt(House[Sel].NameHouse) == 1)
        {
            ButtonBuy.SetActive(false);
            ButtonNextBuy.SetActive(false);
        }
        else
        {
            ButtonBuy.SetActive(true);
        }

        OnResetVib(Sel);
    }

    /// <summary>
    /// nm 0 opens the pause menu without changing timeScale; 1 closes it, 2 starts a rewarded video
    /// and 3 loads the Menu scene, each first setting timeScale to 1 because timeScale keeps its
    /// value across scene loads.
    /// </summary>
    public void OnPauseMenu(int nm)
    {
        if(nm==0)
        {
            MenuPause.SetActive(true);
        }

        if(nm==1)
        {
            Time.timeScale = 1;
            MenuPause.SetActive(false);
        }

        if(nm==2)
        {
            Time.timeScale = 1;
            Appodeal.show(Appodeal.REWARDED_VIDEO);
        }

        if(nm==3)
        {
            Time.timeScale = 1;
            SceneManager.LoadScene("Menu");
        }
    }

    public void onRewardedVideoLoaded()
    {
        print("Video loaded");
    }

    public void onRewardedVideoFailedToLoad()
    {
        print("Video failed");
    }

    public void onRewardedVideoShown()
    {
        print("Video shown");
    }

    public void onRewardedVideoClosed(bool finished)
    {
        print("Video closed");
    }

    /// <summary>
    /// Adds a fixed 1500 whatever amount the ad reports, so 2000 becomes 3500, then freezes game
    /// time until an OnPauseMenu call sets timeScale back to 1.
    /// </summary>
    public void onRewardedVideoFinished(int amount, string name)
    {
        int Balance = PlayerPrefs.GetInt("Money");
        Balance += 1500;
        PlayerPrefs.SetInt("Money", Balance);
        TextMoney.text = PlayerPrefs.GetInt("Money").ToString();
        TextMoney2.text = PlayerPrefs.GetInt("Money").ToString();
        Time.timeScale = 0;
    }

    public void OnLanguage()
    {
        int Switched = 0;

        // Toggles between 0 and 1. Switched keeps the second check from undoing the first switch.
        // A stored value other than 0 or 1 is left unchanged.
        if(PlayerPrefs.GetInt("Lang")==0)
        {
            PlayerPrefs.SetInt("Lang", 1);
            Switched = 1;
        }

        if(Switched==0)
        {
            if (PlayerPrefs.GetInt("Lang") == 1)
            {
                PlayerPrefs.SetInt("Lang", 0);
            }
        }

        // Refreshes the name label for the newly stored language.
        if (PlayerPrefs.GetInt("Lang") == 0)
        {
            TextNameHouse.text = House[Sel].NameHouse;
        }

        if (PlayerPrefs.GetInt("Lang") == 1)
        {
            TextNameHouse.text = House[Sel].NameHouseENG;
        }
    }
}
