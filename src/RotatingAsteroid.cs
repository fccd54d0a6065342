using UnityEngine;

/// <summary>
/// Spins this object around world up each frame for scenery.
/// </summary>
public class RotatingAsteroid : MonoBehaviour
{
    [SerializeField]
    private float RotateSpeed = 4;
    private float GlobalSpeedModifier = 5;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Degrees per second is RotateSpeed times the modifier, 4 x 5 = 20 by default.
        transform.Rotate(Vector3.up, Time.deltaTime * RotateSpeed * GlobalSpeedModifier);
    }
}
