/*
 * Lays out a level preview on a fixed 10 by 10 pool of QuickViewTile objects. Init fetches the
 * configs, computes 10 by 10 positions and instantiates every tile once under the tiles container.
 * Each Show call takes a LevelConfig, hides the area used by the previous layout, then reads the
 * level's flat cell arrays to place and dress the tiles inside its actual size. The color count
 * kept here is read back by the tiles through GetNumOfColors while they pick piece sprites.
 */
using UnityEngine;

//############################################################
[System.Serializable]
public class ViewComponents {
    [Header("Quick View Prefabs")]
    public GameObject   _goPrefTile       = null;     //Префаб сердины

    [Header("GameObj Containers")]
    public GameObject   _goContainerTiles = null;
}

//############################################################
public class QuickViewController : MonoBehaviour {
    public ViewComponents   _components   = null;
    [Header("Controller vars")]
    public float _fDefOffset = 0f;
    private AppConfig       _configApp    = null;       //Конфиг игры
    private LevelConfig     _configLevel  = null;       //Конфиг левела
    private GameConfig      _configGame   = null;       //Конфиг игры
    private SceneLevel      _scrView      = null;       //Главный сценовый обьект игрового процесса
    /// <summary>
    /// Pool size; a level's _iTOTAL_COLS and _iTOTAL_ROWS must not exceed these, or indexing runs
    /// past the arrays.
    /// </summary>
    private const int       _iMAX_COLS    = 10;
    private const int       _iMAX_ROWS    = 10;
    /// <summary>
    /// Size of the area last laid out; hideAllObjects relies on it still holding the previous size
    /// when Show runs.
    /// </summary>
    private int             _iActualCols  = 0;
    private int             _iActualRows  = 0;
    private int             _iColors      = 0;

    private GameObject[,]   _goGameTiles      = null;
    private QuickViewTile[,] _scrQuickViewTiles = null;

    //========================================================
    public void Init( SceneLevel _sceneLevel ) 
    {
        _scrView            = _sceneLevel;
        _configGame         = _scrView.GetApplicationController().GetConfigGame();
        _configLevel        = _scrView.GetApplicationController().GetConfigLevel();
        _configApp          = _scrView.GetApplicationController().GetConfigApp();

        // Positions must be computed before createDefaultView, since createTile reads them.
        initVars();
        _configLevel.InitAllPositionsForQuickView( _iActualCols, _iActualRows, _configGame );
        createDefaultView();
    }

    //========================================================
    private void initVars() 
    {
        _iActualCols = _iMAX_COLS;
        _iActualRows = _iMAX_ROWS;
        _goGameTiles = new GameObject[_iActualCols,_iActualRows];
        _scrQuickViewTiles = new QuickViewTile[_iActualCols,_iActualRows];
    }

    //========================================================
    private void createDefaultView() 
    {
        int I = _configGame._iStartValue;
        for( int Y = _configGame._iStartValue; Y < _iActualCols; Y++ ) {
            for( int X = _configGame._iStartValue; X < _iActualRows; X++ ) {
                createTile( X, Y, I );
                I++;
            }
        }
        _components._goContainerTiles.transform.localScale = _configLevel.getScaledVector();
    }

    //========================================================
    private void createTile( int _ix, int _iy, int _idx ) 
    {
        _goGameTiles[_ix,_iy] = Instantiate( _components._goPrefTile, _configLevel._v3AllGameObjectPosition[_ix,_iy],this.transform.rotation );
        _goGameTiles[_ix,_iy].name = "_tile/" + _idx;
        _goGameTiles[_ix,_iy].transform.parent = _components._goContainerTiles.transform;

        _scrQuickViewTiles[_ix,_iy] = _goGameTiles[_ix,_iy].GetComponent<QuickViewTile>();
        // Create caches the tile's sprites before any Show call reaches it.
        _scrQuickViewTiles[_ix,_iy].Create( this );
    }

