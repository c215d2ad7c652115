/*
 * Builds and runs the level-select screen: Init caches components, spawns the level buttons in
 * pages of nine, one set indicator per page and two arrows, then initializes and registers the
 * animated elements. The page in view is tracked by activeLevelSet; PreviousLevelSet,
 * NextLevelSet, MoveToLevelSet and SetDefault change it, enlarge the matching set indicator and
 * set lerpToPosition, and Update slides the content object toward that x over about one second.
 * Pages are 14 units wide, so zero-based page n sits at x = 14·n and the content moves to -14·n.
 * Show reloads every level button before activating.
 */
using System.Collections;
using UnityEngine;

public class SceneSelectLevel : Scene
{

    //Components scripts
    public SelectLevelsComponents _components;
    private GameObject sceneSelLvl;

    private ButtonFuncion _scrBtnBack;
    private ButtonFuncion _scrLeftArrow;
    private ButtonFuncion _scrRightArrow;
    private ButtonLevel[] _scrBtnLevels;
    private TMPro.TextMeshPro _fntLabel;

    private UniversalAVComponents _scrUnvCenter;
    private UniversalAVComponents _scrSets;

    //Sounds
    public AudioClip _acSwipe;

    /// <summary>
    /// Set up in Awake and used by PlayAudio for the swipe sound.
    /// </summary>
    private AudioSource _audioSource;

    /// <summary>
    /// Zero-based index of the page in view; it indexes both sets and levelGroups.
    /// </summary>
    private int activeLevelSet = 0;
    /// <summary>
    /// One container GameObject per page of up to nine level buttons, in page order.
    /// </summary>
    private ArrayList levelGroups = new ArrayList();
    /// <summary>
    /// Set indicator objects, one per page; the active one is kept at scale 1 and the rest at 0.7.
    /// </summary>
    private ArrayList sets = new ArrayList();

    /// <summary>
    /// Target x for the content object; zero-based page n sits at -14·n.
    /// </summary>
    private float lerpToPosition = 0;
    private float lerpToPositionUI = -14;
    /// <summary>
    /// Slide progress in seconds, capped at 1; lerping stays true until Update sees the timer at 1.
    /// </summary>
    float lerpTimer = 0;
    bool lerping = false;

