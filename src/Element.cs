using UnityEngine;

public class Element : MonoBehaviour
{
    [Header("Element Attributes")]
    public float rotateSpeed = 10f;

    /// <summary>
    /// It orbits its parent, so without one it removes itself.
    /// </summary>
    void Start()
    {
        if (transform.parent == null)
        {
            Destroy(transform.gameObject);
        }
    }

    void Update()
    {
        // Turns around the parent about world up at rotateSpeed degrees per second; one left
        // without a parent only waits for its Destroy.
        if (transform.parent != null)
        {
            transform.RotateAround(transform.parent.position, Vector3.up, rotateSpeed * Time.deltaTime);
        }
    }
}
