/*
 * Keeps a camera near the "Fly" object at a distance set by the scroll wheel. Each unpaused frame
 * it picks a target offset from the fly's orientation and turns the current offset toward it at a
 * limited angular rate. It then places the camera at the fly plus that offset, aimed at the fly.
 * GetRotation separately builds the rotation between two vectors.
 */
using UnityEngine;

public class ThirdPersonCamera : MonoBehaviour {
  /// <summary>
  /// Its length, about 0.2, is the camera distance at zoom 1.
  /// </summary>
  public readonly Vector3 base_camera_pos = new Vector3(-0.0055f, 0f, -0.2f);
  public const float zoom_speed = 1f;
  public const float max_zoom = 15f;
  public const float min_zoom = 0.3f;
  public const float rotational_speed = 6f;

  private float current_zoom = 1f;
  private Vector3 _camera_pos;
  private Vector3 target_camera_pos;
  private float distance;
  private GameObject fly;

  private bool Landed;
  private Fly FlyScript;

  public Vector3 camera_pos
  {
    get { return _camera_pos; }
  }

  private void Start() {
    target_camera_pos = _camera_pos = base_camera_pos;
    fly = GameObject.Find("Fly");
    FlyScript = (Fly) fly.GetComponent(typeof(Fly));
    distance = _camera_pos.magnitude;
    transform.position = fly.transform.position + _camera_pos;
  }

  private void FixedUpdate() {
    Landed = FlyScript.Landed();
  }

  void Update() {
    if (Time.timeScale == 0) {
      return;
    } // zoom calculations
    // Positive scroll lowers the zoom and moves closer; past a limit it snaps just inside it, e.g.
    // above 15 to 15 / 1.01 ≈ 14.85.
    current_zoom += -Input.GetAxis("Mouse ScrollWheel") * zoom_speed;
    if (current_zoom < min_zoom) current_zoom = min_zoom + 0.003f;
    if (current_zoom > max_zoom) current_zoom = max_zoom / 1.01f;
    if (Input.GetKeyDown("f")) current_zoom = 1;

    target_camera_pos = fly.transform.rotation*Vector3.down;

    if (FlyScript.Landed() || (Mathf.Abs(target_camera_pos.x) < 0.01f && Mathf.Abs(target_camera_pos.z) < 0.01f)) { // If pointed straigh down, zero roll plane relative to ground
      target_camera_pos =  fly.transform.rotation*Vector3.back;
    }

    if (!FlyScript.Landed()) {
      target_camera_pos.y = 0f; // update height zero, wobbles as it gets overhead
    }

    target_camera_pos.Normalize();
    // The length becomes about 0.2 × zoom, so zoom 5 gives about 1.0.
    target_camera_pos *= base_camera_pos.magnitude * current_zoom;
    _camera_pos= Vector3.RotateTowards(_camera_pos, target_camera_pos, rotational_speed * Time.deltaTime, 9e+10f); // a very large value ignores the max delta
    transform.position = fly.transform.position + _camera_pos;

    Vector3 upDirection = Vector3.up;
    // Landed is sampled in FixedUpdate; while landed the view rolls with the fly's own up axis.
    if (Landed) {
      upDirection = fly.transform.rotation*Vector3.up;
    }

    transform.rotation = Quaternion.LookRotation(fly.transform.position - transform.position, upDirection);
  }

  /// <summary>
  /// Uses cross product for xyz and |from||to| + dot for w, the half-angle form of the shortest
  /// rotation. For opposite vectors the cross is zero, so to is bent: from (1,0,0), to (-1,0,0)
  /// gives cross (0,-1,0) and w 0, a half turn about the y axis.
  /// </summary>
  public Quaternion GetRotation(Vector3 from, Vector3 to) {

    if (from.normalized == to.normalized){
      return Quaternion.identity;
    }

    Quaternion q = new Quaternion();

    Vector3 cross = Vector3.Cross(from, to);
    if (cross == Vector3.zero){
      Vector3 to_bend = new Vector3(to.x, to.y, to.z + 1);
      cross = Vector3.Cross(from, to_bend);
    }

    q.x = cross.x;
    q.y = cross.y;
    q.z = cross.z;

    q.w = Mathf.Sqrt(Mathf.Pow(from.magnitude, 2) * Mathf.Pow(to.magnitude, 2)) + Vector3.Dot(from, to);

    // Unity's Lerp normalizes its result, so this scales q to unit length without changing its
    // direction.
    q = Quaternion.Lerp(q, q, 0f);

    return q;
  }
}