    void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
        // Stops the swipe clip from playing on its own and halves its volume.
        _audioSource.playOnAwake = false;
        _audioSource.volume = 0.5f;
    }

    public override void Init(AppController _controller)
    {

        base.Init(_controller);

        // Order matters: initComponents caches the label and calls initLevels, which creates the
        // sets and arrows that initscripts then initializes.
        initVars();
        initComponents();
        initscripts();

        // Replaces the "Level Select" text that initLevels writes into the label.
        _fntLabel.text = _appController.GetConfigTexts().getString(47);
    }

    private void initVars()
    {
        SetReverseAnimation(false);
    }

    private void initLevels()
    {
        // The scene is activated while its children are built and deactivated again at the end of
        // this method.
        Activate();

        sceneSelLvl = _appController.GetSceneController().GetSelectLevelScene().gameObject;

        //Load prefabs
        GameObject goBtnPrefab = _components._goBtnLevelPrefab;
        GameObject goSet = _components._goSetPrefab;
        GameObject goLeftArrawPrefab = _components._goLeftArrowPrefab;
        GameObject goRightArrowPrefab = _components._goRightArrowPrefab;

        //Set params
        goBtnPrefab.GetComponent<tk2dUIItem>().sendMessageTarget = _appController.GetButtonController().gameObject;
        // Like the level button prefab, the set and arrow prefabs get the button controller as
        // message target before any copies are made, so each instantiated copy sends its clicks
        // there.
        goSet.GetComponent<tk2dUIItem>().sendMessageTarget = _appController.GetButtonController().gameObject;
        goLeftArrawPrefab.GetComponent<tk2dUIItem>().sendMessageTarget = _appController.GetButtonController().gameObject;
        goRightArrowPrefab.GetComponent<tk2dUIItem>().sendMessageTarget = _appController.GetButtonController().gameObject;

        int _count = 0;
        // initpos starts at (-12,-3) and becomes (2,6) before the loop; it is a position local to
        // the current page container.
        Vector3 initpos = new Vector3(-12, -3, 0.2f);

        GameObject goLevels = new GameObject();
        int _groupcount = 1;
        goLevels.name = _groupcount + ".Levels";
        goLevels.transform.parent = _components._goContent.transform;
        goLevels.transform.localScale = new Vector3(1, 1, 1);
        // Page containers are 14 units apart along x: page 1 at 0, page 2 at 14, and so on.
        goLevels.transform.localPosition = new Vector3(14 * (_groupcount - 1), 0f, 1f);
        levelGroups.Add(goLevels);
        initpos += new Vector3(14, 9, 0);
        int _iInPage = 0;
        for (int _i = 0; _i < TmpData._iTotalLevels; _i++)
        {
            // After nine buttons a new page container starts; the last row ends at (2,-3), and
            // adding (0,9) returns initpos to (2,6), so each page repeats the same local grid.
            if (_iInPage == 9)
            {
                goLevels = new GameObject();
                _groupcount++;
                goLevels.name = _groupcount + ".Levels";
                goLevels.transform.parent = _components._goContent.transform;
                goLevels.transform.localScale = new Vector3(1, 1, 1);
                goLevels.transform.localPosition = new Vector3(14 * (_groupcount - 1), 0f, 1f);
                levelGroups.Add(goLevels);
                initpos += new Vector3(0, 9, 0);
                _iInPage -= 9;
            }

            if (_iInPage < 9)
            {
                GameObject _btnNewLevel = Instantiate(goBtnPrefab) as GameObject;
                _btnNewLevel.name = (_iInPage + 1) + ".BtnLevel";
                _btnNewLevel.transform.parent = goLevels.transform;

                // Each row start adds (-4,-3) and each further column (2,0): buttons 1-3 land at x
                // -2, 0, 2 with y 3, buttons 4-6 at y 0, and 7-9 at y -3.
                if (_iInPage % 3 == 0)
                {
                    initpos += new Vector3(-4, -3, 0);
                }
                else
                {
                    initpos += new Vector3(2f, 0, 0);

                }
                
                _btnNewLevel.transform.localPosition = initpos;
                _btnNewLevel.transform.localScale = new Vector3(1, 1, 1);
                // Buttons are stored by overall level index, so _goBtnLevels on the scene found
                // through the scene controller needs at least TmpData._iTotalLevels slots.
                sceneSelLvl.GetComponent<SceneSelectLevel>()._components._goBtnLevels[_count] = _btnNewLevel;
                _count++;
            }
            _iInPage++;
        }

        _fntLabel.text = "Level Select";

        // spos is where the first set indicator goes, chosen to center the row: with 3 pages it
        // starts at -1 and the step is 3/3/(3/2) = 1 with integer division, giving -1, 0, 1.
        Vector3 spos = new Vector3(-(float)_groupcount / 3, 0, 0);
        // Even counts shift the start by half a step: with 2 pages spos is -2/3 + 1/3 = -1/3, and
        // the step of 2/3 places the sets at -1/3 and 1/3.
        if (_groupcount % 2 == 0)
        {
            spos = new Vector3(-(float)_groupcount / 3 + ((float)_groupcount / 3 / (_groupcount / 2) / 2), 0, 0);
        }
        // The arrows sit 1.5 units outside the first set position and its mirror on the other
        // side.
        Vector3 lefArrowPos = new Vector3(spos.x - 1.5f, 0, -1);
        Vector3 rightArrowPos = new Vector3(-spos.x + 1.5f, 0, -1);
        GameObject _goLeftArrow = Instantiate(goLeftArrawPrefab) as GameObject;
        _goLeftArrow.name = "LeftArrow";
        _goLeftArrow.transform.parent = _components._goSets.transform;
        _goLeftArrow.transform.localPosition = lefArrowPos;
        _goLeftArrow.transform.localScale = Vector3.one;
        GameObject _goRightArrow = Instantiate(goRightArrowPrefab) as GameObject;
        _goRightArrow.name = "RightArrow";
        _goRightArrow.transform.parent = _components._goSets.transform;
        _goRightArrow.transform.localPosition = rightArrowPos;
        _goRightArrow.transform.localScale = Vector3.one;
        _goRightArrow.transform.eulerAngles = new Vector3(0, 0, 180);
        _scrLeftArrow = _goRightArrow.GetComponent<ButtonFuncion>();
        _scrRightArrow = _goLeftArrow.GetComponent<ButtonFuncion>();

        for (int _i = 0; _i < _groupcount; _i++)
        {
            GameObject _newSet = Instantiate(goSet) as GameObject;
            // The leading number in the name is the page number that MoveToLevelSet parses back
            // from the clicked item.
            _newSet.name = (_i + 1) + ".set";
            _newSet.transform.parent = _components._goSets.transform;
            _newSet.transform.localPosition = spos;
            // Only the first set starts enlarged, matching the initial activeLevelSet of 0.
            if (_i == 0)
            {
                _newSet.transform.localScale = new Vector3(1, 1, 1);
            } else
            {
                _newSet.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            }
                
            sets.Add(_newSet);
            spos += new Vector3((float)_groupcount / 3 / (_groupcount / 2), 0, 0);
        }

        Deactivate();
    }

    private void initComponents()
    {
        _scrBtnBack = _components._goBtnBack.GetComponent<ButtonFuncion>();
        _fntLabel = _components._goLabel.GetComponent<TMPro.TextMeshPro>();
        initLevels();

        // Runs after initLevels has filled _goBtnLevels; each button copies its properties from
        // the prefab's transform.
        _scrBtnLevels = new ButtonLevel[_components._goBtnLevels.Length];
        for (int _i = 0; _i < _components._goBtnLevels.Length; _i++)
        {
            _scrBtnLevels[_i] = _components._goBtnLevels[_i].GetComponent<ButtonLevel>();
            _scrBtnLevels[_i].SetPropertiesFromPrefab(_components._goBtnLevelPrefab.transform);
        }

        _scrUnvCenter = _components._goUnvCenter.GetComponent<UniversalAVComponents>();
        _scrSets = _components._goSets.GetComponent<UniversalAVComponents>();

    }

    private void initscripts()
    {
        _scrBtnBack.Init();
        _scrLeftArrow.Init();
        _scrRightArrow.Init();
        // The set objects exist only once initLevels has run inside initComponents.
        for (int _i = 0; _i < sets.Count; _i++)
        {
            GameObject _set = sets[_i] as GameObject;
            _set.GetComponent<ButtonFuncion>().Init();
        }

        for (int _i = 0; _i < _scrBtnLevels.Length; _i++)
        {
            _scrBtnLevels[_i].Init();
        }

        _scrUnvCenter.Init();
        _scrSets.Init();

        //Register elements for animation
        RegisterAnimationElement(_scrUnvCenter);
        RegisterAnimationElement(_scrSets);
        RegisterAnimationElement(_scrBtnBack);

        AutoSetShowElementsDelay();
        AutoSetHideElementsDelay(IsReverse());
    }


    private void reloadContent()
    {
        //check what level button to unlock

        for (int _i = 0; _i < _scrBtnLevels.Length; _i++)
        {
            _scrBtnLevels[_i].Reload();
        }
    }


    public override void Show()
    {
        // Each level button reloads its state before the scene is activated and shown.
        reloadContent();
        base.Activate();
        base.Show();
        ShowAllElements();
    }

    public override void ShowWithDealey(float _fDelay)
    {
        reloadContent();
        base.ShowWithDealey(_fDelay);
    }

    public override void Hide()
    {
        HideAllElements();
        base.Hide();
    }

    public void PreviousLevelSet()
    {
        GameObject currSet, nextSet;
        // On the first page nothing changes.
        if (activeLevelSet > 0)
        {
            currSet = sets[activeLevelSet] as GameObject;
            currSet.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            activeLevelSet--;

            nextSet = sets[activeLevelSet] as GameObject;
            nextSet.transform.localScale = new Vector3(1, 1, 1);
            lerpTimer = 0;
            lerping = true;
            // Going back one page moves the target 14 units right, e.g. from -28 to -14 when going
            // from page 3 to page 2.
            lerpToPosition =  lerpToPosition + 14;
        }

    }

    public void NextLevelSet()
    {
        GameObject currSet, nextSet;
        // Bounded by levelGroups.Count, so the last page can't be passed.
        if (activeLevelSet < levelGroups.Count - 1)
        {
            currSet = sets[activeLevelSet] as GameObject;
            currSet.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            activeLevelSet++;

            nextSet = sets[activeLevelSet] as GameObject;
            nextSet.transform.localScale = new Vector3(1, 1, 1);
            lerpTimer = 0;
            lerping = true;
            lerpToPosition = lerpToPosition - 14;
        }

    }

    public void MoveToLevelSet(tk2dUIItem _item)
    {
        int activeSet;
        // The page number is the part of the item's name before the first dot, e.g. "3.set" gives
        // 3; if parsing fails activeSet is 0, the index below becomes -1 and the ArrayList throws.
        int.TryParse(_item.name.Split('.')[0], out activeSet);
        GameObject currSet;
        for (int _i = 0; _i < sets.Count; _i++)
        {
            currSet = sets[_i] as GameObject;
            currSet.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        }


        activeLevelSet = activeSet - 1;
        currSet = sets[activeLevelSet] as GameObject;
        currSet.transform.localScale = new Vector3(1, 1, 1);
        lerpTimer = 0;
        lerping = true;
        // For "3.set" the content slides to x = -28.
        lerpToPosition = (-14 * (activeSet-1));
    }

    void Update()
    {
        if (lerping)
        {
            if (lerpTimer < 1f)
            {
                // Progress is time-based, so a slide ends about one second after it starts; since
                // each frame lerps from the current position, the motion eases out as it nears the
                // target.
                lerpTimer = lerpTimer + Time.deltaTime;

                if (lerpTimer > 1f)
                {
                    lerpTimer = 1f;
                }

                _components._goContent.transform.localPosition = Vector3.Lerp(_components._goContent.transform.localPosition, new Vector3(lerpToPosition, _components._goContent.transform.localPosition.y, _components._goContent.transform.localPosition.z), lerpTimer);

            }
            else
            {
                // The flag clears one frame after the timer reaches 1.
                lerping = false;
            }
        }
    }

    public void SetDefault()
    {
        activeLevelSet = 0;
        // Scans from the last level down for the highest unlocked one; its page is index/9, e.g.
        // index 20 gives page 2. If none is unlocked the first page stays.
        for (int _i = sceneSelLvl.GetComponent<SceneSelectLevel>()._components._goBtnLevels.Length - 1; _i >= 0  ; _i--)
        {
            if (sceneSelLvl.GetComponent<SceneSelectLevel>()._components._goBtnLevels[_i].GetComponent<ButtonLevel>().IsUnlocked())
            {
                activeLevelSet = _i / 9;
                break;
            }
        }

        GameObject currSet;
        for (int _i = 0; _i < sets.Count; _i++)
        {
            currSet = sets[_i] as GameObject;
            currSet.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        }

        currSet = sets[activeLevelSet] as GameObject;
        currSet.transform.localScale = new Vector3(1, 1, 1);
        lerpToPosition = activeLevelSet * -14;
        lerpTimer = 0;
        lerping = false;
        // Places the content on that page at once, with no slide, because lerping is off.
        _components._goContent.transform.localPosition = new Vector3(lerpToPosition, _components._goContent.transform.localPosition.y, _components._goContent.transform.localPosition.z);
    }

    private void OnEnable()
    {
    }

    public void PlayAudio()
    {
        // The swipe plays only when the "music" preference is 0; a missing key also reads as 0.
        if (PlayerPrefs.GetInt("music")==0)
        {
            _audioSource.clip = _acSwipe;
            _audioSource.Play();
        }
    }
}
