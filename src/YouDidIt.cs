/*
 * When enabled, turns off the directional light and spins the pumpkin each frame; after
 * PumpkinTimer seconds it shows the ad screen, hides its own object and children, and turns the
 * light back on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class YouDidIt : MonoBehaviour
{
	public int PumpkinTimer;
	public GameObject pumpkinObject;
	public float RotateSpeed;
	public GameObject AdScreen;
	public GameObject directionalLight;
	private void OnEnable()
	{
		directionalLight.SetActive(false);
		StartCoroutine(PumpkinAnimation());
	}

	private void Update()
	{
		pumpkinObject.transform.Rotate(Vector3.up * Time.deltaTime * RotateSpeed, Space.Self);
	}

	IEnumerator PumpkinAnimation()
	{
		yield return new WaitForSeconds(PumpkinTimer);
		EnableAll(AdScreen);
		DisableAll(gameObject);
		directionalLight.SetActive(true);
		yield return null;
	}

	/// <summary>
	/// Activates the object and only its direct children; deeper descendants keep whatever active
	/// state they had.
	/// </summary>
	private void EnableAll(GameObject obj)
	{
		obj.SetActive(true);
		foreach(Transform child in obj.transform)
		{
			child.gameObject.SetActive(true);
		}
	}

	private void DisableAll(GameObject obj)
	{
		obj.SetActive(false);
		foreach(Transform child in obj.transform)
		{
			child.gameObject.SetActive(false);
		}
	}

}
