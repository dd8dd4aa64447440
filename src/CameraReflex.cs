using UnityEngine;

public class CameraReflex : MonoBehaviour {
	OLDTVTube _oldtvtube;
	
	// Use this for initialization
	void Start () {
		_oldtvtube = GetComponent<OLDTVTube>();
		
		string camID = WebCamTexture.devices[0].name;
		
		// Uses the first front-facing device, otherwise the first device listed.
		foreach (var cameraDevice in WebCamTexture.devices)
		{
			if (cameraDevice.isFrontFacing == true)
			{
				camID = cameraDevice.name;
				break;
			}
		}
		
		Debug.Log("Using " + camID + " as webcam");
		WebCamTexture _webcamTexture = new WebCamTexture(camID);
		
		// The live webcam image becomes the reflex texture of OLDTVTube.
		_oldtvtube.reflex = _webcamTexture;
		_webcamTexture.Play();
	}
}
