/*
 * Keeps the camera at the horizontal offset from the target that it had at start, changing only x
 * each frame and leaving y and z alone.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour 
{
    public GameObject targetObject;
    private float distanceToTarget;

    // Use this for initialization
    void Start()
    {
        distanceToTarget = transform.position.x - targetObject.transform.position.x;
    }

    // Update is called once per frame
    void Update()
    {
        float targetObjectX = targetObject.transform.position.x;
        Vector3 newCameraPosition = transform.position;
        // Example: a camera that began 3 units right of the target stays 3 units right, so a
        // target at x 10 puts the camera at 13.
        newCameraPosition.x = targetObjectX + distanceToTarget; 
        transform.position = newCameraPosition;
    }
}
