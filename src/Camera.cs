/*
 * A MonoBehaviour whose Start and Update hooks are empty, so attaching it has no effect.
 */
using UnityEngine;
 
public class Camera : MonoBehaviour
{
    // Use this for initialization
    void Start() {
 
    }
 
    // Update is called once per frame
    void Update() {
 
    }
}
