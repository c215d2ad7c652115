/// <summary>
/// Inspector holder of the cameras CameraController can switch between; the game uses one portrait camera only.
/// </summary>
[System.Serializable]
public class SupportedCameras
{
}
