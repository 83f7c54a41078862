/*
 * Each frame, sets the UI Text to TextRus when PlayerPrefs "Lang" is 0 or to TextEng when it is 1,
 * assigning only when the text differs.
 */
using UnityEngine;
using UnityEngine.UI;

public class Language : MonoBehaviour
{
	public Text Text;
	public string TextRus;
	public string TextEng;

	void Start()
	{

	}

	void Update()
	{
		if (PlayerPrefs.GetInt("Lang") == 0)
		{
			if (Text.text != TextRus)
			{
				Text.text = TextRus;
			}
		}

		if (PlayerPrefs.GetInt("Lang") == 1)
		{
			if (Text.text != TextEng)
			{
				Text.text = TextEng;
			}
		}
	}
}
