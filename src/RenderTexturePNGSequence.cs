/*
 * Records a numbered PNG sequence while _record is set. A coroutine waits for the end of each
 * frame and copies either the given RenderTexture or the screen into a temporary texture. It then
 * encodes the texture as PNG, destroys it and writes the file to a RecordedPNGs folder beside the
 * project's data folder. The loop ends once _record is cleared.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class RenderTexturePNGSequence : MonoBehaviour
{
    public int _sequenceIndex = 0;
    public RenderTexture _renderTexToRead = null;
    public string _filePrefix = "NewRecord";
    public bool _record = true;

    void Start()
    {
        if (_record)
        {
            this.Evaluate___OutputFolder();
            this._sequenceIndex = 0;
            StartCoroutine(RecordPNG());
        }
    }

    IEnumerator RecordPNG()
    {
        Debug.Log(name + ": Record started ..");

        while (_record)
        {
            yield return new WaitForEndOfFrame();


            int width = Screen.width;
            int height = Screen.height;

            Texture2D tex;
            if (_renderTexToRead != null)
            {
                width = _renderTexToRead.width;
                height = _renderTexToRead.height;
                tex = new Texture2D(width, height, TextureFormat.RGB24, false);
                // ReadPixels reads from the active render target, so the render texture is made
                // active first.
                RenderTexture.active = _renderTexToRead;
                tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
                tex.Apply();
            }
            else
            {
                tex = new Texture2D(width, height, TextureFormat.RGB24, false);
                tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
                tex.Apply();
            }


            byte[] bytes = tex.EncodeToPNG();
            Destroy(tex);
            // Names use four-digit zero padding: index 7 gives NewRecord_0007.png, and from 10000
            // on the name simply grows longer.
            File.WriteAllBytes(Application.dataPath + "/../RecordedPNGs/" + _filePrefix + "_" + _sequenceIndex.ToString("0000") + ".png", bytes);

            _sequenceIndex++;
        }

        Debug.Log(name + ": Record ended with " + _sequenceIndex + " images.");
    }

    void Evaluate___OutputFolder()
    {
        bool exists = System.IO.Directory.Exists(Application.dataPath + "/../RecordedPNGs/");
        if (!exists)
        {
            Directory.CreateDirectory(Application.dataPath + "/../RecordedPNGs/");
        }

    }
}
