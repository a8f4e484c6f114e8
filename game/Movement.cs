/*
 * Moves the object's CharacterController on the ground plane from the horizontal and vertical
 * input axes, relative to the way the object faces. Each frame the current move direction turns
 * gradually toward the input direction instead of snapping to it. The controller is assigned only
 * in Main, so Main must run before Update, or the Move call has no controller to use.
 */
using UnityEngine;

[System.Serializable]
public class Movement : MonoBehaviour{
private  CharacterController controller ;
public  Texture2D texture ;
private  Vector3 moveDirection  = Vector3.zero;
private  Vector3 forward  = Vector3.zero;
private  Vector3 right  = Vector3.zero;
public virtual void Start (){
texture = null;
}
public virtual void Update (){
forward = this.transform.forward;
// Turns forward 90 degrees about the vertical axis, dropping its height, so forward (0,0,1) gives
// right (1,0,0).
right = new Vector3(forward.z, 0, - forward.x) ;
float hAxis = Input.GetAxisRaw("Horizontal") ;
float vAxis = Input.GetAxisRaw("Vertical") ;
Vector3 targetDirection = hAxis * right + vAxis * forward ;
// Turns at most 200 degrees per second, and the length may change by up to 1000 per call, so the
// length follows the input almost at once.
moveDirection = Vector3.RotateTowards(moveDirection, targetDirection, 200 * Mathf.Deg2Rad * Time.deltaTime, 1000) ;
// Scales to about 10 units per second at full input.
Vector3 velocity = moveDirection * Time.deltaTime * 10 ;

controller.Move(velocity);
}
public virtual void Main (){
controller = (CharacterController)this.gameObject.GetComponent(typeof(CharacterController));
}
}
