/*
 * Drives a mobile front end made of MobileMenu panels: one current panel is open at a time, and
 * ShowMenu swaps panels and fills each one's widgets from PlayerPrefs. Awake and Start pick the
 * first panel, either the level carousel (returning from a scenario) or the main or warning panel.
 * Update handles the Escape key as back navigation and turns touches into carousel swipes or level
 * taps. The setter methods, called from UI buttons, change sprites and PlayerPrefs together. A
 * tapped level runs through StartTouchedLevel and FadeAndLoad, which preload the scene and hold it
 * until ContinueToScene sets canLoadScene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class MobileMenuManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake to the latest instance, so other objects can reach the menu without a
	/// reference.
	/// </summary>
	public static MobileMenuManager instance;
	/// <summary>
	/// The one open panel; ShowMenu closes it before opening the next, and Update reads its name to
	/// choose the back target.
	/// </summary>
	MobileMenu currentMenu;
	public MobileMenu mainMenu;
	public MobileMenu loadingMenu;
	public MobileMenu levelMenu;
	public MobileMenu settingsMenu;
	public MobileMenu termsMenu;
	public MobileMenu graphicsWarningMenu;

	Slider sensitivitySlider;
	Text sensitivityText;
	Image toggleXImage;
	Image toggleYImage;
	Sprite toggleActiveSprite;
	Sprite toggleDeactiveSprite;
	bool invertedX;
	bool invertedY;

	Sprite radioActiveSprite;
	Sprite radioDeactiveSprite;
	Image radioHighImage;
	Image radioLowImage;
	Image radioSubOffImage;
	Image radioSubOnImage;

	Vector2 swipePrevPos;
	Vector2 swipeStartPos;
	float swipeStartTime;
	float swipeDist; //> 0 right, < 0 left

	RectTransform levelPanel;
	/// <summary>
	/// Spacing between level cards in the carousel: card n is centred when the panel's anchored x
	/// is -340 * n, so the last card (8) sits at -2720.
	/// </summary>
	const int levelPanelWidth = 340;
	/// <summary>
	/// Index of the centred card, 0 to NumOfLevels - 1; it drives the highlighted point and the
	/// LerpLevels target.
	/// </summary>
	int currentLevelCentered;
	Image[] levelPointImages;
	/// <summary>
	/// Set by ContinueToScene; FadeAndLoad waits on it before activating the preloaded scene.
	/// </summary>
	bool canLoadScene;

	/// <summary>
	/// Card index set by TouchLevel; -1 means no card is pending, and a swipe resets it so a drag
	/// that began on a card does not start that level.
	/// </summary>
	public int touchedLevel;
	/// <summary>
	/// Card to re-centre on when the menu scene is entered from a scenario; -1 means a normal
	/// start.
	/// </summary>
	int backToLevel;
	PlayEffect buttonSound;
	public MenuBackSceneManager myMenuBackSceneManager;

	/// <summary>
	/// Once true, Update ignores all input, so a level that is fading out cannot be started twice
	/// or backed out of.
	/// </summary>
	bool levelStarting;

	const int NumOfLevels = 9;



	/// <summary>
	/// Works out backToLevel before Start reads it, and destroys the carried-over scenario objects
	/// so they do not stay in the menu scene.
	/// </summary>
	void Awake () {
		instance = this;
		backToLevel = -1;
		if (FindObjectOfType<ElevgenEditorScenario>()) {
			// A level editor scenario returns to card 8.
			backToLevel = 8;
			Destroy (FindObjectOfType<ElevgenEditorScenario>().gameObject);
		} else if (GameObject.Find ("Logger")) {
			//back on tutorial scenarios
			if (EvacGameLogger.loggerInstance.isCompleted && EvacGameLogger.loggerInstance.levelNum <= 6)
				backToLevel = EvacGameLogger.loggerInstance.levelNum + 1;
			else
				backToLevel = EvacGameLogger.loggerInstance.levelNum;
			// For example, a completed run of level 3 returns to card 4; a failed run, or any run
			// of level 7 or 8, returns to that same card.
			Destroy (EvacGameLogger.loggerInstance.gameObject);
		}

		toggleActiveSprite = Resources.Load<Sprite>("Toggle_Active");
		toggleDeactiveSprite = Resources.Load<Sprite>("Toggle_Deactive");
		radioActiveSprite = Resources.Load<Sprite>("Radio_Active");
		radioDeactiveSprite = Resources.Load<Sprite>("Radio_Deactive");

		touchedLevel = -1;
		levelStarting = false;
	}



	/// <summary>
	/// Runs after every Awake, so the ButtonSound and Scene objects can be found here.
	/// </summary>
	void Start () {
		buttonSound = GameObject.Find("ButtonSound").GetComponent<PlayEffect>();

		if (backToLevel >= 0) {
			//back on levelEditor scenario or tutorial scenarios
			GameObject.Find("Scene").GetComponent<MenuBackSceneManager>().Hide();
			// ShowMenu builds levelPointImages while currentLevelCentered is still 0, so the
			// points are set again below once the return card is known.
			ShowMenu (levelMenu);
			currentLevelCentered = backToLevel;
			//update points below
			for (int i = 0; i < NumOfLevels; i++) {
				if (i == currentLevelCentered)
					levelPointImages [i].sprite = radioActiveSprite;
				else
					levelPointImages [i].sprite = radioDeactiveSprite;
			}
			// Slides the carousel to the return card, e.g. card 4 goes to x = -1360.
			StartCoroutine(LerpLevels (currentLevelCentered * -levelPanelWidth));
		} else {
			//no back here, normal start
			if (PlayerPrefs.GetInt("GraphicsWarningShown", 0) == 0)
				ShowMenu (graphicsWarningMenu);
			else
				ShowMenu (mainMenu);
		}

		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;

		StartCoroutine(FadeIn());

		DBManager.sendData();
	}



	/// <summary>
	/// Closes the current panel, opens menu, and, keyed on the panel's name, looks up its widgets
	/// by hierarchy path and syncs them with PlayerPrefs; menus with other names only open.
	/// </summary>
	public void ShowMenu (MobileMenu menu) {
		if (currentMenu != null) {
			// Leaving the warning panel records it as seen, so Start shows it on the first run
			// only.
			if (currentMenu.name == "QualityWarning") {
				PlayerPrefs.SetInt("GraphicsWarningShown", 1);
				PlayerPrefs.Save();
			}
			currentMenu.IsOpen = false;
		}
		currentMenu = menu;

		if (menu != null) {
			currentMenu.IsOpen = true;
		}

		switch (menu.name) {
		case "Main":
			SelfAdsManager.instance.ShowIfNeeded (menu);
			break;
			
		case "Controls":
			sensitivitySlider = GameObject.Find ("GUI/Controls/Base/Slider").GetComponent<Slider>();
			sensitivityText = GameObject.Find ("GUI/Controls/Base/Perc").GetComponent<Text>();
			int sensitivity = PlayerPrefs.GetInt ("IntSensitivity", -1);
			// -1 marks a missing key: the first visit stores and shows 50.
			if (sensitivity == -1) {
				PlayerPrefs.SetInt ("IntSensitivity", 50);
				PlayerPrefs.Save ();
				sensitivity = 50;
				sensitivityText.text = "50%";
			}
			sensitivitySlider.value = sensitivity;
			toggleXImage = GameObject.Find ("GUI/Controls/Base/Toggle_X").GetComponent<Image>();
			toggleYImage = GameObject.Find ("GUI/Controls/Base/Toggle_Y").GetComponent<Image>();
			// Only the exact string "Yes" counts as inverted; a missing key reads as not inverted.
			if (PlayerPrefs.GetString ("InvertVerticalAxis").Equals ("Yes")) {
				toggleYImage.sprite = toggleActiveSprite;
				invertedY = true;
			} else {
				toggleYImage.sprite = toggleDeactiveSprite;
				invertedY = false;
			}
			if (PlayerPrefs.GetString ("InvertHorizontalAxis").Equals ("Yes")) {
				toggleXImage.sprite = toggleActiveSprite;
				invertedX = true;
			} else {
				toggleXImage.sprite = toggleDeactiveSprite;
				invertedX = false;
			}
			break;
			
		case "Graphics":
			radioHighImage = GameObject.Find ("GUI/Graphics/Base/Toggle_High").GetComponent<Image>();
			radioLowImage = GameObject.Find ("GUI/Graphics/Base/Toggle_Low").GetComponent<Image>();
			if (PlayerPrefs.GetString ("MobileQuality").Equals ("Low")) {
				radioHighImage.sprite = radioDeactiveSprite;
				radioLowImage.sprite = radioActiveSprite;
			} else if (PlayerPrefs.GetString ("MobileQuality").Equals ("High")) {
				radioHighImage.sprite = radioActiveSprite;
				radioLowImage.sprite = radioDeactiveSprite;
			} else {
				//MobileQuality is not set yet, set it to High at half of the max mobile resolution
				int MaxW = PlayerPrefs.GetInt("MobileMaxWidth",0), MaxH = PlayerPrefs.GetInt("MobileMaxHeight",0);
				// If either stored maximum is 0 (unset), the current display resolution is used;
				// e.g. 2560x1440 gives a 1280x720 full-screen resolution.
				if(MaxW == 0 || MaxH == 0){
					MaxW = Screen.currentResolution.width;
					MaxH = Screen.currentResolution.height;
				}
				Screen.SetResolution(MaxW/2, MaxH/2, true);
				QualitySettings.SetQualityLevel(7);
				radioHighImage.sprite = radioActiveSprite;
				radioLowImage.sprite = radioDeactiveSprite;
				PlayerPrefs.SetString ("MobileQuality", "High");
				PlayerPrefs.Save ();
			}
			break;
			
		case "Audio":
			radioSubOnImage = GameObject.Find ("GUI/Audio/Base/Toggle_Enabled").GetComponent<Image>();
			radioSubOffImage = GameObject.Find ("GUI/Audio/Base/Toggle_Disabled").GetComponent<Image>();
			if (PlayerPrefs.GetInt ("UseSubtitles", -1) == 1) {
				radioSubOffImage.sprite = radioDeactiveSprite;
				radioSubOnImage.sprite = radioActiveSprite;
			} else if (PlayerPrefs.GetInt ("UseSubtitles", -1) == 0) {
				radioSubOffImage.sprite = radioActiveSprite;
				radioSubOnImage.sprite = radioDeactiveSprite;
			} else {
				// With no stored choice, subtitles default to off for an English system language
				// and on otherwise, and that choice is saved.
				if (Application.systemLanguage == SystemLanguage.English) {
					radioSubOffImage.sprite = radioActiveSprite;
					radioSubOnImage.sprite = radioDeactiveSprite;
					PlayerPrefs.SetInt ("UseSubtitles", 0);
				} else {
					radioSubOffImage.sprite = radioDeactiveSprite;
					radioSubOnImage.sprite = radioActiveSprite;
					PlayerPrefs.SetInt ("UseSubtitles", 1);
				}
				PlayerPrefs.Save ();
			}
			break;
				
		case "Levels":
			SelfAdsManager.instance.ShowIfNeeded (menu);

			levelPanel = GameObject.Find ("GUI/Levels/LevelPanel").GetComponent<RectTransform>();
			string levelBestScoreWing = string.Empty;
			int levelBestScore = 0;
			RectTransform levelButtonPanel;
			// Only the cards Level_01 to Level_08 get lock and score handling here.
			for (int i = 1; i < 9; i++) {
				levelButtonPanel = levelPanel.Find ("Level_0" + i + "/Base").GetComponent<RectTransform>();
				// Card 1 unlocks once the tutorial has been played; card i > 1 unlocks once level
				// i - 1 has a stored best-score string.
				if ((i == 1 && PlayerPrefs.GetInt("TutorialPlayed", 0) == 0) || (i != 1 && PlayerPrefs.GetString("LV" + (i-1) + "BestScoreWings", string.Empty).Equals(string.Empty))) {
					levelButtonPanel.Find ("Unlocked").gameObject.SetActive (false);
					levelButtonPanel.Find ("Locked").gameObject.SetActive (true);
				} else {
					levelButtonPanel.Find ("Unlocked").gameObject.SetActive (true);
					levelButtonPanel.Find ("Locked").gameObject.SetActive (false);
                    levelBestScoreWing = PlayerPrefs.GetString("LV" + i + "BestScoreWings", string.Empty);
					levelBestScore = PlayerPrefs.GetInt("LV" + i + "BestTimeScore", 0);
					// Cards above 6, and cards with no best score yet, show the description labels
					// instead of the score and medal.
					if (levelBestScoreWing == string.Empty || i > 6) {
						levelButtonPanel.Find ("Unlocked/Label_Description1").gameObject.SetActive (true);
						levelButtonPanel.Find ("Unlocked/Label_Description2").gameObject.SetActive (true);
						levelButtonPanel.Find ("Unlocked/Label_BestScore").gameObject.SetActive (false);
						levelButtonPanel.Find ("Unlocked/Label_Trophy").gameObject.SetActive (false);
						levelButtonPanel.Find ("Unlocked/Label_Score").gameObject.SetActive (false);
						levelButtonPanel.Find ("Unlocked/Badge").gameObject.SetActive (false);
					} else {
						levelButtonPanel.Find ("Unlocked/Label_Description1").gameObject.SetActive (false);
						levelButtonPanel.Find ("Unlocked/Label_Description2").gameObject.SetActive (false);
						levelButtonPanel.Find ("Unlocked/Label_BestScore").gameObject.SetActive (true);
						levelButtonPanel.Find ("Unlocked/Label_Trophy").gameObject.SetActive (true);
						levelButtonPanel.Find ("Unlocked/Label_Score").gameObject.SetActive (true);
						levelButtonPanel.Find ("Unlocked/Badge").gameObject.SetActive (true);
						UnityEngine.Object[] medals = Resources.LoadAll("Medals");
						// The medal sprite is the one in Resources/Medals named after the stored
						// string plus "Medal".
						levelButtonPanel.Find ("Unlocked/Badge").GetComponent<Image>().sprite = (Sprite) Array.Find (medals, x => x.name == levelBestScoreWing+"Medal");
						// The best time is stored in seconds: 125 shows as "2m 05s".
						levelButtonPanel.Find ("Unlocked/Label_Score").GetComponent<Text>().text = "" + (levelBestScore/60) + "m " + ((levelBestScore%60).ToString("00")) + "s";
					}
                    // Cleared so the next card starts from empty values.
                    levelBestScoreWing = string.Empty;
                    levelBestScore = 0;
                }
			}

			//init point image
			levelPointImages = new Image[NumOfLevels];
			for (int i = 0; i < NumOfLevels; i++) {
				levelPointImages[i] = GameObject.Find("GUI/Levels/PointsPanel/Point"+i).GetComponent<Image>();
				if(i == currentLevelCentered)
					levelPointImages[i].sprite = radioActiveSprite;
				else
					levelPointImages[i].sprite = radioDeactiveSprite;
			}
			break;

		default:
			break;
		}
	}



	/// <summary>
	/// Reads the slider as a whole percent, shows it and saves it at once.
	/// </summary>
	public void SetSensitivity () {
		sensitivityText.text = ((int)sensitivitySlider.value) + "%";
		PlayerPrefs.SetInt ("IntSensitivity", (int)sensitivitySlider.value);
		PlayerPrefs.Save ();
	}



	/// <summary>
	/// Flips the vertical inversion flag, its toggle sprite and the stored "Yes"/"No" together, so
	/// the three stay in step.
	/// </summary>
	public void SetInvertVAxis () {
		if (invertedY) {
			toggleYImage.sprite = toggleDeactiveSprite;
			invertedY = false;
			PlayerPrefs.SetString ("InvertVerticalAxis", "No");
		} else {
			toggleYImage.sprite = toggleActiveSprite;
			invertedY = true;
			PlayerPrefs.SetString ("InvertVerticalAxis", "Yes");
		}
		PlayerPrefs.Save ();
	}



	public void SetInvertHAxis () {
		if (invertedX) {
			toggleXImage.sprite = toggleDeactiveSprite;
			invertedX = false;
			PlayerPrefs.SetString ("InvertHorizontalAxis", "No");
		} else {
			toggleXImage.sprite = toggleActiveSprite;
			invertedX = true;
			PlayerPrefs.SetString ("InvertHorizontalAxis", "Yes");
		}
		PlayerPrefs.Save ();
	}



	/// <summary>
	/// 0 picks quality level 8 and stores "Low"; any other value picks level 7 and stores "High",
	/// the same pair ShowMenu applies by default.
	/// </summary>
	public void SetQualityLevel (int level) {
		if (level == 0) {
			radioHighImage.sprite = radioDeactiveSprite;
			radioLowImage.sprite = radioActiveSprite;
			QualitySettings.SetQualityLevel(8);
			PlayerPrefs.SetString ("MobileQuality", "Low");
		} else {
			radioHighImage.sprite = radioActiveSprite;
			radioLowImage.sprite = radioDeactiveSprite;
			QualitySettings.SetQualityLevel(7);
			PlayerPrefs.SetString ("MobileQuality", "High");
		}
		PlayerPrefs.Save ();
	}



	/// <summary>
	/// 0 turns subtitles off, any other value turns them on, and the value is stored as given.
	/// </summary>
	public void SetSubtitles (int onOff) {
		if (onOff == 0) {
			radioSubOnImage.sprite = radioDeactiveSprite;
			radioSubOffImage.sprite = radioActiveSprite;
		} else {
			radioSubOffImage.sprite = radioDeactiveSprite;
			radioSubOnImage.sprite = radioActiveSprite;
		}
		PlayerPrefs.SetInt("UseSubtitles", onOff);
		PlayerPrefs.Save ();
	}



	/// <summary>
	/// Waits half a second before starting a 2.5 s fade-in.
	/// </summary>
	IEnumerator FadeIn () {
		yield return new WaitForSeconds(0.5f);
		FadeInOut.instance.FadeIn(2.5f);
	}



	void Update () {
		// All input is ignored once a level is starting.
		if (!levelStarting) {
			if (Input.GetKeyDown (KeyCode.Escape)) {
				switch (currentMenu.name) {
				case "Controls":
					ShowMenu(settingsMenu);
					break;

				case "Graphics":
					ShowMenu(settingsMenu);
					break;
				
				case "Audio":
					ShowMenu(settingsMenu);
					break;

				case "About":
					ShowMenu(settingsMenu);
					break;

				case "Settings":
					myMenuBackSceneManager.Show();
					ShowMenu(mainMenu);
					break;

				case "Levels":
					myMenuBackSceneManager.Show();
					ShowMenu(mainMenu);
					break;

				case "Main":
					Application.Quit();
					break;

				case "Terms":
					ShowMenu(settingsMenu);
					break;

				case "QualityWarning":
					ShowMenu(settingsMenu);
					break;

				// The loading panel ignores Escape; the main panel and any unnamed panel quit the
				// app.
				case "Loading":
					break;

				default:
					Application.Quit();
					break;
				}
			}

			if (currentMenu.name == "Levels") {
				if (Input.touchCount > 0) {
					// Only the first touch is used.
					Touch touch = Input.touches [0];
					switch (touch.phase) {
					case TouchPhase.Began:
						swipePrevPos = touch.position;
						swipeStartPos = touch.position;
						swipeStartTime = Time.time;
						swipeDist = 0;
						break;
					
					case TouchPhase.Moved:
						float deltaSwipe = touch.position.x - swipePrevPos.x;
						// Drags move the panel only while it is inside 0 to -2720, so a drag can
						// overshoot an end by at most one frame's movement.
						if ((deltaSwipe > 0 && levelPanel.anchoredPosition.x < 0) || (deltaSwipe < 0 && levelPanel.anchoredPosition.x > -levelPanelWidth*(NumOfLevels-1))) {
							levelPanel.anchoredPosition = new Vector2 (levelPanel.anchoredPosition.x + deltaSwipe, levelPanel.anchoredPosition.y);
						}
						swipePrevPos = touch.position;
						swipeDist = touch.position.x - swipeStartPos.x;
						break;
					
					case TouchPhase.Stationary:
						break;
					
					case TouchPhase.Ended:
						float touchTime = Time.time - swipeStartTime;
						swipeDist = touch.position.x - swipeStartPos.x;
						// A finger that moved more than 40 px either way counts as a swipe; a
						// shorter movement counts as a tap.
						if (swipeDist < -40 || swipeDist > 40) {
							//swipe
							touchedLevel = -1;
							//calcolo level centrato
							if (touchTime > 0.2) {
								// A slow drag (over 0.2 s) snaps to the nearest card, e.g. x =
								// -900 gives round(2.65) = card 3.
								currentLevelCentered = Mathf.RoundToInt(-levelPanel.anchoredPosition.x/levelPanelWidth);
							} else if (swipeDist < 0) {
								// A quick flick steps 1 to 4 cards by distance (past 40, 120, 240,
								// 360 px), clamped to 0..8; e.g. -250 px from card 2 lands on card
								// 5.
								if (currentLevelCentered < 8) {
									currentLevelCentered++;
									if (swipeDist < -120 && currentLevelCentered < 8) {
										currentLevelCentered++;
										if (swipeDist < -240 && currentLevelCentered < 8) {
											currentLevelCentered++;
											if (swipeDist < -360 && currentLevelCentered < 8) {
												currentLevelCentered++;
											}
										}
									}
								}
							} else {
								//swipeDist > 0
								if (currentLevelCentered > 0) {
									currentLevelCentered--;
									if (swipeDist > 120 && currentLevelCentered > 0) {
										currentLevelCentered--;
										if (swipeDist > 240 && currentLevelCentered > 0) {
											currentLevelCentered--;
											if (swipeDist > 360 && currentLevelCentered > 0) {
												currentLevelCentered--;
											}
										}
									}
								}
							}
							//update points below
							for (int i = 0; i < NumOfLevels; i++) {
								if (i == currentLevelCentered)
									levelPointImages [i].sprite = radioActiveSprite;
								else
									levelPointImages [i].sprite = radioDeactiveSprite;
							}

							//lerp
							StartCoroutine(LerpLevels (currentLevelCentered * -levelPanelWidth));
						} else if (touchedLevel >= 0) {
							// A tap on a card starts that level; the 0.5 s fade-out matches the
							// 0.2 s plus 0.3 s waits before loading begins.
							levelStarting = true;
							buttonSound.Play();
							FadeInOut.instance.FadeOut(0.5f);
							StartCoroutine(StartTouchedLevel(touchedLevel));
						}
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Each frame lerps from the current x toward finalX with t = time * 2; Mathf.Lerp clamps t at
	/// 1, so the last frame, where time has passed 0.5, lands exactly on finalX.
	/// </summary>
	IEnumerator LerpLevels (int finalX) {
		float time = 0;
		while (time < 0.5f) {
			time += Time.deltaTime;
			levelPanel.anchoredPosition = new Vector2 (Mathf.Lerp (levelPanel.anchoredPosition.x, finalX, time*2), levelPanel.anchoredPosition.y);
			yield return new WaitForSeconds(0);
		}
	}

	IEnumerator StartTouchedLevel (int levelNumber) {
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(FadeAndLoad(levelNumber));
	}
	
	IEnumerator FadeAndLoad (int levelNumber) {
		yield return new WaitForSeconds(0.3f);
		// Card 8 loads the editor scene straight away, with no loading panel and no wait for a
		// touch.
		if (levelNumber == 8) {
			AsyncOperation loadSceneOperation = SceneManager.LoadSceneAsync ("LevelEditor");
			loadSceneOperation.allowSceneActivation = true;
		} else {
			ShowMenu (loadingMenu);
			// Shows only the loading marker that matches the level.
			for (int i = 0; i < 7; i++) {
				if (i == levelNumber)
					loadingMenu.GetComponent<RectTransform>().Find("Base/Here"+i).gameObject.SetActive(true);
				else
					loadingMenu.GetComponent<RectTransform>().Find("Base/Here"+i).gameObject.SetActive(false);
			}
			
			if (levelNumber == 7) {
				// Spawned before the scene load and kept with DontDestroyOnLoad, so it survives
				// into the generated level's scene.
				DontDestroyOnLoad(Instantiate(Resources.Load("Prefabs/ElevgenRandom")));
			}
			
			string sceneName = string.Empty;
			// Each case hides the two map images that do not belong to the level, then sets the
			// plane and description text and the scene to load.
			switch (levelNumber) {
			case 0:
				loadingMenu.GetComponent<RectTransform>().Find("Base/MapImage777").gameObject.SetActive(false);
				loadingMenu.GetComponent<RectTransform>().Find("Base/MapImage145").gameObject.SetActive(false);
				loadingMenu.GetComponent<RectTransform>().Find("PlaneText").GetComponent<Text>().text = "AIRBUS A320";
				loadingMenu.GetComponent<RectTransform>().Find("Base/LevelDescriptionText").GetComponent<Text>().text = "Boarding";
				sceneName = "EG00_Tutorial_A320";
				break;

			case 1:
				loadingMenu.GetComponent<RectTransform>().Find("Base/MapImage320").gameObject.SetActive(false);
				loadingMenu.GetComponent<RectTransform>().Find("Base/MapImage145").gameObject.SetActive(false);
				loadingMenu.GetComponent<RectTransform>().Find("PlaneText").GetComponent<Text>().text = "BOEING 777";
				loadingMenu.GetComponent<RectTransform>().Find("Base/LevelDescriptionText").GetComponent<Text>().text = "Runway overrun and fire";
				sceneName = "EG01_Overrun_777";
				break;

			case 2:
				loadingMenu.GetComponent<RectTransform>().Find("Base/MapImage777").gameObject.SetActive(false);
				loadingMenu.GetComponent<RectTransform>().Find("Base/MapImage145").gameObject.SetActive(false);
				loadingMenu.GetComponent<RectTransform>().Find("PlaneText").GetComponent<Text>().text = "AIRBUS A320";
				loadingMenu.GetComponent<RectTransform>().Find("Base/LevelDescriptionText").GetComponent<Text>().text = "Emergency water landing after severe bird strike";
				sceneName = "EG02_UnplannedDitching_A320";
				break;

			case 3:
				loadingMenu.GetComponent<RectTransform>().Find("Base/MapImage320").gameObject.SetActive(false);
				loadingMenu.GetComponent<RectTransform>().Find("Base/MapImage145").gameObject.SetActive(false);
				loadingMenu.GetComponent<RectTransform>().Find("PlaneText").GetComponent<Text>().text = "BOEING 777";
				loadingMenu.GetComponent<RectTransform>().Find("Base/LevelDescriptionText").GetComponent<Text>().text = "Ground collision between planes after runway incursion";
				sceneName = "EG03_AFatalEncounter";
				break;

			case 4:
				loadingMenu.GetComponent<RectTransform>().Find("Base/MapImage777").gameObject.SetActive(false);
				loadingMenu.GetComponent<RectTransform>().Find("Base/MapImage145").gameObject.SetActive(false);
				loadingMenu.GetComponent<RectTransform>().Find("PlaneText").GetComponent<Text>().text = "AIRBUS A320";
				loadingMenu.GetComponent<RectTransform>().Find("Base/LevelDescriptionText").GetComponent<Text>().text = "Crash landing following uncontained engine failure with rapid decompression";
				sceneName = "EG04_Survivor";
				break;

			case 5:
				loadingMenu.GetComponent<RectTransform>().Find("Base/MapImage777").gameObject.SetActive(false);
				loadingMenu.GetComponent<RectTransform>().Find("Base/MapImage320").gameObject.SetActive(false);
				loadingMenu.GetComponent<RectTransform>().Find("PlaneText").GetComponent<Text>().text = "EMBRAER 145";
				loadingMenu.GetComponent<RectTransform>().Find("Base/LevelDescriptionText").GetComponent<Text>().text = "Rejected take-off after tire burst";
				sceneName = "EG05_RejectedTakeOff";
				break;

			case 6:
				loadingMenu.GetComponent<RectTransform>().Find("Base/MapImage777").gameObject.SetActive(false);
				loadingMenu.GetComponent<RectTransform>().Find("Base/MapImage320").gameObject.SetActive(false);
				loadingMenu.GetComponent<RectTransform>().Find("PlaneText").GetComponent<Text>().text = "EMBRAER 145";
				loadingMenu.GetComponent<RectTransform>().Find("Base/LevelDescriptionText").GetComponent<Text>().text = "Fumes in the cabin during final approach";
				sceneName = "EG06_CabinSmoke";
				break;
				
			case 7:
				loadingMenu.GetComponent<RectTransform>().Find("Base/MapImage777").gameObject.SetActive(false);
				loadingMenu.GetComponent<RectTransform>().Find("Base/MapImage145").gameObject.SetActive(false);
				loadingMenu.GetComponent<RectTransform>().Find("PlaneText").GetComponent<Text>().text = "AIRBUS A320";
				loadingMenu.GetComponent<RectTransform>().Find("Base/LevelDescriptionText").GetComponent<Text>().text = "Automatically generating a new evacuation mission...";
				sceneName = "AirbusA320";
				break;
			}
			FadeInOut.instance.FadeIn(0.5f);
			AsyncOperation loadSceneOperation = SceneManager.LoadSceneAsync (sceneName);
			
			// With activation held back, loading stops at progress 0.9 until activation is
			// allowed, so the loop waits for that point.
			loadSceneOperation.allowSceneActivation = false;
			while (!loadSceneOperation.isDone && loadSceneOperation.progress < 0.9f) {
				yield return null;
			}
			
			// Reset after loading, so only a ContinueToScene call made after this point lets the
			// scene start.
			canLoadScene = false;
			loadingMenu.GetComponent<RectTransform>().Find("LoadingText").gameObject.SetActive(false);
			
			GameObject touchToStartButtonGO = loadingMenu.GetComponent<RectTransform>().Find("TouchToStartButton").gameObject;
			// Blinks the start button every half second until the player presses it.
			while (!canLoadScene) {
				touchToStartButtonGO.SetActive(!touchToStartButtonGO.activeSelf);
				yield return new WaitForSeconds(0.5f);
			}
			
			FadeInOut.instance.FadeOut(0.3f);
			yield return new WaitForSeconds(0.3f);
			// The scene is activated only after the 0.3 s fade-out has finished.
			loadSceneOperation.allowSceneActivation = true;
		}
	}



	/// <summary>
	/// Called by the loading panel's start button; FadeAndLoad notices it within half a second.
	/// </summary>
	public void ContinueToScene () {
		canLoadScene = true;
	}



	/// <summary>
	/// A level card's touch sets the level that a tap, ending without a swipe, starts.
	/// </summary>
	public void TouchLevel (int level) {
		touchedLevel = level;
	}



	/// <summary>
	/// Opens the page in the system browser through Application.OpenURL.
	/// </summary>
	public void OpenMoreGames () {
		Application.OpenURL("http://studio.example/apps/");
	}



	public void OpenSite () {
		Application.OpenURL("http://studio.example/");
	}



	public void OpenFacebook () {
		Application.OpenURL("https://www.facebook.com/examplestudio/");
	}



	public void OpenTwitter () {
		Application.OpenURL("https://twitter.com/ExampleStudio");
	}



	public void OpenYouTube () {
		Application.OpenURL("https://www.youtube.com/user/ExampleStudio");
	}



	/// <summary>
	/// Centres the given card and moves the highlighted point to it, as a swipe does; level should
	/// be 0 to 8, since it indexes levelPointImages.
	/// </summary>
	public void GoToLevel (int level) {
		currentLevelCentered = level;
		//update points below
		for (int i = 0; i < NumOfLevels; i++) {
			if (i == currentLevelCentered)
				levelPointImages [i].sprite = radioActiveSprite;
			else
				levelPointImages [i].sprite = radioDeactiveSprite;
		}
		
		//lerp
		StartCoroutine(LerpLevels (currentLevelCentered * -levelPanelWidth));
	}
}
