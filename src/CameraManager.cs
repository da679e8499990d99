/*
 * Shakes the camera with a damped spring: AddShake arms random impulses, and each Update
 * integrates an offset that is pulled back toward the start position with a fixed 1/60 step,
 * whatever the frame rate.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour {
	public static CameraManager instans;
	Vector3 Pos;
	Vector3 Spd;
	Vector3 Acc;
	Vector3 MasterPos;
	int forceCount = 0;
	public float dump = 0.7f;
	public float k = 48000f;
	public float force = 400f;
	// Use this for initialization
	void Start () {
		instans = this;
		MasterPos = transform.position;
		Pos = Vector3.zero;
		Spd = Vector3.zero;
		Acc = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update () {
		// After AddShake sets 2, this check passes on the next two frames (2, then 1), and the
		// count then keeps falling below zero.
		if (forceCount-- > 0) {
			addForce();
		}
		float dt = 1.0f / 60.0f;
		Acc += -Pos * k * dt;
		Spd += Acc * dt;
		Spd *= dump;
		Pos += Spd * dt;
		transform.position = Pos + MasterPos;
		Acc = Vector3.zero;
	}
	public void addForce(){
		Acc += UnityEngine.Random.onUnitSphere * force;
	}
	public void AddShake(){
		forceCount = 2;
	}
}
