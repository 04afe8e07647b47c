/*
 * Drives a car along the vorota points of pt on the physics step. FixedUpdate steers toward the
 * point after current_path, sets throttle, casts avoidance rays that may override steering and
 * brake, and passes steer, motor and brake to the CarController. Update reads speed, picks the ray
 * layer mask, counts laps from the vorota countdown, caps throttle above maxspeed and forces a
 * Respawn after long slow spells. The reversal and respawn timers inside the physics-step calls
 * advance by the fixed step. The countdown starts from pt.vorota_.Length, and Distance also reads
 * pt.vorota_, while steering and respawning use pt.vorota.
 */
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;

public class Car_AI_1 : MonoBehaviour
{
	public int laps;
	/// <summary>
	/// Countdown of points left in the lap: GetSteer decrements it, and Update adds a lap at zero
	/// and refills it from pt.vorota.Length.
	/// </summary>
	public int vorota;
	/// <summary>
	/// Index of the last point reached; steering aims at current_path + 1.
	/// </summary>
	public int current_path;
	/// <summary>
	/// Radius within which a target point counts as reached; Start replaces any Inspector value
	/// with 15.
	/// </summary>
	public float pathDist;
	public CarManager cm;
	public RaceManager rm;
	public CarController cc;
	public float t;
	public Transform COM;
	public float speed;
	public Rigidbody rigid;
	public Vector3 pos;
	public Quaternion quat;
	public float MotorForce;
	public float SteerForce;
	public float BrakeForce;
	public bool BrakeUI_b;
	public bool Handbrake;
	[SerializeField]
	public float maxspeed;
	public float side;
	public float FRW_Ray_pos;
	public float ray_height;
	public float dist_vorota;
	public Path pt;
	public float steer;
	public float motor;
	public float brake;
	public Rigidbody player;
	public RaycastHit hit;
	public float angle;
	public bool reverse;
	public LayerMask raycastLayers;
	public Vector3 turnPoint;
	public float FrontSensDist;
	public float Front_Sensor_Angle;
	/// <summary>
	/// Number of rays that hit a blocking object this step; a nonzero count skips GetSteer in the
	/// next step and triggers AvoidSteer.
	/// </summary>
	public int flag;
	public float avoidSpeed;
	/// <summary>
	/// Shared timer: it counts slow time before reversing, then time spent reversing. Respawn sets
	/// it to -2 to delay the next reversal.
	/// </summary>
	public float reverCounter;
	/// <summary>
	/// Slow-time accumulator: Update adds frame time to it, while Respawn adds the fixed step.
	/// </summary>
	public float RespawnCounter;
	public int wideRayDistance = 20;
	public int tightRayDistance = 20;
	public int longRayDistance = 20;
	public int sideRayDistance = 5;
	public float waitToReverse = 2.0f;
	public float reverFor = 1.5f;
	public float WairForRespawn = 5.0f;

	// Use this for initialization
	void Start ()
	{
		pathDist = 15.0f;
		vorota = pt.vorota_.Length;
	}

	void Update()
	{
		Debug.Log ("Motor " + motor);
		// A lap is counted once every point has been passed, then the countdown refills.
		if(vorota <= 0)
		{
			laps++;
			if(laps == cm.laps)
			{

			}
			vorota = pt.vorota.Length;
		}


		speed = rigid.velocity.magnitude;
		// Which of two layer masks the rays use depends on whether this car is faster than player.
		if (player.velocity.magnitude < speed) {
			raycastLayers = 2047;
		} else {
			raycastLayers = 1023;
		}
		// With the defaults, about 7 accumulated seconds below speed 5 force a Respawn call, which
		// relocates the car because the counter is already past 5. The -5 afterwards makes the
		// next forced call wait five extra seconds.
		if (rigid.velocity.magnitude < 5.0f) {
			RespawnCounter += Time.deltaTime;
			if (RespawnCounter >= WairForRespawn + waitToReverse) {
				Respawn ();
				RespawnCounter = -5.0f;
			}
		}
		if (speed < 0)
			speed = -speed;
		// Above maxspeed throttle halves; Move in FixedUpdate applies the same limit each step.
		if (speed > maxspeed)
			motor = 0.5f * MotorForce;
		else
			motor = MotorForce;
			
		// Resets only once current_path has reached pt.vorota.Length; GetSteer wraps one index
		// earlier on its own.
		if(current_path + 1 > pt.vorota.Length)
				current_path = 0;
	}

