/*
 * Shakes this object sideways around the local position captured in OnEnable, and toggles a stored
 * orientation between its two values. ShakeCamera arms the shake, and Update runs it until the
 * duration counts down to zero, then puts the captured position back.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

    public SupportedCameras _cameras;
    public eCamera _eCamera;
    private AppController _appController;
    private Camera _camera;
    public Transform camTransform;
    public float shakeAmount = 0.7f;
    public float decreaseFactor = 1.0f;
    public float shakeDuration;
    public bool shaketrue;
    private Vector3 originalPos;
    private float originalShakeDuration;
    private float pingPong;


    public void Init(AppController _AppController) {
        _appController = _AppController;
        setDefaultCamera ();
    }

    private void setDefaultCamera() {
    }

    public void SwitchCamera() {
        // Only the two orientation values toggle; any other _eCamera value makes the call do
        // nothing.
        if (_eCamera == eCamera._eCameraLadscape) {
            SetPortait ();
        } else if (_eCamera == eCamera._eCameraPortrait) {
            SetLandscape ();
        }
    }

    public void SetPortait() {
    }


    public void SetLandscape() {
    }

    public void ActivateCamera(GameObject _goCamera) {
        if (_goCamera.activeSelf) return;
        _goCamera.SetActive (true);
    }

    public void DeactivateCamera(GameObject _goCamera) {
        if (!_goCamera.activeSelf) return;
        _goCamera.SetActive (false);
    }

    public Camera GetCamera() {
        return this._camera;
    }

    void Awake(){
       if (camTransform == null)
       {
         camTransform = GetComponent(typeof(Transform)) as Transform;
       }
    }
    void OnEnable(){
       // The shake always settles back to this position, which is captured once for each enable,
       // so a move made while enabled is undone when the next shake ends.
       originalPos = camTransform.localPosition;
    originalShakeDuration = shakeDuration;
    }
    void Update () {
       if (shaketrue){
         if (shakeDuration > 0) {

           // PingPong runs 0 to 2 and back, so pingPong - 1 gives a sideways offset from -1 to 1.
           // The speed grows with the duration: a duration of 0.5 and a factor of 1 give 5 units a
           // second, which is one full swing every 0.8 s.
           pingPong = Mathf.PingPong(Time.time * decreaseFactor * originalShakeDuration * 10, 2);

           camTransform.localPosition = Vector3.Lerp (camTransform.localPosition, originalPos + (new Vector3(pingPong - 1,0,0) * shakeAmount), Time.deltaTime * 3);
           shakeDuration -= Time.deltaTime * decreaseFactor;
       }
       else
       {
         shakeDuration = originalShakeDuration;
         camTransform.localPosition = originalPos;
         pingPong = 0;
           shaketrue = false;
       }
       }

    }
    public void ShakeCamera(float _shakeDuration , float _shakeAmount , float _descreaseFactor){
        originalShakeDuration = _shakeDuration;
        shakeDuration = _shakeDuration;
        shakeAmount = _shakeAmount;
        decreaseFactor = _descreaseFactor;
        pingPong = 0;
        shaketrue = true; 


    }
}
