/*
 * Goal window that shows the level's goal text with the icon of its mode and plays clip animations
 * to show and hide. init caches the components and must run before Show. Show turns the object on
 * and fills in the goal. Update turns the object off once _bHided is set and no animation is
 * playing.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class WindowGoalController : MonoBehaviour
{
    public AudioClip _acSwoosh;
    private AudioSource _audioSource;
    public GameObject _goTitle, _goGoals, _goIconBlock, _goIconEscape, _goIconDownfall, _goIconTime, _goIconMoves;
    public AnimationClip _show = null, _hide = null;
    private Animation _animation;
    private BoxCollider _collider;
    private TextMeshPro _fntGoalTitle, _fntGoalTxt;
    public bool _bHided;
    private LevelConfig _configLevel;

    void Update()
    {
        if (_bHided)
        {
            if (!_animation.isPlaying)
                Deactivate();
        }


    }

    public void init()
    {
       
        _audioSource = GetComponent<AudioSource>();
        _collider = GetComponent<BoxCollider>();
        _animation = GetComponent<Animation>();

        _fntGoalTitle = _goTitle.GetComponent<TextMeshPro>();
        _fntGoalTxt = _goGoals.GetComponent<TextMeshPro>();

      
    }

    /// <summary>
    /// The object is activated first because a coroutine cannot start on an inactive object. The
    /// show clip plays 0.5 s later, and only when restart is true.
    /// </summary>
    public void Show(ConfigManager _config, LevelConfig _configLevel, bool restart)
    {
        Activate();

        _bHided = false;

        _collider.enabled = true;
        prepareGoals(_configLevel, _config._confText);

        if(restart)
        {
            StartCoroutine(ShowGoalDelay());

        }
    }

    IEnumerator ShowGoalDelay()
    {
        yield return new WaitForSeconds(0.5f);
        _animation.clip = _show;
        _animation.Play();
    }

    public void Hide()
    {
        _collider.enabled = false;
        _animation.clip = _hide;
        _animation.Play();
    }

    /// <summary>
    /// All icons are hidden first. The first mode flag that is set, in the order downfall, escape,
    /// blocks, time, moves, picks the text and icon; e.g. a downfall count of 5 gives string 18 + "
    /// 5 " + string 20. Time and moves build the same text, and with no flag set the previous goal
    /// text stays.
    /// </summary>
    void prepareGoals(LevelConfig _level, TextConfig _texts)
    {
        _goIconBlock.SetActive(false);
        _goIconEscape.SetActive(false);
        _goIconDownfall.SetActive(false);
        _goIconMoves.SetActive(false);
        _goIconTime.SetActive(false);

       

        _fntGoalTitle.text = _texts.getString(21);

        if (_level._bModeDownfall)
        {
            string _sGoal = _texts.getString(18);

            _sGoal += " " + _level._iDownfallCount + " ";

            _sGoal += _texts.getString(20);

            _fntGoalTxt.text = _sGoal;

            _goIconDownfall.SetActive(true);
        }

        else if (_level._bModeEscape)
        {
            string _sGoal = _texts.getString(23);

            _sGoal += " " + _level._iEscaperCount + " ";

            _sGoal += _texts.getString(19);

            _fntGoalTxt.text = _sGoal;

            _goIconEscape.SetActive(true);
        }

        else if (_level._bModeBlocks)
        {
            _fntGoalTxt.text = _texts.getString(17);

            _goIconBlock.SetActive(true);
        }

        else if (_level._bModeTime)
        {
            string _sGoal = _texts.getString(16);

            _sGoal += " " + _level._iScoreMinimum + " ";

            _sGoal += _texts.getString(22);

            _fntGoalTxt.text = _sGoal;

            _goIconTime.SetActive(true);
        }

        else if (_level._bModeMoves)
        {
            string _sGoal = _texts.getString(16);

            _sGoal += " " + _level._iScoreMinimum + " ";

            _sGoal += _texts.getString(22);

            _fntGoalTxt.text = _sGoal;

            _goIconMoves.SetActive(true);
        }

        // Turns literal backslash-n pairs in the texts into real line breaks.
        _fntGoalTxt.text = _fntGoalTxt.text.Replace("\\n", System.Environment.NewLine);
    }
  
    void Activate()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Clears _bHided so Update stops calling this.
    /// </summary>
    void Deactivate()
    {
        _bHided = false;
        gameObject.SetActive(false);
    }

   /// <summary>
   /// Plays only when the "music" pref is 0, which is also the value for a missing key.
   /// </summary>
   void PlaySwooshEvent()
    {
        if (PlayerPrefs.GetInt("music") != 0)
            return;

        _audioSource.clip = _acSwoosh;
        _audioSource.Play();
    }
}
