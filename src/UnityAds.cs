using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAds : MonoBehaviour
{	
	[SerializeField] private string androidGameId;
	[SerializeField] private string iosGameId;
	[SerializeField] private bool testMode;
	// Start is called before the first frame update
	void Start()
	{
		string _gameId = null;
		if (androidGameId == null || iosGameId == null)
			return;

		#if UNITY_ANDROID
		_gameId = androidGameId;
		#elif UNITY_IOS
		_gameId = iosGameId;
		#elif UNITY_EDITOR
		if(Application.platform == RuntimePlatform.Android)
			_gameId = androidGameId;
		else
			_gameId = iosGameId;
		#endif
		if (Advertisement.isSupported && !Advertisement.isInitialized)
		{
			Advertisement.Initialize(_gameId, testMode);
		}
		DisableAll(gameObject);
	}

	private void OnEnable()
	{
		StartCoroutine(ShowAd());
	}

	private void EnableAll(GameObject obj)
	{
		obj.SetActive(true);
		ActiveRecursive(obj, true);
	}

	private void DisableAll(GameObject obj)
	{
		obj.SetActive(false);
		ActiveRecursive(obj, false);
	}

	private void ActiveRecursive(GameObject obj, bool state)
	{
		foreach (Transform child in obj.transform)
		{
			child.gameObject.SetActive(state);
			ActiveRecursive(child.gameObject, state);
		}
	}

	IEnumerator ShowAd()
	{
		while(Advertisement.isSupported && !Advertisement.IsReady())
			yield return new WaitForSeconds(.25f);
		if (Advertisement.IsReady())
		{
			Advertisement.Show();
		}
		DisableAll(gameObject);
	}

}
