/// <summary>
/// Camera orientation used by CameraController.
/// </summary>
public enum eCamera
{
	_eCameraPortrait,
	_eCameraLadscape
}
