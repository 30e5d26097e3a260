/*
 * Switches the runner's environment to the set matching the avatar's map level. OnStart maps the
 * level to an index into m_AssetsLevel and destroys the spawned platforms, obstacles and scenery.
 * It then gives the new prefab arrays to InfiniteObjectManager, retextures the skybox, sets fog
 * and glow colours, replaces InfiniteObjectHistory and reruns the generator's Start. OnStart is
 * first called ten frames after Start, one frame before TimeEffectManager.onMainMenu.
 */
using UnityEngine;
using System.Collections;

public class AssetsUnlocker : MonoBehaviour
{
	public AssetsEnvironement[] m_AssetsLevel = new AssetsEnvironement[0];
	public Material m_skyboxMat;

	public static AssetsUnlocker instance;
	public GlowEffect m_glowEffect;

	private InfiniteObjectManager m_infiniteObjectManager;

	/// <summary>
	/// -1 matches no index, so the first OnStart always loads, while later calls with an unchanged
	/// index return at once.
	/// </summary>
	private int m_assetLoadedIndex = -1;

	void Awake()
	{
		instance = this;
		m_infiniteObjectManager = GetComponent<InfiniteObjectManager>();
	}

	void Start()
	{
		StartCoroutine(StartDelayed());
	}
	IEnumerator StartDelayed()
	{
		for(int i = 0; i < 10; ++i)
			yield return 0;
		OnStart();

		yield return null;
		TimeEffectManager.instance.onMainMenu();
	}

	public void OnStart()
	{
		int newIndex = MapLeveling.instance.PlayerArrayLevel(Assets.Plugins.SmartLevelsMap.Scripts.LevelsMap.GetAvatarOnLevel());
		if(newIndex == m_assetLoadedIndex)
			return;

		InfiniteObjectGenerator.instance.clearObstacleQueue();

		Debug.Log("Asset loaded = " + newIndex);
		m_assetLoadedIndex = newIndex;

		string[] texName = new string[]{"_FrontTex", "_BackTex", "_LeftTex", "_RightTex", "_UpTex", "_DownTex" };

		DestroyChildren(m_infiniteObjectManager.platformParent.transform);
		DestroyChildren(m_infiniteObjectManager.obstacleParent.transform);
		DestroyChildren(m_infiniteObjectManager.sceneParent.transform);
		Resources.UnloadUnusedAssets();

		m_infiniteObjectManager.platforms = m_AssetsLevel[newIndex].m_platformObject;
		m_infiniteObjectManager.scenes = m_AssetsLevel[newIndex].m_sceneObject;
		m_infiniteObjectManager.obstacles = m_AssetsLevel[newIndex].m_obstacleObject;

		foreach (string part in texName)
		{
			// One texture fills all six skybox faces.
			m_skyboxMat.SetTexture(part, m_AssetsLevel[newIndex].m_skybox);
		}
		RenderSettings.fogColor = m_AssetsLevel[newIndex].m_fogColor;
		m_glowEffect.glowTint = m_AssetsLevel[newIndex].m_fogColor;

		// Destroy takes effect at frame end, so the new history component sits alongside the old
		// one until then.
		Destroy(GetComponent<InfiniteObjectHistory>());
		gameObject.AddComponent<InfiniteObjectHistory>();

		GetComponent<InfiniteObjectGenerator>().Start();
	}

	void DestroyChildren(Transform tr)
	{
		foreach (Transform child in tr){
			InfiniteObject _infinite = child.GetComponent<InfiniteObject>();
			Destroy(_infinite.gameObject);
		}
	}
}
