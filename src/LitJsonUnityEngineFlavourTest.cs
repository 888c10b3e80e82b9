/*
 * Logs LitJson conversions of Unity vector types: the constructor fills sample vectors, lists and
 * a JSON string, and Start serialises them, parses the string into a Vector2 and serialises a
 * wrapper holding both vector kinds.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;


public class LitJsonUnityEngineFlavourTest : MonoBehaviour
{
    public Vector2 vector2;
    public List<Vector2> listOfV2;

    public Vector3 vector3;
    public List<Vector3> listOfV3;

	// Vector2 imported
	public string vector2Import;
	public Vector2 v2imporeed;

	[System.Serializable]
	public class Transporter {
		public Vector2 v2 = Vector2.zero;
		public Vector3 v3 = Vector3.zero;
	}
	public Transporter exportTransp;

    /// <summary>
    /// Values set here are only defaults, because Unity can overwrite serialized public fields with
    /// inspector values before Start runs.
    /// </summary>
    public LitJsonUnityEngineFlavourTest()
    {
        this.vector2 = new Vector2(1, 2);
        var list = new List<Vector2>();
        list.Add(Vector2.zero);
        list.Add(Vector2.one);
        list.Add(Vector2.right);
        list.Add(Vector2.up);
        this.listOfV2 = list;


        this.vector3 = new Vector3(1f, 2f, 3f);
        var list3 = new List<Vector3>();
        list3.Add(Vector3.zero);
        list3.Add(Vector3.one);
        list3.Add(Vector3.right);
        list3.Add(Vector3.up);
        this.listOfV3 = list3;

		vector2Import = "{\"x\":6,\"y\":7}";
		v2imporeed = Vector2.zero;

		exportTransp = new Transporter();
    }

    void Start()
    {
        Debug.Log("Vector2 = " + JsonMapper.ToJson(this.vector2));
        Debug.Log("List<Vector2> = " + JsonMapper.ToJson(this.listOfV2));

		// The result replaces v2imporeed, which the constructor left at zero, so the log shows
		// whether the parse took effect.
		v2imporeed = JsonMapper.ToObject<Vector2>(vector2Import);
		Debug.Log( "Vector2 imported = " + v2imporeed.ToString());

        Debug.Log("Vector3 = " + JsonMapper.ToJson(this.vector3)); // serialises
        Debug.Log("List<Vector3> = " + JsonMapper.ToJson(this.listOfV3));

		Debug.Log("Wrapped vectors = " + JsonMapper.ToJson( this.exportTransp )); // serialises
    }
}
