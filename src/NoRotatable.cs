using UnityEngine;

public class NoRotatable : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Counter-rotates by the parent's world yaw, which holds this object's world yaw at zero.
        this.transform.localEulerAngles = new Vector3(0f, -transform.parent.eulerAngles.y, 0f);
    }
}
