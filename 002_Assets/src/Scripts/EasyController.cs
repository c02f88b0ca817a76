/*
 * Moves a rigidbody with the arrow keys and Space: each physics step reads the current velocity,
 * adds fixed steps for held keys and clamps every axis before writing it back.
 */
using UnityEngine;

public class EasyController : MonoBehaviour {

 private Vector3 currentVelocity;
 private bool jump;
 void Start() {
  currentVelocity = new Vector3(0,0,0);
 }

 void Update() {
  // The OR keeps a Space press set until FixedUpdate consumes it, since no physics step may run in
  // the frame the key goes down.
  jump |= Input.GetKeyDown(KeyCode.Space);
 }

 void FixedUpdate() {
 currentVelocity = this.rigidbody.velocity;
  if (Input.GetKey(KeyCode.LeftArrow)) {
   currentVelocity = currentVelocity + new Vector3(-2, 0, 0);
  }
  if (Input.GetKey(KeyCode.RightArrow)) {
   currentVelocity = currentVelocity + new Vector3(2, 0, 0);
  }
  if (Input.GetKey(KeyCode.DownArrow)) {
   currentVelocity = currentVelocity + new Vector3(0, 0, -2);
  }
  if (Input.GetKey(KeyCode.UpArrow)) {
   currentVelocity = currentVelocity + new Vector3(0, 0, 2);
  }
if (jump) {
   jump = false;
   currentVelocity = currentVelocity + new Vector3(0,10, 0);
  }
  // Clamping caps x and z at ±2 and y at ±10, e.g. x = 1.5 plus 2 from Right becomes 2.
  currentVelocity = new Vector3(Mathf.Clamp(currentVelocity[0], -2, 2), Mathf.Clamp(currentVelocity[1], -10, 10), Mathf.Clamp(currentVelocity[2], -2, 2));
  this.rigidbody.velocity = currentVelocity;
 }
}
