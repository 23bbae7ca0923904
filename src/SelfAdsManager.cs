/*
 * Shows a promotion button in a mobile menu. ShowIfNeeded binds the calling menu's button and,
 * once the tutorial flag and a best score are stored, requests promotion details. LoadAdsDetails
 * reads the first entry of the JSON reply and picks a store link; unless the promoted app is
 * installed, it starts LoadPicture, which sets the panel image and shows the button. Update
 * alternates the button label while it is visible, and OpenStore or AdsBack return to the caller
 * menu. ShowIfNeeded must run before OpenStore or AdsBack, which use callerMenu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class SelfAdsManager : MonoBehaviour
{

	private string selectedAdsUrl = string.Empty;
	private Image imagePlane;
	private GameObject newsButton;
	private Text newsText;

	private GameAds selectedAds;

	private float newsButtonUpdateTime = 0f;

	private MobileMenu callerMenu;

	[SerializeField]
	public class GameAds
	{
		public string bundleID;
		public string img_Url_l;
		public string img_Url_p;
		public string GooglePlay_Url;
		public string GooglePlay_Mrk;
		public string Amazon_Url;
		public string Amazon_Mrk;
		public string iTunes_Url;
		public string iTunes_Mrk;
		public string WindowsStore_Url;
		public string WindowsStore_Mrk;
		public string appStoreUrl;
		public int tier;
	}

	private void Awake()
	{
		// Awake binds the button under this object's Main child and hides it; ShowIfNeeded later
		// rebinds newsButton and newsText to the caller menu's button.
		SelfAdsManager.instance = this;

		newsButton = GetComponent<Transform>().Find("Main").Find("NewsButton").gameObject;
		newsText = newsButton.GetComponent<Transform>().Find("Text").GetComponent<Text>();

		imagePlane = GetComponent<Transform>().Find("AdsPanel").Find("AdsImage").GetComponent<Image>();

		newsButton.SetActive(false);
	}



	/// <summary>
	/// While the button is visible, the timer counts up to 2 seconds, then resets and swaps the
	/// label between the two texts.
	/// </summary>
	private void Update()
	{
		if (newsButton.activeSelf)
		{
			if (newsButtonUpdateTime < 2f)
			{
				newsButtonUpdateTime += Time.deltaTime;
			}

			else
			{
				newsButtonUpdateTime = 0f;

				if (newsText.text.Equals("READ MORE"))
				{
					newsText.text = "GREAT NEWS FROM PREPARE FOR IMPACT!";
				}

				else
				{
					newsText.text = "READ MORE";
				}
			}

		}
	}

	public static SelfAdsManager instance;

	public void ShowIfNeeded(MobileMenu callerMenu)
	{

		this.callerMenu = callerMenu;
		
		newsButton = callerMenu.GetComponent<Transform>().Find("NewsButton").gameObject;
		newsText = newsButton.GetComponent<Transform>().Find("Text").GetComponent<Text>();

		// Details are requested only when TutorialPlayed is nonzero and LV1BestScoreWings is a
		// non-empty string; otherwise the button is hidden.
		if (PlayerPrefs.GetInt("TutorialPlayed", 0) != 0 && PlayerPrefs.GetString("LV1BestScoreWings", string.Empty) != string.Empty)
		{
			StartCoroutine(LoadAdsDetails());
		}

		else
		{
			newsButton.SetActive(false);
		}
	}

	/// <summary>
	/// Posts a small form with an authorization header and waits for the reply. An error, an empty
	/// JSON list or an installed promoted app each hide the button.
	/// </summary>
	IEnumerator LoadAdsDetails()
	{
		string url = "https://ads.example/prepareforimpact/promo_.html";
		WWWForm form = new WWWForm();
		form.AddField("request", "send");
		form.AddField("data", string.Empty);
		Dictionary<string, string> headers = new Dictionary<string, string>();
		string auth = "Basic " + System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("USERNAME:PASSWORD"));
		headers.Add("Authorization", auth);
		byte[] rawData = form.data;
		WWW www = new WWW(url, rawData, headers);

		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log(www.error);
			newsButton.SetActive(false);
		}

		else
		{
			JSONObject newJson = new JSONObject(www.text);

			if (newJson.Count > 0)
			{

				// Only the first entry of the reply is read.
				GameAds ads = new GameAds();
				ads.bundleID = newJson[0]["bundleID"].str;
				ads.img_Url_l = newJson[0]["img_Url_L"].str;
				ads.img_Url_p = newJson[0]["img_Url_P"].str;
				ads.GooglePlay_Url = newJson[0]["GooglePlay_Url"].str;
				ads.GooglePlay_Mrk = newJson[0]["GooglePlay_Mrk"].str;
				ads.Amazon_Url = newJson[0]["Amazon_Url"].str;
				ads.Amazon_Mrk = newJson[0]["Amazon_Mrk"].str;
				ads.iTunes_Url = newJson[0]["iTunes_Url"].str;
				ads.iTunes_Mrk = newJson[0]["iTunes_Mrk"].str;
				ads.WindowsStore_Url = newJson[0]["WindowsStore_Url"].str;
				ads.WindowsStore_Mrk = newJson[0]["WindowsStore_Mrk"].str;
				ads.tier = (int)newJson[0]["Tier"].n;
				// The link defaults to GooglePlay_Url and switches to GooglePlay_Mrk when
				// MobileUtility reports that store installed and the market link is non-empty.
				ads.appStoreUrl = ads.GooglePlay_Url;

				if (MobileUtility.GoogleStoreInstalled())
				{
					if (ads.GooglePlay_Mrk != string.Empty)
					{
						ads.appStoreUrl = ads.GooglePlay_Mrk;
					}
				}

				selectedAds = ads;
				selectedAdsUrl = selectedAds.appStoreUrl;

				// img_Url_l is downloaded only when the bundle named in the reply is not
				// installed.
				if (!MobileUtility.IsAppInstalled(ads.bundleID))
				{
					StartCoroutine(LoadPicture(selectedAds.img_Url_l));
				}

				else
				{
					newsButton.SetActive(false);
				}
			}

			else
			{
				newsButton.SetActive(false);
			}
		}
	}

	/// <summary>
	/// On success the whole downloaded texture becomes the panel sprite, with its pivot at the
	/// lower-left corner. The button is then shown with the headline label and a reset timer, so
	/// the first swap comes 2 seconds later; on error only a log line is written.
	/// </summary>
	IEnumerator LoadPicture(string url)
	{
		WWWForm form = new WWWForm();
		form.AddField("request", "send");
		form.AddField("data", string.Empty);
		Dictionary<string, string> headers = new Dictionary<string, string>();
		string auth = "Basic " + System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("USERNAME:PASSWORD"));
		headers.Add("Authorization", auth);
		byte[] rawData = form.data;
		WWW www = new WWW(url, rawData, headers);

		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log(www.error);
		}
		else
		{
			Texture2D texture = www.texture;
			imagePlane.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);


			newsButtonUpdateTime = 0f;
			newsText.text = "GREAT NEWS FROM PREPARE FOR IMPACT!";
			newsButton.SetActive(true);
		}
	}

	/// <summary>
	/// Opens the store link only if one was chosen, then returns to the caller menu; when that menu
	/// is named Main, the menu back scene is shown too.
	/// </summary>
	public void OpenStore()
	{
		if (selectedAdsUrl != string.Empty)
		{
			Application.OpenURL(selectedAdsUrl);
		}

		MobileMenuManager.instance.ShowMenu(callerMenu);

		if (callerMenu.name == "Main")
		{
			FindObjectOfType<MenuBackSceneManager>().Show();
		}
	}

	/// <summary>
	/// Takes the same return path as OpenStore without opening a link.
	/// </summary>
	public void AdsBack()
	{
		MobileMenuManager.instance.ShowMenu(callerMenu);

		if (callerMenu.name == "Main")
		{
			FindObjectOfType<MenuBackSceneManager>().Show();
		}
	}

}
