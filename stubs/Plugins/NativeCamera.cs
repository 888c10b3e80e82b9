// Stand-in for the native camera plugins (Android: SA_Singleton, AndroidCamera, AndroidActivityResult; iOS: ISN_Singleton, IOSCamera, IOSImagePickResult): a device, so the picture it "takes" is the one the host set.
using System;
using UnityEngine;

/// <summary>
/// Camera and gallery picks answer at once from AndroidCamera.nextPicture, with no device camera or
/// gallery opened as the plugin would; a null picture gives a cancelled result, otherwise an OK
/// result carrying the picture's bytes as Base64.
/// </summary>
public enum AdroidActivityResultCodes
{
    RESULT_CANCELED = 0,
    RESULT_OK = -1
}

public class AndroidActivityResult
{
    public AdroidActivityResultCodes code;

    public AndroidActivityResult(string requestId, string codeString)
    {
        code = (AdroidActivityResultCodes)int.Parse(codeString);
    }

    public bool IsSucceeded { get { return code == AdroidActivityResultCodes.RESULT_OK; } }
}

public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T _instance;

    public static T instance
    {
        get
        {
            if (_instance == null) _instance = new GameObject(typeof(T).Name).AddComponent<T>();
            return _instance;
        }
    }
}

public class AndroidCamera : SA_Singleton<AndroidCamera>
{
    /// <summary>The encoded image (PNG/JPG) the next pick gives; null: the user cancels.</summary>
    public static byte[] nextPicture;

    public Action<AndroidImagePickResult> OnImagePicked = delegate { };

    public void GetImageFromCamera() { Pick(); }

    public void GetImageFromGallery() { Pick(); }

    void Pick()
    {
        AndroidImagePickResult result = nextPicture == null
            ? new AndroidImagePickResult(((int)AdroidActivityResultCodes.RESULT_CANCELED).ToString(), "")
            : new AndroidImagePickResult(((int)AdroidActivityResultCodes.RESULT_OK).ToString(), Convert.ToBase64String(nextPicture));
        OnImagePicked(result);
    }
}

public class ISN_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T _instance;

    public static T instance
    {
        get
        {
            if (_instance == null) _instance = new GameObject(typeof(T).Name).AddComponent<T>();
            return _instance;
        }
    }
}

public class IOSImagePickResult
{
    public bool IsSucceeded { get { return image != null; } }

    public Texture2D image { get; private set; }

    public string error { get { return IsSucceeded ? null : "No image picked."; } }
}

public class IOSCamera : ISN_Singleton<IOSCamera>
{
    public Action<IOSImagePickResult> OnImagePicked = delegate { };
}
