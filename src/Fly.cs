/*
 * Flight and walking controller for the fly's rigidbody. Update reads keys through the bindings
 * stored in PauseMenu and turns them into throttle and per-frame pitch, roll, yaw and walk
 * amounts. FixedUpdate applies those amounts as thrust and as a directly set angular velocity.
 * Landed is judged by time: it stays true for 0.2 s after the last OnCollisionStay. While landed,
 * the fly is turned so its up axis matches the averaged contact normal, and gravity is swapped for
 * a pull toward that surface, so it can walk on walls and ceilings.
 */
using UnityEngine;
using System;

public class Fly : MonoBehaviour
{
	//Where is my camera?
	private UnityEngine.Camera CameraFirst, CameraThird;
	private ThirdPersonCamera CameraThirdScript;
	private PauseMenu PauseMenuScript;
	
	//For the landing assistance feature
	int NumCollisionsOngoing;
	bool LandingAssistanceAllowed;
	bool LandingAssistanceActive;
	bool LandingOnSchool;
	Collider FlyCollider;
	Vector3 LandingAssistancePoint;
	/// <summary>
	/// The negated, normalised average of the contact normals; its negation is used as "up" while
	/// landed.
	/// </summary>
	Vector3 LandingAssistanceDirection;
	Quaternion ThirdPersonRotation;
	/// <summary>
	/// Time.time of the latest OnCollisionStay, read by Landed.
	/// </summary>
	float lastCollisionInstant;
	
	//Speed and drift related constants, modify as you wish
	public const float acceleration = 0.02f;
	
	/// <summary>
	/// Throttle stays between -0.25 and 1. A negative value thrusts along the fly's local down.
	/// </summary>
	public const float max_throttle = 1.0f;
	public const float min_throttle = -0.25f;
	public const float takeoff_speed = 0.5f;
	public float throttle;
	public const float dthrottle = 0.02f;
	public const float rotational_speed = 1.0f;
	public const float pitch_amt = 2.0f;
	public const float roll_amt = 2.0f;
	public const float yaw_amt = 3.0f;
	/// <summary>
	/// Walk forces are applied once per physics tick while landed.
	/// </summary>
	public const float forwardWalk_amt = 0.007f;
	public const float rightWalk_amt = 0.007f;

	public bool ReverseMouse = true;
	float pitch, roll, forwardWalk, rightWalk, yaw;
	
		
	
	// This function is called when the scene is first loaded
	void Start()
	{
		FlyCollider = (Collider) GetComponent("Collider");
		// With zero friction, the small walk forces are not cancelled by friction against the
		// surface.
		collider.material.dynamicFriction = 0;
		collider.material.staticFriction = 0;
		rigidbody.maxAngularVelocity = 2.0f;
		CameraFirst = GameObject.Find("CameraFirst").camera;
		CameraThird = GameObject.Find("CameraThird").camera;
		PauseMenuScript = (PauseMenu) GameObject.Find("Fly").GetComponent(typeof(PauseMenu));
		CameraThirdScript = (ThirdPersonCamera) GameObject.Find("CameraThird").GetComponent(typeof(ThirdPersonCamera));
		
		// This yaw-only start value is replaced with the third-person camera's rotation on every
		// physics tick.
		ThirdPersonRotation = Quaternion.Euler(0.0f, transform.localRotation.eulerAngles.y, 0.0f);
		
		
		// Starts in third person. The toggle flips both flags, so exactly one camera stays
		// enabled.
		CameraFirst.enabled = false;
		CameraThird.enabled = true;
	}

	
	// Set up keybinding manager
	private KeyCode getKeyBinding(string kb)
	{
		// Bindings are stored as KeyCode names in strings. Enum.Parse throws if a stored name is
		// not a KeyCode member.
		return (KeyCode)Enum.Parse(typeof(KeyCode), PauseMenuScript.getKeyBinding(kb));
	}
		
		
	
