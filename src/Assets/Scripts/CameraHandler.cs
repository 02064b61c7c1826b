using UnityEngine;

public class CameraHandler : MonoBehaviour
{
    //World movement speed
    public float moveSpeed;
    private Vector3 camTargetPos;
    private Quaternion camTargetRot;

    //Three-quarters camera offsets
    public Vector3 camOffsetPos;
    public Vector3 camOffsetRot;

    //Camera's speed to target
    public float dragSpeed = 1.5f;

    //Zoom variables
    private float currZoom = 1f;
    public float maxZoom = 1f;
    public float zoomSpeed = 0.05f;

    void Start()
    {
        camTargetPos = transform.position;
        camTargetRot = transform.rotation;
    }

    void Update()
    {
        //Calculate movement from keys
        Vector3 moveVec = new Vector3((Input.GetKey("a") ? -1 : 0) + (Input.GetKey("d") ? 1 : 0),
                                      0,
                                    (Input.GetKey("w") ? 1 : 0) + (Input.GetKey("s") ? -1 : 0));

        //Move camera target by moveVec
        camTargetPos += moveVec.normalized * (moveSpeed * Time.deltaTime);

        //Change static zoom value
        currZoom = Mathf.Clamp(currZoom - Input.mouseScrollDelta.y * zoomSpeed, 0, maxZoom);

        //Calc zoom pos and rot
        Vector3 zoomPos = Vector3.Slerp(camTargetPos + camOffsetPos, camTargetPos, currZoom);
        // At currZoom 0 the view sits at the full offset position and rotation. At 1 it sits on
        // the target itself. Slerp clamps t, so a maxZoom above 1 acts like 1.
        Quaternion zoomRot = Quaternion.Slerp(camTargetRot * Quaternion.Euler(camOffsetRot), camTargetRot, currZoom);

        //Update transform pos
        transform.position = Vector3.Slerp(transform.position, zoomPos, Time.deltaTime * dragSpeed);
        transform.rotation = Quaternion.Slerp(transform.rotation, zoomRot, Time.deltaTime * dragSpeed);
    }
}
