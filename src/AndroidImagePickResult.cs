/*
 * Decodes a base64 image payload from an activity result into a Unity texture and exposes it
 * through the image property; an empty payload leaves the texture null.
 */
using UnityEngine;

using System;

public class AndroidImagePickResult : AndroidActivityResult {

	Texture2D _image;

	public AndroidImagePickResult(string codeString,string ImageData) : base("0", codeString)
	{        
		if (ImageData.Length>0) {
			
			byte[] imageData = Convert.FromBase64String(ImageData);
			// LoadImage resizes the texture to the decoded image, so the initial 1x1 size doesn't
			// limit the result.
			_image = new Texture2D(1,1,TextureFormat.DXT5,false);
			
			Happy.Feedback_.Feedback.Log("AndroidImagePicker","Loading image [{0} bytes]",imageData.Length);
			
			_image.LoadImage(imageData);
			
			Happy.Feedback_.Feedback.Log("AndroidImagePicker","loaded {0} x {1} pixel image",_image.width,_image.height);
			
		}
	}

	public Texture2D image {
		
		get{
			
			return _image;
			
		}
		
	}
}
