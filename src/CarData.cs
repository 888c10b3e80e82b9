/*
 * Holds one car's type, available colors, two model resource paths, handling values, a per-surface
 * affinity array and a table of cosmetic values. The constructor sets every field to an empty or
 * zero default.
 */
using System.Collections;
using UnityEngine;

public class CarData
{
	public CarType type;
	public CarColor[] availableColors;
	public string lowFbxResourcePath;
	public string highFbxResourcePath;
    public float topSpeed;
	public float acceleration;
	public float deceleration;
	public float driftFactor;
	public float[] surfaceAffinity; 
	public Hashtable cosmeticValues;

	public CarData()
	{
		type = CarType.None;
        availableColors = new CarColor[0];
		lowFbxResourcePath = string.Empty;
		highFbxResourcePath = string.Empty;
		topSpeed = 0;
		acceleration = 0;
		deceleration = 0;
		driftFactor = 0;
		surfaceAffinity = new float[4]; // there are 4 possible surface types
		cosmeticValues= new Hashtable();
	}
}
