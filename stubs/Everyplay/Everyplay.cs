// Stand-in for the Everyplay video recording service: no recording here (IsSupported is false); the
// face-cam permission answer arrives as the message EveryplayFaceCamRecordingPermission to the "Everyplay" object.
using UnityEngine;

public class Everyplay : MonoBehaviour {
	public enum FaceCamPreviewOrigin { BottomRight }
	static Everyplay instance;
	public static Everyplay SharedInstance {
		get {
			if (instance == null) {
				GameObject go = new GameObject("Everyplay");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<Everyplay>();
			}
			return instance;
		}
	}
	public event System.Action<bool> FaceCamRecordingPermission;
	public event System.Action<int> UploadDidComplete { add {} remove {} }

	void EveryplayFaceCamRecordingPermission(string granted) {
		if (FaceCamRecordingPermission != null) FaceCamRecordingPermission(bool.Parse(granted));
	}
	public bool IsSupported() { return false; }
	public bool FaceCamIsRecordingPermissionGranted() { return false; }
	public void StartRecording() {}
	public void StopRecording() {}
	public void FaceCamStartSession() {}
	public void FaceCamStopSession() {}
	public void FaceCamSetPreviewOrigin(FaceCamPreviewOrigin origin) {}
	public void FaceCamSetPreviewSideWidth(int width) {}
	public void TakeThumbnail() {}
	public void ShowSharingModal() {}
}