	// This function is called on every frame. Note that it is not time bound.
	// This option is the most appropriate for frame capture, when it is important
	// that the frames do not change until they are saved.
	// The ingame clock is given by Time.time, in seconds
	void Update()
	{
		//Don't keep processing updates if the game is paused
		if (Time.timeScale == 0)
		{
			return;
		}
		
		//Handle throttle commands
		if (Input.GetKey(getKeyBinding("ThrottleUp")))
		{
			// A landed fly below takeoff speed jumps straight to 0.5. Example: from 0 while
			// landed, the first frame gives 0.5. The next frame, still within the 0.2 s landed
			// window, gives 0.52. That is above takeoff_speed, so FixedUpdate applies thrust on
			// the ground.
			if (throttle < takeoff_speed && Landed())
			{
				throttle = takeoff_speed;
			}
			else
			{
				throttle += dthrottle;
				if (throttle > max_throttle) //Upper bound on throttle
				{
					throttle = max_throttle;
				}
			}
		}
		
		if (Input.GetKey(getKeyBinding("ThrottleDown")))
		{
			throttle -= dthrottle;
			if (throttle < min_throttle) //Lower bound on throttle
			{
				throttle = min_throttle;
			}
		}
		
		//Initialize absolute pitch, roll, and yaw calculations
		pitch = 0;
		roll = 0;
		forwardWalk = 0;
		rightWalk = 0;
		
		//Get pitch commands
		//Read in mouse control
		//If fly is In the air, use this code
		if (!Landed()) {
			
			// The mouse sets pitch first and held keys replace it. If both keys are held,
			// PitchDown wins because it is checked last.
			pitch = (Input.GetAxis("Mouse Y")) * pitch_amt;
			if (Input.GetKey(getKeyBinding("PitchUp")))
			{
				pitch = pitch_amt;
			}
			if (Input.GetKey(getKeyBinding("PitchDown")))
			{
				pitch = -pitch_amt;
			}
			
			//Check to see if reverse mouse is on
			if (ReverseMouse)
			{
				// Inverts key pitch as well as mouse pitch, because both were assigned above.
				pitch *= -1;
			}
				
			
			
			
			// RollLeft is checked last, so it wins if both roll keys are held.
			roll = -(Input.GetAxis("Mouse X")) * roll_amt;
			if (Input.GetKey(getKeyBinding("RollRight")))
			{
				roll = -roll_amt;
			}
			if (Input.GetKey(getKeyBinding("RollLeft")))
			{
				roll = roll_amt;
			}
			//If the fly is on the ground (via landing assistance), allow for directional translation instead
		} else {
			if (Input.GetKey(getKeyBinding("WalkForward")))
			{
				forwardWalk = forwardWalk_amt;
			}
			if (Input.GetKey(getKeyBinding("WalkBackward")))
			{
				forwardWalk = -forwardWalk_amt;
			}
			if (Input.GetKey(getKeyBinding("WalkRight")))
			{
				rightWalk = rightWalk_amt;
			}
			if (Input.GetKey(getKeyBinding("WalkLeft")))
			{
				rightWalk = -rightWalk_amt;
			}
			
		}
		
		//Get yaw commands
		yaw = 0;
		if (Input.GetKey(getKeyBinding("YawLeft")))
		{
			yaw = -yaw_amt;
		}
		if (Input.GetKey(getKeyBinding("YawRight")))
		{
			yaw = yaw_amt;
		}
		
		//Switch between first-person and third-person
		if (Input.GetKeyDown(getKeyBinding("ToggleCamera")))
		{
			CameraFirst.enabled = !(CameraFirst.enabled);
			CameraThird.enabled = !CameraThird.enabled;
		}
		
		if (Input.GetKeyDown(getKeyBinding("KillThrottle")))
		{
			throttle = 0;
		}
		if (Input.GetKeyDown(getKeyBinding("MaxThrottle")))
		{
			throttle = max_throttle;
		}
	}
	
