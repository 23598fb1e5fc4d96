/*
 * Orbit camera around a target transform: right-drag turns it, W/S or the arrows zoom between
 * MouseZoomMin and MouseZoomMax, A/D or the arrows slide it sideways, and F flies it to a saved
 * best view. Update recomputes rotation and position every frame from the x/y angles, the smoothed
 * distance and the side offset. BestAngle, once started, runs each frame until the camera is close
 * enough to its goal, then resyncs x and y so orbiting continues from there. Left-click records
 * the clicked object's position as the next focus for F.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour {
	//以下是它的视野范围,大于该范围则不能拉近和余面的拉远;
	[HideInInspector]
	public int MouseWheelSensitivity = 35;
	[HideInInspector]
	public float MouseZoomMin = 5f;
	[HideInInspector]
	public float MouseZoomMax = 10f;
	
	private float desiredDistance = 8f;
	
	public Transform target;
	[HideInInspector]
	public float zoomDampening = 2f;
	[HideInInspector]
	public float xSpeed = 250f;
	[HideInInspector]
	public float ySpeed = 120f;
	[HideInInspector]
	public float targetSpeed = 10f;
	[HideInInspector]
	public int yMinAngleLimit = -90;
	[HideInInspector]
	public int yMaxAngleLimit = 90;

	private float normalDistance;
	public bool booPositionLimit;
	public Vector2 forward_backLimit;
	public Vector2 left_rightLimit;
	public Vector2 up_downLimit;
	private float x;
	private float y;
	
	private bool bolLerp;
	private float distance;
	private Vector3 vecBestAngle;
	
	private Vector3 vecTarget;
	
	private bool booBestAngle;
	private float RecordTargetAndObjDisatance;
	private float LeftMove;
	private float RightMove;
	
	private Vector3 RecordvecBestAngle = Vector3.zero;
	private float RecorddesiredDistance;
	private Vector3 Recordtarget = Vector3.zero;

	void Start (){
		bolLerp= true;
		booBestAngle=true;
		// target must be assigned before Start; the starting distance and angles come from the
		// current camera placement.
		desiredDistance = Vector3.Distance(target.position, transform.position);
		normalDistance = desiredDistance;
		x = transform.eulerAngles.y;
		y = transform.eulerAngles.x;
		vecTarget=target.position;	
		
		// The best view is a point desiredDistance behind the target along the camera's current
		// facing.
		this.vecBestAngle= transform.rotation * new Vector3(0.0f, 0.0f, -desiredDistance) + target.position;
		
		this.RecordTargetAndObjDisatance=Vector3.Distance(transform.position,vecBestAngle);
	}
	
	public void OnlyViewSetting(){
		RecordvecBestAngle=vecBestAngle;
		RecorddesiredDistance=this.desiredDistance;
		Recordtarget=target.localPosition;
		
		// Fixed preset view; ViewRestting restores the values saved just above, which stay zero
		// until this method has run once.
		vecBestAngle=new Vector3(-154.6f,6.2f,-4.1f);
		desiredDistance=2.238643f;
		target.localPosition=new Vector3(-154.756f,3.643f,0.08f);
	}
	
	public void ViewRestting(){
		vecBestAngle=RecordvecBestAngle;
		desiredDistance=this.RecorddesiredDistance;
		target.localPosition=Recordtarget;
	}
	
	
	void Update () {
		if(bolLerp){
			//当前制定镜位!
			if(Input.GetKeyDown(KeyCode.F ) || !this.booBestAngle){
				
				// Keeps running each frame while booBestAngle is false, until BestAngle sets it
				// back to true.
				this.BestAngle(this.vecBestAngle, this.vecTarget);
			}

			//移动镜头!
			if(Input.GetMouseButton(1) && this.booBestAngle) {
				// With xSpeed 250, one unit of mouse axis turns yaw by 5 degrees.
				x += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
				y -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;
				
				y = Mathf.Clamp(y, yMinAngleLimit, yMaxAngleLimit);
			}
		
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(y, x, 0), Time.deltaTime * (zoomDampening*1.5f/distance));
			
			//镜头缩放!
			distance = normalDistance/(MouseZoomMax);
			// Step scale, e.g. normalDistance 8 with MouseZoomMax 10 gives 0.8; a larger value
			// slows rotation and zoom smoothing.
			distance = Mathf.Clamp(distance, 0.3f, 1.0f);

			if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow) ) {
				// Zoom speed is 35 units per second times distance, e.g. 28 at 0.8, before
				// clamping to 5..10.
				desiredDistance -= 0.1f * MouseWheelSensitivity * 10 * Time.deltaTime * distance;
			}
			if(Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow) ) {
				desiredDistance += 0.1f * MouseWheelSensitivity * 10 * Time.deltaTime * distance;
			}
			desiredDistance = Mathf.Clamp(desiredDistance, MouseZoomMin, MouseZoomMax);
			normalDistance = Mathf.Lerp(normalDistance, desiredDistance, Time.deltaTime * (zoomDampening/distance));
			
			//镜头左右移动!
			if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow) ) {
				this.RightMove-=Time.deltaTime*this.targetSpeed;
			}
			if(Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow) ) {
				this.LeftMove+=Time.deltaTime*this.targetSpeed;
			}
			
			// Both side offsets are summed here and reset to 0 by BestAngle.
			transform.position = transform.rotation * new Vector3(LeftMove+RightMove, 0.0f, -normalDistance) + target.position;
		
			//镜头选中模型模型!
			RaycastHit hitInfo;
			if(Input.GetMouseButtonDown(0) && this.booBestAngle && Physics.Raycast(this.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition),out hitInfo)){
				if(hitInfo.transform!=null){	
					// Only records the focus point; the camera moves there when F starts
					// BestAngle.
					this.vecTarget=hitInfo.transform.position;
				}
			}
		}
		
	}
	//镜头有选择的对焦!
	public void BestAngle(Vector3 bestAngle,Vector3 vec3Model){
		this.booBestAngle = false;
		this.target.transform.position=vec3Model;
		LeftMove = 0.0f;
		RightMove = 0.0f;
		
			// Moves toward the best view while farther from it than the last recorded gap, then
			// recomputes goal and gap; once within the gap the fly ends.
			if(Vector3.Distance(transform.position, bestAngle)>this.RecordTargetAndObjDisatance){
				transform.position = Vector3.Lerp (transform.position, bestAngle, Time.deltaTime * this.zoomDampening * this.desiredDistance*0.4f);
				transform.LookAt(target);
				
				vecBestAngle=transform.rotation * new Vector3(0.0f, 0.0f, -this.desiredDistance) + target.position;
				this.RecordTargetAndObjDisatance=Vector3.Distance(target.position,vecBestAngle);
			}else{
				booBestAngle=true;
			}
		
		
		x = transform.eulerAngles.y;
		y = transform.eulerAngles.x;
		
		y = ClampAngle(y, yMinAngleLimit, yMaxAngleLimit);
	}
	
	/// <summary>
	/// Brings a 0..360 angle into the limits, e.g. pitch 350 becomes -10; values still outside are
	/// clamped.
	/// </summary>
	private float ClampAngle (float angle, float min, float max) {
		if (angle < min) {
			angle += 360;
		} 
		if (angle > max){
			angle -= 360;
		}
		
	  	return Mathf.Clamp (angle, min, max);
	}
}
