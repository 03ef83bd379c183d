/*
 * Each frame, measures the distance between the "Fly" and "Dain" objects and calls Dain's
 * doYouWanna within five units, otherwise setCanTalk(false).
 */
using UnityEngine;

public class TalkingBehavior : MonoBehaviour {
  int proximityDistance = 5;

  void Update() {
    GameObject farmer = GameObject.Find("Dain");
    Dain dainScript = (Dain)farmer.GetComponent(typeof(Dain));
    GameObject fly = GameObject.Find("Fly");
    float distance = Vector3.Distance(fly.transform.position,
        farmer.transform.position);
    if (System.Math.Abs(distance) <= proximityDistance) {
      dainScript.doYouWanna();
    } else {
      dainScript.setCanTalk(false);
    }
  }
}
