/*
 * Spins the object by RotateDir degrees per second on each axis, scaled by frame time so the speed
 * does not depend on frame rate.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    public Vector3 RotateDir;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        this.gameObject.transform.eulerAngles = new Vector3(this.gameObject.transform.eulerAngles.x + (RotateDir.x * Time.deltaTime),this.gameObject.transform.eulerAngles.y + (RotateDir.y * Time.deltaTime),this.gameObject.transform.eulerAngles.z + (RotateDir.z * Time.deltaTime));
    }
}
