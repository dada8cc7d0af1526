using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

[ExecuteInEditMode]
public class Wheel : MonoBehaviour{
	
	// MODIFY THIS TO FIT YOUR NEEDS
	private float	maximumAngle = 400;
	
	// Wheel size relative to the screen width (Modify if needed)
	private float	wheelSize	= 20f;
	// Panel size
	private float 	wheelSizeW,wheelSizeH,wheelSizeCor;
	
	// User set wheel texture
	[SerializeField]
	Texture2D		wheelTexture;
	
	// Deltapivot allows the texture to change around its default position
	Vector2 		deltaPivot = Vector2.zero;
	
	// Wheel Angle holds the current angle
	public static float wheelAngle;

	private bool 	wheelBeingHeld = false;
	private bool 	wheelBeingHeldMause = false;
	
	// The speed at which the wheel returns
	float 			wheelReturnSpeed 	= 150;
	
	private Rect	wheelPosition;
	private Vector2 wheelCenter;
	
	private float	wheelTempAngle,wheelNewAngle;
	[HideInInspector]
	public float SteerAngl;
	
	private float Height;
	private float Width;

	private bool Touches;
	private int touchId = -1;
	private Vector2 touchPosition = Vector2.zero;
	
	void Start(){

	}
 
	
	void Update () {
		Height = Screen.height/100f;
		Width = Screen.width/100f;
		Vector3 Rot = transform.position;
		Rot.x *= Width;
		Rot.y *= Height;

		wheelSizeCor = Width/Height;
		wheelSizeW = wheelSize * (Width+(Height/wheelSizeCor));
		wheelSizeH = 1f;
		wheelPosition = new Rect(Rot.x,Rot.y,wheelSizeW,wheelSizeW);
		
		wheelCenter = new Vector2 ( wheelPosition.x + wheelPosition.width * 0.5f , Screen.height - wheelPosition.y - wheelPosition.height * 0.5f);

			touchPosition = Vector2.zero;
		SteerAngl = -(wheelAngle/maximumAngle);
		
		if(wheelBeingHeldMause == false){
		if (wheelBeingHeld)
		{
			foreach(Touch curTouch in Input.touches)
			{
				if (curTouch.fingerId == touchId)
				{
					touchPosition = curTouch.position;
					if (curTouch.phase == TouchPhase.Ended || curTouch.phase == TouchPhase.Canceled)
						wheelBeingHeld = false;
					break;
				}
			}
		
			Vector2 touchPosition2 = touchPosition;

			// Gets the angle difference
			wheelNewAngle = Vector2.Angle(Vector2.up, touchPosition2 - wheelCenter);
			
			// Ignores any motion within 8% of the wheel.
			if(Vector2.Distance(touchPosition,wheelCenter) > (wheelPosition.xMax-wheelPosition.xMin) *0.08f)
			{
				if(touchPosition.x > wheelCenter.x)
				{	
					wheelAngle 	-= wheelNewAngle - wheelTempAngle;	
				} 
				else 
				{			
					wheelAngle 	+= wheelNewAngle - wheelTempAngle;
				}
			}
			
			// Sets a limit to the maxium angle the wheel can go
			if(wheelAngle > maximumAngle)
			{
				wheelAngle = maximumAngle;
			}
			else if(wheelAngle < -maximumAngle)
			{	
				wheelAngle = -maximumAngle;
			}
			
			wheelTempAngle = wheelNewAngle;
		}
		else
		{
			foreach(Touch curTouch in Input.touches)
			{
				if (curTouch.phase == TouchPhase.Began && Vector2.Distance(curTouch.position, wheelCenter) < (wheelPosition.xMax-wheelPosition.xMin) * 0.9f)
				{
					wheelBeingHeld = true;
					wheelTempAngle = Vector2.Angle(Vector2.up, curTouch.position - wheelCenter);
					touchId = curTouch.fingerId;
					break;
				}
			}
			
			// Return wheel to default (0)
			if(Mathf.Approximately(0.0f, wheelAngle) == false)
			{
				float angle = wheelReturnSpeed * Time.deltaTime;
				if (Mathf.Abs(angle) > Mathf.Abs(wheelAngle))
				{
					wheelAngle = 0;
					return;
				}
				
				if(wheelAngle > 0)
				{	
					wheelAngle -= angle;
				}
				else
				{			
					wheelAngle += angle;
				}
			}
		}
		}
		

		if(wheelBeingHeld == false){
			
			if (wheelBeingHeldMause)
			{
				Vector2 touchPosition2 = (Vector2)Input.mousePosition;
				if ( Input.GetMouseButtonUp(0) )
					wheelBeingHeldMause = false;
				// Gets the angle difference
				wheelNewAngle = Vector2.Angle(Vector2.up, touchPosition2 - wheelCenter);
				
				// Ignores any motion within 8% of the wheel.
				if(Vector2.Distance(touchPosition2,wheelCenter) > (wheelPosition.xMax-wheelPosition.xMin) *0.08f)
				{
					if(touchPosition2.x > wheelCenter.x)
					{	
						wheelAngle 	-= wheelNewAngle - wheelTempAngle;	
					} 
					else 
					{			
						wheelAngle 	+= wheelNewAngle - wheelTempAngle;
					}
				}
				
				// Sets a limit to the maxium angle the wheel can go
				if(wheelAngle > maximumAngle)
				{
					wheelAngle = maximumAngle;
				}
				else if(wheelAngle < -maximumAngle)
				{	
					wheelAngle = -maximumAngle;
				}
				
				wheelTempAngle = wheelNewAngle;
			}
			else
			{
				if (Input.GetMouseButtonDown(0) && Vector2.Distance((Vector2)Input.mousePosition, wheelCenter) < (wheelPosition.xMax-wheelPosition.xMin) * 0.9f)
				{
					Vector2 touchPosition2 = (Vector2)Input.mousePosition;
					wheelBeingHeldMause = true;
					wheelTempAngle = Vector2.Angle(Vector2.up, touchPosition2 - wheelCenter);
				}
				
				// Return wheel to default (0)
				if(Mathf.Approximately(0.0f, wheelAngle) == false)
				{
					float angle = wheelReturnSpeed * Time.deltaTime;
					if (Mathf.Abs(angle) > Mathf.Abs(wheelAngle))
					{
						wheelAngle = 0;
						return;
					}
					
					if(wheelAngle > 0)
					{	
						wheelAngle -= angle;
					}
					else
					{			
						wheelAngle += angle;
					}
				}
			}	
		}
		
		
		
	}
	
	void OnGUI () {
		if (VehicleControl.sw == 1) {
				
				// Old matrix
				Matrix4x4 oldMatrix = GUI.matrix;
	
				// Rotate app around pivot
				GUIUtility.RotateAroundPivot(-wheelAngle, wheelPosition.center + deltaPivot);
				//Drav the texture
				GUI.DrawTexture(wheelPosition,wheelTexture);
				// Restore old matrix
				GUI.matrix = oldMatrix;
		}
	}

}
