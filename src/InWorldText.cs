/*
 * On each enable, moves the object to the main camera's x and y while keeping its own depth.
 */
using UnityEngine;
using UnityEngine.UI;

public class InWorldText : MonoBehaviour {

    
    void OnEnable () {
        Vector3 cameraPos = Camera.main.transform.position;
        this.transform.position = new Vector3(cameraPos.x, cameraPos.y, transform.position.z);
    }
}
