/*
 * Rules window that shows a title and the rules for the level's mode in EasyFontTextMesh texts,
 * using the named animations windowShow and windowHide. init caches the components and leaves the
 * window hidden with its collider off. Show turns it on. Hide sets _bHided, so Update turns the
 * object off once the hide animation stops.
 */
using UnityEngine;

public class WindowTutorialController : MonoBehaviour
{
    public GameObject _goRulesTitle, _goRulesTxt;

    public AnimationClip _show = null, _hide = null;

    private Animation _animation;
    private BoxCollider _collider;
    private EasyFontTextMesh _fntRulesTitle, _fntRulesTxt;
    public bool _bHided;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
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
        _collider = GetComponent<BoxCollider>();
        _animation = GetComponent<Animation>();
        _collider.enabled = false;

        _fntRulesTitle = _goRulesTitle.GetComponent<EasyFontTextMesh>();
        _fntRulesTxt = _goRulesTxt.GetComponent<EasyFontTextMesh>();

        Deactivate();
    }

    /// <summary>
    /// The collider is on only while the window is shown; Hide turns it off again.
    /// </summary>
    public void Show(ConfigManager _config, LevelConfig _configLevel)
    {
        Activate();

        _bHided = false;
        _collider.enabled = true;

        prepareRules(_configLevel, _config._confText);
        _animation.Play("windowShow");

       
        
    }

    public void Hide()
    {
        _bHided = true;
        _collider.enabled = false;
        _animation.Play("windowHide");
      
    }

    /// <summary>
    /// Each mode's text size and string come from the same id. The first flag set, in the order
    /// downfall, escape, blocks, time, moves, wins; with none set the previous rules text stays.
    /// </summary>
    void prepareRules(LevelConfig _level, TextConfig _texts)
    {
        _fntRulesTitle.Size = _texts.getTextHeight(29);
        _fntRulesTitle.Text = _texts.getString(29);

       
        if (_level._bModeDownfall)
        {
        
               
                _fntRulesTxt.Size = _texts.getTextHeight(27);
                _fntRulesTxt.Text = _texts.getString(27);
            
         
           
        }

        else if(_level._bModeEscape)
        {
           
                
                _fntRulesTxt.Size = _texts.getTextHeight(28);
                _fntRulesTxt.Text = _texts.getString(28);
        }

        else if (_level._bModeBlocks)
        {
        
                
                _fntRulesTxt.Size = _texts.getTextHeight(26);
                _fntRulesTxt.Text = _texts.getString(26);
           
          
        }

        else if (_level._bModeTime)
        {
            
               
                _fntRulesTxt.Size = _texts.getTextHeight(25);
                _fntRulesTxt.Text = _texts.getString(25);
           
          
          
        }

        else if (_level._bModeMoves)
        {
            
                
                _fntRulesTxt.Size = _texts.getTextHeight(24);
                _fntRulesTxt.Text = _texts.getString(24);
           
         
        }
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
}
