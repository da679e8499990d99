using UnityEngine;
using System.Collections.Generic;

public class Waypoint : MonoBehaviour {
	
	/// <summary>
	/// Links are one-way; nothing here adds the reverse link.
	/// </summary>
	public List<Waypoint> m_LinkedPointList = new List<Waypoint>();

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
