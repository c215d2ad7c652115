/*
 * Shows one animated text message at a time and keeps the others waiting in _alMessList as boxed
 * ints. updateCounter raises a count that queues Great, Excellent and Perfect at 3, 6 and 9. When
 * nothing is active, Update plays the head of the queue each frame. PlayMessage shows the matching
 * object, takes it off the queue, starts iTween spin, rise and fade tweens and arms a 2 second
 * countdown. When the countdown ends the active flag clears so the next entry can play, and
 * everything hides once the queue is empty. Init must run once, with _appController and the five
 * objects assigned, before Update does anything.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using System.Collections.Generic;


public class MessageController : MonoBehaviour
{
    /// <summary>
    /// Type of the message now shown; PlayMessage uses it to pick the shorter timings for
    /// M_NO_MORE_MOVES.
    /// </summary>
    private int _iType;
    public bool _bIsInited = false, _bIsActive = false;
    private bool _bAddLocked = false;
    public bool _bDelayDeactivate = false;
    private float _fDelay = 0f;

    public int _iMessageConuter = 0;
    public AppController _appController;
    public MessagesSound _sound;
    /// <summary>
    /// -1 means no message is shown; updateMessageBehaviour skips a queue head equal to this id.
    /// </summary>
    public int _iActualPlayingMess = -1;

    public GameObject _goNicelyDone, _goExcellent, _goPerfect, _goMagicMoment, _goNoMoreMoves;
    private Color _cDefaultColor = Color.white;
    private TextMeshPro _txtNicelyDone, _txtExcellent, _txtPerfect, _txtMagicMoment, _txtNoMoreMoves;

    private ArrayList _alMessList = new ArrayList();
    /// <summary>
    /// Ids stored in the queue. M_GREAT shows _goNicelyDone and M_HAPPY_MOMENT shows
    /// _goMagicMoment.
    /// </summary>
    public static int M_GREAT = 1, 
        M_EXCELLENT = 0, 
        M_PERFECT = 2, 
        M_HAPPY_MOMENT = 3, 
        M_NO_MORE_MOVES = 4;

    private Transform _transform;
    private AudioSource _audio;
    private GameConfig _configGame;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (!_bIsInited)
            return;

        if (_bDelayDeactivate)
            updateDeactivate();

        updateMessageBehaviour();
    }

    /// <summary>
    /// A second call returns at once. An AudioSource is added and then fetched, set to full volume
    /// with no play on awake. The method ends with every message object hidden.
    /// </summary>
    public void Init(GameConfig _config)
    {
        if (_bIsInited)
            return;

        gameObject.AddComponent<AudioSource>();

        _audio = GetComponent<AudioSource>();
        _audio.volume = 1f;
        _audio.playOnAwake = false;

        _bIsInited = true;

        _transform = transform;

        SetTexts();

        Deactivate();
    }

    /// <summary>
    /// Example: the 3rd, 6th and 9th calls queue Great, Excellent and Perfect. After Perfect the
    /// count is back at 0, and later calls queue nothing until resetCounter.
    /// </summary>
    public void updateCounter()
    {
        _iMessageConuter++;

        updateMessageCounter();
    }

    /// <summary>
    /// Also drops every message still waiting in the queue.
    /// </summary>
    public void resetCounter()
    {
        // Clearing _bAddLocked lets the counter queue messages again after a Perfect locked it.
        _alMessList.Clear();
        _iMessageConuter = 0;
        _bAddLocked = false;
    }

    /// <summary>
    /// reset runs after _iActualPlayingMess is set, so the message leaves the queue as it starts.
    /// The spin starts at -180 or 180, chosen by the parity of a random number, and settles to 0
    /// over 0.9 s. After 0.6 s the object rises by (0, 7, -10) over 2 s and fades from alpha 1 to 0
    /// over 1.4 s; for M_NO_MORE_MOVES these take 1.3 s and 1 s. So a normal fade ends at 2 s,
    /// together with the deactivate countdown.
    /// </summary>
    public void PlayMessage(int _type)
    {
		_iType = _type;
		_iActualPlayingMess = _type;

       
        
        setSprite(_type);

        reset();

        _bIsActive = true;

        Hashtable endRotation = null;
        endRotation = new Hashtable();
        if(Random.Range(0, 100) % 2 == 0)
            endRotation.Add("from", -180f);
        else
            endRotation.Add("from", 180f);
        endRotation.Add("to", 0f);
        endRotation.Add("time", 0.9f);
        endRotation.Add("easetype", iTween.EaseType.spring);
        endRotation.Add("looptype", iTween.LoopType.none);
        // iTween calls OnUpdateRotation and OnUpdateAlpha by name on this object, so those method
        // names must stay as they are.
        endRotation.Add("onupdate", "OnUpdateRotation");
        iTween.ValueTo(gameObject, endRotation); 
        endRotation = new Hashtable();

        endRotation.Add("amount", new Vector3(0f, 7f, -10f));
        endRotation.Add("delay", 0.6f);

        if(_iType == M_NO_MORE_MOVES)
            endRotation.Add("time", 1.3f);
        else
            endRotation.Add("time", 2.0f);    

        endRotation.Add("easetype", iTween.EaseType.easeOutSine);
        endRotation.Add("looptype", iTween.LoopType.none);
        iTween.MoveBy(gameObject, endRotation);

        endRotation = new Hashtable();

        endRotation.Add("from", new Color(1, 1, 1, 1));
        endRotation.Add("to", new Color(1, 1, 1, 0));
        endRotation.Add("delay", 0.6f);

        if (_iType == M_NO_MORE_MOVES)
            endRotation.Add("time", 1f);
        else
            endRotation.Add("time", 1.4f);

        endRotation.Add("easetype", iTween.EaseType.easeOutSine);
        endRotation.Add("looptype", iTween.LoopType.none);
        endRotation.Add("onupdate", "OnUpdateAlpha");
        iTween.ValueTo(gameObject, endRotation);

        DeactivateWithDelay(2f);
    }

    void OnUpdateRotation(float updatedValue)
    { 
        _transform.eulerAngles = new Vector3(0, 0, updatedValue); 
    }

    /// <summary>
    /// Only an active object's text is recoloured, and setSprite leaves just one active.
    /// </summary>
    void OnUpdateAlpha(Color updatedColor)
    {
        if(_goExcellent.activeInHierarchy)
            _txtExcellent.color = updatedColor;

        if (_goNicelyDone.activeInHierarchy)
            _txtNicelyDone.color = updatedColor;

        if(_goPerfect.activeInHierarchy)
            _txtPerfect.color = updatedColor;

        if(_goNoMoreMoves.activeInHierarchy)
            _txtNoMoreMoves.color = updatedColor;
    
        if (_goMagicMoment.activeInHierarchy)
            _txtMagicMoment.color = updatedColor;
    }

    /// <summary>
    /// Puts the object back at the world origin so MoveBy starts from the same place each time.
    /// Clearing both flags also stops any pending countdown.
    /// </summary>
    void reset()
    {
        _transform.position = Vector3.zero;

        // MoveTowards(0, 1, 1) gives 1, so alpha is full.
        _cDefaultColor.a = Mathf.MoveTowards(0, 1, 1);
        // The shown text starts opaque again; the fade tween only begins after its delay.
        OnUpdateAlpha(_cDefaultColor);

        _bDelayDeactivate = false;
        _bIsActive = false;
        _alMessList.Remove(_iActualPlayingMess);
    }

    void Activate()
    {
       
    }

    /// <summary>
    /// Takes the current id off the queue, marks no message as shown and hides all five objects.
    /// </summary>
    void Deactivate()
    {
        _alMessList.Remove(_iActualPlayingMess);
        _iActualPlayingMess = -1;


        _goExcellent.SetActive(false);
        _goNicelyDone.SetActive(false);
        _goPerfect.SetActive(false);
        _goNoMoreMoves.SetActive(false);
        _goMagicMoment.SetActive(false);
    }

    void DeactivateWithDelay(float _fDel)
    {
        _fDelay = _fDel;
        _bDelayDeactivate = true;
    }

    /// <summary>
    /// Runs each frame while _bDelayDeactivate is set. After DeactivateWithDelay(2) it counts down
    /// about 2 s of frames, then reset clears _bIsActive so the next queued message plays on a
    /// later frame. Objects hide only when the queue is empty; otherwise the last one stays shown
    /// until setSprite swaps it.
    /// </summary>
    void updateDeactivate()
    {
        if (_fDelay > 0f)
            _fDelay -= Time.deltaTime;
        else
        {
            reset();

            if (_alMessList.Count <= 0)
            {
                Deactivate();
            }

            else
            {
            }
          
        }
    }

    void updateArray()
    {
        if (_alMessList.Count <= 0)
            return;

        int _iMessValue = 0;

        int.TryParse(_alMessList[0].ToString(), out _iMessValue);

        PlayMessage(_iMessValue);
    
    }

    /// <summary>
    /// If Perfect is already queued when the count reaches 9, nothing is locked or reset, so later
    /// counts past 9 queue nothing.
    /// </summary>
    void updateMessageCounter()
    {
        if (_bAddLocked)
            return;

        if (_iMessageConuter == 9)
        {
            if(!isMessageInList(M_PERFECT))
            {
                _alMessList.Add(M_PERFECT);
                _bAddLocked = true;
                _iMessageConuter = 0;
            }
        }

        else if (_iMessageConuter == 6)
        {
            if(!isMessageInList(M_EXCELLENT))
                _alMessList.Add(M_EXCELLENT);
        }

        else if(_iMessageConuter == 3)
        {
            if (!isMessageInList(M_GREAT))
                _alMessList.Add(M_GREAT);
        }
    }

    /// <summary>
    /// True when _type is anywhere in the queue; an empty queue gives false.
    /// </summary>
    bool isMessageInList(int _type)
    {
        for (int i = 0; i < _alMessList.Count; i++)
        {
            if (_alMessList.Contains(_type))
                return true;
        }

        return false;
    }

    void updateMessageBehaviour()
    {
        if (_bIsActive)
            return;

        if(_alMessList.Count == 0)
            return;

        int _iMessValue = 0;

        // Queue items are boxed ints, read back through ToString and TryParse.
        int.TryParse(_alMessList[0].ToString(), out _iMessValue);


        if (_iMessValue == _iActualPlayingMess)
            return;

        PlayMessage(_iMessValue);

       
    }

    /// <summary>
    /// All objects are hidden first so only one shows, and an unknown id leaves all of them hidden.
    /// Only M_HAPPY_MOMENT plays its sound here.
    /// </summary>
    void setSprite(int _type)
    {
        _goExcellent.SetActive(false);
        _goNicelyDone.SetActive(false);
        _goPerfect.SetActive(false);
        _goNoMoreMoves.SetActive(false);
        _goMagicMoment.SetActive(false);

        if (_type == M_EXCELLENT)
        {
            _goExcellent.SetActive(true);
        }

        else if (_type == M_GREAT)
        {
            _goNicelyDone.SetActive(true);
        }

        else if (_type == M_PERFECT)
        {
            _goPerfect.SetActive(true);
        }

        else if (_type == M_NO_MORE_MOVES)
        {
            _goNoMoreMoves.SetActive(true);
        }

        else if(_type == M_HAPPY_MOMENT)
        {
            _goMagicMoment.SetActive(true);
            playMessageSound(_sound._acMagicMoment);

        }
    }

    /// <summary>
    /// Plays only when the "music" pref is 0, which is also what GetInt returns for a missing key.
    /// A new clip replaces any clip already playing.
    /// </summary>
    public void playMessageSound(AudioClip _clip)
    {
        if (PlayerPrefs.GetInt("music") != 0)
            return;

        _audio.clip = _clip;
        _audio.Play();
    }

    /// <summary>
    /// M_NO_MORE_MOVES and unknown ids play nothing.
    /// </summary>
    public void playSound(int _type)
    {
        if (_type == M_EXCELLENT)
        {
            playMessageSound(_sound._acExcellent);
        }

        else if (_type == M_GREAT)
        {
            playMessageSound(_sound._acGreat);
        }

        else if (_type == M_PERFECT)
        {
            playMessageSound(_sound._acPerfect);
        }

        else if(_type == M_HAPPY_MOMENT)
        {
            playMessageSound(_sound._acMagicMoment);
        }
    }

    /// <summary>
    /// Each object needs a TextMeshPro; the texts come from the text config by fixed ids.
    /// </summary>
    void SetTexts()
    {
        _txtExcellent = _goExcellent.GetComponent<TextMeshPro>();
        _txtNicelyDone = _goNicelyDone.GetComponent<TextMeshPro>();
        _txtPerfect = _goPerfect.GetComponent<TextMeshPro>();
        _txtNoMoreMoves = _goNoMoreMoves.GetComponent<TextMeshPro>();
        _txtMagicMoment = _goMagicMoment.GetComponent<TextMeshPro>();

        _txtExcellent.text = _appController.GetConfigTexts().getString(39);
        _txtNicelyDone.text = _appController.GetConfigTexts().getString(42);
        _txtPerfect.text = _appController.GetConfigTexts().getString(44);
        _txtNoMoreMoves.text = _appController.GetConfigTexts().getString(9);
        _txtMagicMoment.text = _appController.GetConfigTexts().getString(45);

        _goExcellent.SetActive(false);
        _goNicelyDone.SetActive(false);
        _goPerfect.SetActive(false);
        _goNoMoreMoves.SetActive(false);
        _goMagicMoment.SetActive(false);
    }
}