	// This function is called once each physics tick.
	// The physics clock is given by Time.fixedTime. This should always be used for physics calculations
	void FixedUpdate()
	{
		//Don't keep processing updates if the game is paused
		if (Time.timeScale == 0)
		{
			return;
		}
		
		// In third person, rotation commands are read in the camera's frame, so steering follows
		// the view rather than the body.
		ThirdPersonRotation = CameraThird.transform.rotation;
		
		if (Landed())
		{
			// Walk force along the fly's own forward and right axes.
			Vector3 walkForce = transform.rotation * Vector3.forward * forwardWalk + transform.rotation * Vector3.right * rightWalk;
			
			rigidbody.AddForce(walkForce);
			
			// Keeps the current heading but flattens it into the surface plane, so LookRotation
			// gets a forward vector at right angles to the surface normal it uses as up.
			Vector3 heading = Perpendicularize(rigidbody.rotation * Vector3.forward, -LandingAssistanceDirection);
			
			rigidbody.rotation = Quaternion.LookRotation(heading, -LandingAssistanceDirection); 
			
				// Cancels world gravity on the body and adds a pull of equal size toward the
				// surface. With gravity 9.81 and mass m, the net pull is 9.81·m along
				// LandingAssistanceDirection, whatever way the surface faces.
				rigidbody.AddForce(-Physics.gravity * rigidbody.mass);
				rigidbody.AddForce(LandingAssistanceDirection * Physics.gravity.magnitude * rigidbody.mass);
		}
		
		//IMPORTANT: Explicitly normalize forces when writing vector calculations for driving the fly (in case it has non-unit length normal vector)
		if (throttle >= takeoff_speed * 0.75)
		{
			// Clears any constraints once throttle reaches 0.375, which is three quarters of
			// takeoff speed.
			rigidbody.constraints = RigidbodyConstraints.None;
		}
		// On the ground, thrust applies only above takeoff speed, so exactly 0.5 does not lift
		// off. At full throttle the force per tick is 1 × 0.02 along local up.
		if (!Landed() || throttle > takeoff_speed)
        {
			rigidbody.AddForce((transform.localRotation * Vector3.up).normalized * throttle * acceleration);
		}
		
        //This next line allows for exact rotation control by modifying the angular velocity
		if (CameraFirst.enabled)
        {
            // Replaces the angular velocity each tick instead of adding torque, so rotation stops
            // as soon as the commands are zero. If neither camera is enabled, the angular velocity
            // is left as it was.
            rigidbody.angularVelocity = transform.localRotation * new Vector3(-pitch, yaw, roll) * rotational_speed;
        }
		else if (CameraThird.enabled)
		{
			rigidbody.angularVelocity = ThirdPersonRotation * new Vector3(-pitch, yaw, roll) * rotational_speed;
		}
	}
	
	
	//This reflects the bahavior of the fly after it touches something
	void OnCollisionEnter(Collision col)
	{
			NumCollisionsOngoing++;
        
        	// Kill the fly's throttle, mimicking loss of speed after a collision
        	throttle = 0;
			
		
	}
	
	void OnCollisionStay(Collision col)
	{
		
		LandingAssistanceDirection = -(AverageDirection(col.contacts));
		LandingAssistanceDirection.Normalize();
		lastCollisionInstant = Time.time;
		
	}
	
	Vector3 AverageDirection(ContactPoint[] arr)
	{
		Vector3 sum = Vector3.zero;
		foreach(ContactPoint cp in arr)
		{
			sum += cp.normal;
		}
		// The mean of the normals is not unit length, which is why the caller normalises it. An
		// empty array would divide zero by zero and give NaN components.
		sum = (sum / arr.Length);
		return sum;
	}
	
	void OnCollisionExit(Collision col)
    {
        NumCollisionsOngoing--;
    }
	
