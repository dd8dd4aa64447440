using UnityEngine;

public class CameraReflex : MonoBehaviour {
	OLDTVTube _oldtvtube;
	WebCamTexture _webcamTexture;
	
	// Use this for initialization
	void Start () {
		_oldtvtube = GetComponent<OLDTVTube>();
		
		// With no camera attached there is no reflex to show.
		if (WebCamTexture.devices.Length == 0)
			return;
		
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
		_webcamTexture = new WebCamTexture(camID);
		
		// The live webcam image becomes the reflex texture of OLDTVTube.
		_oldtvtube.reflex = _webcamTexture;
		_webcamTexture.Play();
	}
	
	// The camera is released when the scene that uses it is left.
	void OnDestroy () {
		if (_webcamTexture != null)
			_webcamTexture.Stop();
	}
}