	public void FixedUpdate()
	{
		// Path steering runs only when no ray hit in the last step; otherwise steer keeps the
		// value AvoidSteer gave it.
		if(flag == 0)GetSteer();	
		// Move must run before Sensors, because it clears brake and Sensors may set it back to 5
		// for a blocked center ray.
		Move();
		Debug.Log ("MOve!");
		Sensors();
		Debug.Log ("Sensors!");
		Distance();
		Debug.Log ("Distance!");
		// Sends this step's values once more after Distance; Sensors has already passed them at
		// least once.
		Moves ();
		Debug.Log ("RUN!");
		Debug.DrawLine(transform.position, turnPoint, Color.green);
		
	}

	void OnDrawGizmos ()
	{
	}


	void GetSteer()
	{
		// Wraps before reading: with 8 points, current_path 7 becomes 0 and the target is point 1.
		if(current_path + 1 >= pt.vorota.Length)
			current_path = 0;
		turnPoint = pt.vorota [current_path + 1].position;
		Vector3 relativePoint = transform.InverseTransformPoint (turnPoint.x, turnPoint.y, turnPoint.z);
		// A point 3 to the right and 4 ahead gives 3/5 = 0.6, so side is 0.6 × SteerForce.
		side = SteerForce * (relativePoint.x / relativePoint.magnitude);
			if (relativePoint.magnitude <= pathDist) {
				current_path++;
				vorota--;
			}
			// side was computed from the old target, so after an advance the new target steers
			// only from the next step on.
			steer = side;
	}

	void Move()
	{
		if (!reverse) 
		{
			// Halves throttle above maxspeed: with MotorForce 1 and a speed over the cap, motor is
			// 0.5.
			motor = speed > maxspeed ? 0.5f * MotorForce : MotorForce;
		}
		else 
		{
			Respawn ();
			motor = -MotorForce;
		}
		brake = 0;
	}

