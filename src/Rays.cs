using UnityEngine;

/// <summary>
/// Spins the light-ray decoration in place at RotateSpeed degrees per second.
/// </summary>
public class Rays : MonoBehaviour {
  public float RotateSpeed;
  // Use this for initialization
  void Start()
  {
    // Keeps the rays across scene loads so the spin carries on without a restart.
    DontDestroyOnLoad(gameObject);
  }

  // Update is called once per frame
  void Update () 
  {
    // Vector3.down times -1 is up, so this turns about the local y axis.
    transform.Rotate(Vector3.down * Time.deltaTime * RotateSpeed * -1, Space.Self);
  }

  public void SetCoords(Vector3 coords)
  {
    transform.position = coords;
  }

  public void Deactivate()
  {
    gameObject.active = false;
  }

  public void Activate()
  {
    gameObject.active = true;
  }

}
