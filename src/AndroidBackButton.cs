/*
 * Handles the back key (Escape). In gameplay it starts a quit: when an interstitial ad is loaded
 * and ads aren't blocked, it shows the ad and quits once the ad is dismissed. In any other GUI
 * state it sends OnClick to the first active menu. IsQuitting blocks repeat quits.
 */
using UnityEngine;

public class AndroidBackButton : MonoBehaviour
{
	public GameObject m_endGame;
	public GameObject m_map;
	public GameObject m_options;
	public GameObject m_pause;
	public GameObject m_resume;

	private GameObject[] allMenus;

	public static bool IsQuitting = false;

	private void Awake()
	{
		IsQuitting = false;
		// Array order is the priority: if several menus are active, only the earliest one gets
		// OnClick.
		allMenus = new GameObject[5] { m_endGame, m_map, m_options, m_pause, m_resume };
	}

	private void LateUpdate()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if(GUIManager.instance.getGuiState() == GUIManager.GuiState.Game)
				quitRequest();
			else
			{
				foreach (GameObject menu in allMenus)
				{
					if (menu.activeInHierarchy)
					{
						menu.SendMessage("OnClick", SendMessageOptions.RequireReceiver);
						break;
					}
				}
			}
		}
	}

	private void quitRequest()
	{
		if (IsQuitting)
			return;

		IsQuitting = true;
		if(AdMobManager.instance.IsAdLoaded && PlayerPrefs.GetInt("_AdsBlocked", 0) == 0)
		{
			AdMobManager.instance.OnAdsDismissed += quitApplication;
			AdMobManager.instance.ShowInterstitial(true);
		}
		else
		{
			Application.Quit();
		}
	}

	private void quitApplication()
	{
		AdMobManager.instance.OnAdsDismissed -= quitApplication;
		Application.Quit();
	}

}
