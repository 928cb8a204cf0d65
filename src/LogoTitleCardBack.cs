/*
 * Plays a timed intro: Start shows Logo and its whole child tree, then after LogoTimer seconds
 * Logo is destroyed and Title shown, and after TitleTimer seconds Title is destroyed and CardBack
 * shown.
 */
using UnityEngine;
using System.Collections;

public class LogoTitleCardBack : MonoBehaviour
{
    public float LogoTimer = 0f;
    public float TitleTimer = 0f;
    public GameObject CardBack = null;
    public GameObject Logo = null;
    public GameObject Title = null;
    public GameObject Ads = null;
    public GameObject Game = null;
    public GameObject YouDidIt = null;
    public GameObject UnityAds = null;
    // Use this for initialization
    void Start()
    {
        EnableAll(Logo);
        StartCoroutine(LogoAnimation());
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Logo is destroyed before Title is enabled, so the two never show together.
    /// </summary>
    IEnumerator LogoAnimation()
    {
        yield return new WaitForSeconds(LogoTimer);
        Destroy(Logo);
        EnableAll(Title);

        yield return new WaitForSeconds(TitleTimer);
        Destroy(Title);
        EnableAll(CardBack);
    }

    void EnableAll(GameObject obj)
    {
        obj.SetActive(true);
        ActiveRecursive(obj, true);
    }

    void DisableAll(GameObject obj)
    {
        obj.SetActive(false);
        ActiveRecursive(obj, false);
    }

    /// <summary>
    /// Sets each descendant's own active flag depth-first, so children left inactive in the scene
    /// also switch.
    /// </summary>
    void ActiveRecursive(GameObject obj, bool state)
    {
        foreach (Transform tr in obj.transform)
        {
            tr.gameObject.SetActive(state);
            ActiveRecursive(tr.gameObject, state);
        }
    }
}