	void Sensors ()
	{
		// flag restarts at zero and counts each blocking hit; objects tagged Desert or Vorota
		// never count.
		flag = 0;
		float sensivity = 0; //为0时不做改动，为负时应减速或拐向右侧，为正时前方应减速或拐向左侧
		RaycastHit hit;
		Vector3 sensorStartPos = transform.position;
		// Directions made by rotating forward about the car's up axis by ±Front_Sensor_Angle, ±45
		// and ±15 degrees.
		Vector3 FrontRay_p = Quaternion.AngleAxis(Front_Sensor_Angle, transform.up) * transform.forward;
		Vector3 FrontRay_n = Quaternion.AngleAxis(-Front_Sensor_Angle, transform.up) * transform.forward;
		Vector3 FrontRay_p45 = Quaternion.AngleAxis(45, transform.up) * transform.forward;
		Vector3 FrontRay_n45 = Quaternion.AngleAxis(-45, transform.up) * transform.forward;
		Vector3 FrontRay_p15 = Quaternion.AngleAxis(15, transform.up) * transform.forward;
		Vector3 FrontRay_n15 = Quaternion.AngleAxis(-15, transform.up) * transform.forward;
		sensorStartPos += transform.forward * FRW_Ray_pos;		//调整sensor射线开始位置
		sensorStartPos += transform.up * ray_height;
		//---------------------------------------------------------center center---------------------------------------------------------//
		Debug.DrawRay (sensorStartPos, transform.forward, Color.red);
		//辅助线，可删
		if(Physics.Raycast (sensorStartPos, transform.forward, out hit, longRayDistance, raycastLayers))
		{
			if(hit.transform.tag != "Desert" && hit.transform.tag != "Vorota")
			{
				Debug.Log ("Avoiding! " + hit.collider.tag);
				Debug.DrawLine(sensorStartPos, hit.point, Color.red);
				flag ++;
				if(!reverse) brake = 5.0f;
			}
		}
		else
		{
			// With no center hit brake is 0, so brake stays 5 only while the center ray is
			// blocked.
			brake = 0.0f;

		}
		//---------------------------------------------------------center left---------------------------------------------------------//

		sensorStartPos += transform.right * FrontSensDist;
		sensorStartPos += transform.up * ray_height;
		// This origin is shifted by FrontSensDist along transform.right and raised by a second
		// ray_height. Only the first ray of the else-if chain that hits anything is examined, so a
		// Desert or Vorota hit skips the rest.
		if(Physics.Raycast (sensorStartPos, transform.forward, out hit, longRayDistance, raycastLayers))  //正前方射线
		{
			if(hit.transform.tag != "Desert" && hit.transform.tag != "Vorota")        
			{
			Debug.DrawLine(sensorStartPos, hit.point, Color.white);
			flag ++;
			sensivity = sensivity - 1;
			}
		}
		else if(Physics.Raycast (sensorStartPos, FrontRay_p, out hit, longRayDistance/2, raycastLayers))
		{
			if(hit.transform.tag != "Desert" && hit.transform.tag != "Vorota")
			{
			Debug.DrawLine(sensorStartPos, hit.point, Color.white);
			flag ++;
			sensivity = sensivity - 0.5f;
			}
		}
		else if(Physics.Raycast (sensorStartPos, FrontRay_p45, out hit, longRayDistance/3, raycastLayers))
		{
			if(hit.transform.tag != "Desert" && hit.transform.tag != "Vorota")
			{
			Debug.DrawLine(sensorStartPos, hit.point, Color.white);
			flag ++;
			sensivity = sensivity - 0.7f;
			}
		}
		else if(Physics.Raycast (sensorStartPos, FrontRay_p15, out hit, longRayDistance, raycastLayers))  //正侧方射线
		{
			if(hit.transform.tag != "Desert" && hit.transform.tag != "Vorota")
			{
			Debug.DrawLine(sensorStartPos, hit.point, Color.white);
			flag ++;
			sensivity = sensivity - 0.3f;
			}
		}
		// The side ray is independent of the chain; it starts at the body, one ray_height up, and
		// reaches sideRayDistance.
		if(Physics.Raycast (transform.position + transform.up*ray_height, transform.right, out hit, sideRayDistance, raycastLayers))
		{
			if(hit.transform.tag != "Desert" && hit.transform.tag != "Vorota")
			{
			Debug.DrawLine(transform.position, hit.point, Color.white);
			flag ++;
			sensivity = sensivity - 0.5f;
			}
		}

		//---------------------------------------------------------center right---------------------------------------------------------//

		sensorStartPos = transform.position;
		// This group mirrors the first along -transform.right at a single ray_height and adds
		// positive amounts, so a straight hit on each side cancels: -1 + 1 = 0.
		sensorStartPos += transform.forward * FRW_Ray_pos;
		sensorStartPos -= transform.right * FrontSensDist;
		sensorStartPos += transform.up * ray_height;
		if(Physics.Raycast (sensorStartPos, transform.forward, out hit, longRayDistance, raycastLayers))  //正前方射线
		{
			if(hit.transform.tag != "Desert" && hit.transform.tag != "Vorota")            
			{
			Debug.DrawLine(sensorStartPos, hit.point, Color.white);
			flag ++;
			sensivity = sensivity + 1;
			}
		}
		else if(Physics.Raycast (sensorStartPos, FrontRay_n, out hit, longRayDistance/2, raycastLayers))
		{
			if(hit.transform.tag != "Desert" && hit.transform.tag != "Vorota")
			{
			Debug.DrawLine(sensorStartPos, hit.point, Color.white);
			flag ++;
			sensivity = sensivity + 0.5f;
			}
		}
		else if(Physics.Raycast (sensorStartPos, FrontRay_n45, out hit, longRayDistance/3, raycastLayers))
		{
			if(hit.transform.tag != "Desert" && hit.transform.tag != "Vorota")
			{
			Debug.DrawLine(sensorStartPos, hit.point, Color.white);
			flag ++;
			sensivity = sensivity + 0.7f;
			}
		}
		else if(Physics.Raycast (sensorStartPos, FrontRay_n15, out hit, longRayDistance, raycastLayers))  //正侧方射线
		{
			if(hit.transform.tag != "Desert" && hit.transform.tag != "Vorota")
			{
			Debug.DrawLine(sensorStartPos, hit.point, Color.white);
			flag ++;
			sensivity = sensivity + 0.3f;
			}
		}
		if(Physics.Raycast (transform.position + transform.up*ray_height, -transform.right, out hit, sideRayDistance, raycastLayers))
		{
			if(hit.transform.tag != "Desert" && hit.transform.tag != "Vorota")
			{
			Debug.DrawLine(transform.position, hit.point, Color.white);
			flag ++;
			sensivity = sensivity + 0.5f;
			}
		}

	

		//---------------------------------------------------------Some fix---------------------------------------------------------//

		if (sensivity == 0 && Physics.Raycast (sensorStartPos, transform.forward, out hit, longRayDistance, raycastLayers))  
		{   //计算sensivity值
			// Reached when the sums cancel or nothing counted and the forward ray from the second
			// origin hits. A normal pointing against transform.right gives -1, otherwise +1.
			if(hit.transform.tag != "Desert" && hit.transform.tag != "Vorota"){
			if(Vector3.Dot(hit.normal, transform.right) < 0)
			{
				sensivity = -1;
			}
			else
			{
				sensivity = 1;
			}
			}
		}


		//---------------------------------------------------------Respawn---------------------------------------------------------//

		if (rigid.velocity.magnitude < 2.0f && !reverse) {
			// Counts the fixed step because Sensors runs from FixedUpdate: with the default 2 s
			// and a 0.02 s step, 100 slow steps switch to reverse.
			reverCounter += Time.fixedDeltaTime;
			if (reverCounter >= waitToReverse)
			{
				reverCounter = 0.0f;
				reverse = true;
			}
		} else if (!reverse)
			reverCounter = 0.0f;
		if (reverse)
		{
			// Flips the avoidance sign while reversing; after reverFor seconds reverse ends and
			// the counter starts again.
			sensivity *= -1;
			reverCounter += Time.fixedDeltaTime;
			if (reverCounter >= reverFor) {
				reverCounter = 0.0f;
				reverse = false;
				Moves ();
			}
		}
		//---------------------------------------------------------Move---------------------------------------------------------//

		if (flag != 0)  //如果前端射线触发Collider，转向要根据sensivity值调整
		{
			// Avoidance steering applies only when some ray counted a blocking hit.
			AvoidSteer(sensivity);
		}
		Moves();
	}