	//If points A and B are both perpendicular to vector C, return the vector resulting from
	//projecting an arbitrary point D onto the plane that contains both A and B
	Vector3 Perpendicularize(Vector3 victim, Vector3 reference)
	{
		// Cross(reference, Cross(victim, reference)) gives the part of victim at right angles to
		// reference. Example: victim (0,0,1), reference (0,1,0) gives (-1,0,0), then (0,0,1), so
		// the heading is kept. When the two vectors are parallel the cross product is zero, so a
		// reference nudged along z is used to get an axis.
		Vector3 cross = Vector3.Cross(victim, reference);
		if (victim.normalized == reference.normalized || victim.normalized == -reference.normalized)
		{
			Vector3 dummy = new Vector3(reference.x, reference.y, reference.z + 1);
			cross = Vector3.Cross(victim, dummy);
		}
		return Vector3.Cross(reference, cross).normalized;
	}
	
	
	void ActivateLandingAssistance(Collider col)
	{
			// Only the first trigger entry is recorded. Further entries are ignored until
			// DeactivateLandingAssistance clears the flag.
			if (!LandingAssistanceAllowed)
			{
			LandingAssistancePoint = col.ClosestPointOnBounds(transform.position);
			LandingOnSchool = col.gameObject.name == "School";
			LandingAssistanceAllowed = true;
			}
	}
	void DeactivateLandingAssistance(Collider col)
	{
		LandingAssistanceAllowed = false;
	}
	
	Vector3 projectOntoPlane(Vector3 vin, Vector3 normal)
	{
		//Normalize the vectors for convenience
		vin.Normalize();
		normal.Normalize();
		
		// A vector along the normal, of either sign, has no in-plane part, and its cross product
		// would be zero.
		if (vin == normal || vin == -normal)
		{
			throw new UnanswerableQuestionException("Cannot project a vector onto a plane that it is perpendicular to.");
		}
		
		//Find the vector that is part of the plane and perpendicular to the first vector. This is the "direction" of the plane
		Vector3 cross = Vector3.Cross(vin, normal);
		//Using that vector, find the cross product between it and the plane's normal vector. The result is a vector that lies perpendicular to the plane normal vector and intersects the original vector
		return Vector3.Cross(normal, cross);
	}
	
	Quaternion quatFromRotationAxis(Vector3 v3, float theta)
	{
		// Axis and theta go straight into x, y, z and w, with no sine or cosine applied.
		return new Quaternion(v3.x, v3.y, v3.z, theta);
	}
	
	float AngleBetween(Vector3 v1, Vector3 v2)
	{
		// Returns degrees. Example: (1,0,0) and (0,1,0) give acos(0) = π/2, which is 90. A
		// zero-length vector divides by zero.
		return Mathf.Acos(Vector3.Dot(v1, v2) / (v1.magnitude * v2.magnitude)) * 180 / Mathf.PI;
	}
	
	//Calculates the quaternion rotation required to get from vector "from" to vector "to"
	public Quaternion GetRotation (Vector3 from, Vector3 to)
    {
		if (from.normalized == to.normalized)
		{
			return Quaternion.identity;
		}
	 
        Quaternion q = new Quaternion();
		
		// Shortest-arc form: xyz is the cross product and w is |from||to| + dot. Example: from
		// (1,0,0) to (0,1,0) gives (0,0,1,1), which is a 90° turn about z once normalised.
		Vector3 axis = Vector3.Cross (from, to);
		if (axis == Vector3.zero)
		{
			Vector3 dummy = new Vector3(to.x, to.y, to.z + 1);
			axis = Vector3.Cross (from, dummy);
		}
		q.x = axis.x;
		q.y = axis.y;
		q.z = axis.z;
		q.w = Mathf.Sqrt (Mathf.Pow(from.magnitude, 2f) * Mathf.Pow(to.magnitude, 2f)) + Vector3.Dot (from, to);
		
		try {
			// Quaternion.Lerp normalises its result, so this turns the raw quaternion into a unit
			// rotation.
			q = Quaternion.Lerp(q, q, 0.0f);
		} catch (Exception ex) {
			q = Quaternion.identity;
		}
		return q;
        
    }
	
	public bool GetLandingAssistanceActive()
	{
		return LandingAssistanceAllowed;
	}
	
	public bool Landed()
	{
		// Example: last contact at t = 10.0 means landed at 10.15 and airborne at 10.25. Time.time
		// does not advance while timeScale is 0.
		return Time.time - lastCollisionInstant < 0.2f;
	}
}



/// <summary>
/// Thrown only by projectOntoPlane.
/// </summary>
class UnanswerableQuestionException : System.Exception
{
	public UnanswerableQuestionException(string s) : base(s)
	{
		
	}
}
