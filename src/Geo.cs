/*
 * Represents positions on a sphere as longitude, latitude and altitude, and converts them to world
 * positions. GeoCoord's setters wrap longitude into -180..180 and clamp latitude to -90..90, and
 * the constructor and arithmetic operators all go through those setters. Geo turns a coordinate
 * into a unit direction, then scales it by the planet radius plus altitude, rotates it and offsets
 * it by the planet's transform.
 */
using UnityEngine;

[System.Serializable]
public class GeoCoord {
    /// <summary>
    /// The public fields are serialized as they are, so writing them directly skips the wrapping
    /// and clamping that the properties apply.
    /// </summary>
    public float _longitude;
    public float _latitude;
    public float _altitude;

    public GeoCoord(float lon, float lat, float alt) {
        Longitude = lon;
        Latitude = lat;
        Altitude = alt;
    }

    public float Longitude {
        get { return _longitude; }
        // Out-of-range values wrap around the globe: 190 becomes -170 and -190 becomes 170.
        set {
            if (value < -180)
                value = (value - 180) % 360 + 180;
            else if (180 < value)
                value = (value + 180) % 360 - 180;
            _longitude = value;
        }
    }
    public float Latitude {
        get { return _latitude; }
        set {
            // Latitude is clamped, not wrapped, so a latitude of 100 is stored as 90.
            if (value < -90)
                value = -90;
            else if (90 < value)
                value = 90;
            _latitude = value;
        }
    }
    public float Altitude {
        get { return _altitude; }
        set { _altitude = value; }
    }

    /// <summary>
    /// Returns a new instance on every access, so changing the returned coordinate leaves later
    /// results untouched.
    /// </summary>
    public static GeoCoord Zero { get { return new GeoCoord(0, 0, 0); } }

    public static GeoCoord Copy(GeoCoord instance) {
        return new GeoCoord(instance.Longitude, instance.Latitude, instance.Altitude);
    }

    /// <summary>
    /// Results pass through the setters, so latitudes 60 and 50 add up to 90 rather than 110, and
    /// longitudes 170 and 20 give -170.
    /// </summary>
    public static GeoCoord operator +(GeoCoord a, GeoCoord b) {
        return new GeoCoord(a.Longitude + b.Longitude, a.Latitude + b.Latitude, a.Altitude + b.Altitude);
    }
    public static GeoCoord operator *(GeoCoord a, float b) {
        return new GeoCoord(a.Longitude * b, a.Latitude * b, a.Altitude * b);
    }
}

public static class Geo {
    public static Vector3 GeoCoordToVector3(GeoCoord coord, float planetRadius, Transform planetTransform) {
        return GeoCoordToVector3(coord.Longitude, coord.Latitude, coord.Altitude, planetRadius, planetTransform);
    }

    /// <summary>
    /// The position is the planet's position plus a vector of radius plus altitude. TransformDirection
    /// applies only the planet's rotation, so scaling the planet does not change the radius.
    /// </summary>
    public static Vector3 GeoCoordToVector3(float longitude, float latitude, float altitude, float planetRadius, Transform planetTransform) {
        Vector3 localVector = GeoCoordToDirection(longitude, latitude) * (planetRadius + altitude);
        localVector = planetTransform.TransformDirection(localVector);
        return planetTransform.position + localVector;
    }

    public static Vector3 GeoCoordToDirection(GeoCoord coord) {
        return GeoCoordToDirection(coord.Longitude, coord.Latitude);
    }

    public static Vector3 GeoCoordToDirection(float longitude, float latitude) {
        // Builds a unit vector with latitude as the elevation above the x-z plane and longitude
        // turning from +x toward +z. For example, (0,0) gives (1,0,0), longitude 90 gives (0,0,1)
        // and latitude 90 gives (0,1,0). Its length is 1 because (x1² + z1²)·x2² + y2² equals x2²
        // + y2².
        float x1 = Mathf.Cos(longitude * Mathf.Deg2Rad);
        float z1 = Mathf.Sin(longitude * Mathf.Deg2Rad);
        float x2 = Mathf.Cos(latitude * Mathf.Deg2Rad);
        float y2 = Mathf.Sin(latitude * Mathf.Deg2Rad);
        return new Vector3(x1 * x2, y2, z1 * x2);
    }

    static Vector3 LlarToWorld(float lat, float lon, float alt, float radius) {
        float polarFlattening = 0f;
        float beta = Mathf.Atan(Mathf.Pow(1 - polarFlattening, 2) * Mathf.Tan(lat));
        float e = Mathf.Sqrt(Mathf.Pow(radius, 2) / (1 + Mathf.Pow(Mathf.Sin(1 / Mathf.Pow(1 - polarFlattening, 2) - 1), 2) * beta));

        float x = e * Mathf.Cos(beta) * Mathf.Cos(lon) + alt * Mathf.Cos(lat) * Mathf.Cos(lon);
        float y = e * Mathf.Cos(beta) * Mathf.Sin(lon) + alt * Mathf.Cos(lat) * Mathf.Sin(lon);
        float z = e * Mathf.Sin(beta) + alt * Mathf.Sin(lat);
        return new Vector3(x, y, z);
    }
}