	public void AvoidSteer(float sensivity)  //平滑转向
	{
		// Halving sensivity makes a full one-side hit of 1 aim for half SteerForce, from either side.
		sensivity = sensivity / 2;
		// Example: with SteerForce 30, sensivity -1 and a 0.02 s step, the target is -15 and steer
		// moves 1.2 per call, so it can pass the target by up to one step.
		if (steer < SteerForce * sensivity)
		{
			steer = steer + SteerForce * 2 * Time.fixedDeltaTime;
			Moves();
		}
		else if (steer > SteerForce * sensivity)
		{
			steer = steer - SteerForce * 2 * Time.fixedDeltaTime;
			Moves();
		}
	}

	public void Respawn()
	{
		// The fixed step adds up only while the car is slower than 5; reaching speed 5 resets the
		// count.
		if (rigid.velocity.magnitude < 5.0f)
		{
			RespawnCounter += Time.fixedDeltaTime;
			if (RespawnCounter >= WairForRespawn)
			{//当速度过慢时(主要检测倒退)，开始readyRespawn计时，当时间超过阈值时，重生
				// Near the end of the list the car restarts at point 1 facing point 2; otherwise
				// it moves to the target point and faces the next one, with % wrapping 8 to 0 on
				// an 8-point list.
				if (current_path >= pt.vorota.Length - 1)
				{
					current_path = 1;
					transform.position = pt.vorota [current_path].position;
					transform.LookAt (pt.vorota [current_path + 1].position);
				} //丢失序号的情况
				else
				{
					transform.position = pt.vorota[current_path + 1].position;
					transform.LookAt (pt.vorota[(current_path + 2) % pt.vorota.Length].position);
				}
				// The car keeps its speed along its new facing, so a car that was rolling backward
				// starts out moving forward.
				rigid.velocity = transform.forward * rigid.velocity.magnitude;
				reverse = false;
				// -2 gives two extra seconds before the slow-speed reverse check can fire again.
				reverCounter = -2.0f;
				RespawnCounter = 0.0f;
			}
		}
		else
		{
			RespawnCounter = 0.0f;
		}
	}
	
	public void Distance() 	//测试是否到达目标点
	{
		// This reads pt.vorota_ and indexes it with current_path unchecked, so current_path has to
		// be a valid index of pt.vorota_.
		dist_vorota = Vector3.Distance (transform.position, pt.vorota_ [current_path].transform.position);

	}

	public void Moves()		//给CC传参
	{
		// motor goes into both the second and third arguments; steer and brake pass through
		// unchanged.
		cc.Move (steer, motor, motor, brake);
		Debug.Log ("Moves");
	}

}