    //========================================================
    public void Show(LevelConfig _ConfigLvl)  
    {
        _configLevel = _ConfigLvl;
        // Set before createView so ShowJewel sees this level's color count.
        _iColors     = _configLevel._iTotalColors;

        // Hiding first uses the old _iActualCols and _iActualRows, so cells outside the new
        // level's size are cleared too.
        hideAllObjects();
        createView();
    }

    //========================================================
    private void createView() 
    {
        _iActualCols = _configLevel._iTOTAL_COLS;
        _iActualRows = _configLevel._iTOTAL_ROWS;
        
        showActualView();
    }

    //========================================================
    private void hideAllObjects() 
    {
        for( int _ix = _configGame._iStartValue; _ix < _iActualCols; _ix++ ) {
            for( int _iy = _configGame._iStartValue; _iy < _iActualRows; _iy++ ) {
                _scrQuickViewTiles[_ix,_iy].Hide( true );
            }
        }
    }

    //========================================================
    private void showActualView() 
    {
        int _iw = _configGame._iStartValue;
		    // SetPosition writes world positions, so the container is put at unit scale at the
		    // origin while tiles are placed, then moved back and rescaled with the tiles inside.
		    _components._goContainerTiles.transform.localScale = Vector3.one;
		    Vector3 _v3ParentPosition = _components._goContainerTiles.transform.position;
		    _components._goContainerTiles.transform.position = Vector3.zero;
        _configLevel.InitAllPositionsForQuickView( _iActualCols, _iActualRows, _configGame );

        // _iGameWorld is read row by row from the top row down, left to right, and _iw advances
        // for each cell, skipped ones included; with _iStartValue 0 and 8 columns, the second row
        // from the top starts at index 8.
        for( int _iy = _iActualRows - 1; _iy >= 0; _iy-- ) {
            for( int _ix = _configGame._iStartValue; _ix < _iActualCols; _ix++ ) {
                // A negative cell has no tile and stays hidden from hideAllObjects.
                if( _configLevel._iGameWorld[_iw] < 0 ) {
                    _iw++;
                    continue;
                }
                _scrQuickViewTiles[_ix,_iy].SetPosition( getEditedPosition( _ix, _iy ) );
                _scrQuickViewTiles[_ix,_iy].Show( _configLevel._iGameWorld[_iw], true );
                // Cell values 1 to 3 add a block layer and 4 the whirlpool layers.
                if( _configLevel._iGameWorld[_iw] == 1 ) {
                    _scrQuickViewTiles[_ix,_iy].ShowBlock( 1 );
                } else if( _configLevel._iGameWorld[_iw] == 2 ) {
                    _scrQuickViewTiles[_ix,_iy].ShowBlock( 2 );
                } else if( _configLevel._iGameWorld[_iw] == 3 ) {
                    _scrQuickViewTiles[_ix,_iy].ShowBlock( 3 );
                } else if( _configLevel._iGameWorld[_iw] == 4 ) {
                    _scrQuickViewTiles[_ix,_iy].ShowWhirpool(  );
                }

                _scrQuickViewTiles[_ix,_iy].ShowJewel( _configLevel._iGameJewelBonus[_iw],_configLevel._iGameJewelExtra[_iw] );
                _iw++;
            }
        }
		    _components._goContainerTiles.transform.position = _v3ParentPosition;
        _components._goContainerTiles.transform.localScale = _configLevel.getScaledVector();
    }

    //========================================================
    private Vector3 getEditedPosition( int _ix, int _iy ) 
    {
        Vector3 _v3Pos = _configLevel._v3AllGameObjectPosition[_ix,_iy];
        // z is fixed at -4 whatever the config gives, and _fDefOffset shifts the tile vertically.
        return new Vector3( _v3Pos.x, _v3Pos.y + _fDefOffset, -4f );
    }

    //========================================================
    public int GetNumOfColors() 
    {
        return _iColors;
    }
}
