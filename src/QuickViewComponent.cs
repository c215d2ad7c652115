/*
 * Shows one cell of a level preview built from stacked tk2d sprites: a base tile plus block,
 * piece, two rope, two whirlpool and ice layers, each on its own object with its own MeshRenderer.
 * Create caches every sprite and renderer and must run before any other call. Show and Hide switch
 * the base tile and its tint, while ShowBlock, ShowWhirpool, ShowJewel, ShowIce and ShowRope pick
 * sprites and switch on single layers. SetDisableRenderer turns the layers off together, and
 * _bIamActive records whether the cell was last shown or hidden.
 */
using UnityEngine;

//############################################################
[System.Serializable]
public class QuickViewComponents {
    /// <summary>
    /// Each of the eight layer objects is dereferenced in initComponents, so all must be assigned
    /// in the inspector.
    /// </summary>
    public GameObject  _goSprTile   = null;     //цветные сферы соответсвующие типам 
    public GameObject  _goSprBlock  = null;     //блоки препятствия
    public GameObject  _goSprFishka = null;     //фишки на поле
    public GameObject  _goSprRope1  = null;
    public GameObject  _goSprRope2  = null;
    public GameObject  _goSprWhirpool = null;
    public GameObject  _goSprWhirpool2 = null;
    public GameObject  _goSprIce    = null;

    /// <summary>
    /// Base tile tint when shown, and when hidden without turning the renderer off.
    /// </summary>
    public Color       _cActive;
    public Color       _cInactive;
    /// <summary>
    /// Prefix for non-tile sprites; Show appends the type number, so prefix P with type 3 names
    /// sprite P3.
    /// </summary>
    public string      _sSpriteName = string.Empty;
}

//############################################################
public class QuickViewComponent : MonoBehaviour {
    /// <summary>
    /// Selects the behaviour of Show and Hide: eType.tile keeps the renderer and changes tint,
    /// other types swap the sprite and switch the renderer.
    /// </summary>
    public eType                _eType;
    public QuickViewComponents  _components  = null;

    /// <summary>
    /// True after Create or Show, false after Hide; Selecet toggles on it.
    /// </summary>
    private bool                _bIamActive  = false;
    private int                 _iType;
    private int                 _iColors     = 0;

    private QuickViewController _scrQuickView         = null;

    private tk2dSprite          _tk2dSprTile    = null;                 //блюда
    private tk2dSprite          _tk2dSprFishka  = null;                 //печиньки
    private tk2dSprite          _tk2dSprBlock   = null;                 //блоки
    private tk2dSprite          _tk2dSprRope1   = null;                 //веревки
    private tk2dSprite          _tk2dSprRope2   = null;                 //веревки
    private tk2dSprite          _tk2dSprWhirpool = null;                 //вихрь
    private tk2dSprite          _tk2dSprWhirpool2 = null;                 //вихрь
    private tk2dSprite          _tk2dSprIce    = null;                 // лёд
    private BoxCollider         _collider          ;
    private MeshRenderer        _meshTileRenderer  ;
    private MeshRenderer        _meshFishRenderer  ;
    private MeshRenderer        _meshBlockRenderer ;
    private MeshRenderer        _meshRope1Renderer;
    private MeshRenderer        _meshRope2Renderer;
    private MeshRenderer        _meshWhirpoolRenderer;
    private MeshRenderer        _meshWhirpool2Renderer;
    private MeshRenderer        _meshIceRender;

    //========================================================
    public virtual void Create( QuickViewController _view )
    {
        // Called by QuickViewController right after instantiation; it caches the components and
        // starts the cell active with the active tint.
        _scrQuickView = _view;
        _bIamActive   = true;

        initComponents();

        SetColor( _components._cActive );
    }

    //========================================================
    private void initComponents()
    {
        _tk2dSprTile   = _components._goSprTile.GetComponent<tk2dSprite>();
        _tk2dSprFishka = _components._goSprFishka.GetComponent<tk2dSprite>();
        _tk2dSprBlock  = _components._goSprBlock.GetComponent<tk2dSprite>();
        _tk2dSprRope1  = _components._goSprRope1.GetComponent<tk2dSprite>();
        _tk2dSprRope2  = _components._goSprRope2.GetComponent<tk2dSprite>();
        _tk2dSprWhirpool  = _components._goSprWhirpool.GetComponent<tk2dSprite>();
        _tk2dSprWhirpool2  = _components._goSprWhirpool2.GetComponent<tk2dSprite>();
        _tk2dSprIce  = _components._goSprIce.GetComponent<tk2dSprite>();
        _meshTileRenderer   = _components._goSprTile.GetComponent<MeshRenderer>();
        _meshFishRenderer   = _components._goSprFishka.GetComponent<MeshRenderer>();
        _meshBlockRenderer  = _components._goSprBlock.GetComponent<MeshRenderer>();
        _meshRope1Renderer  = _components._goSprRope1.GetComponent<MeshRenderer>();
        _meshRope2Renderer  = _components._goSprRope2.GetComponent<MeshRenderer>();
        _meshWhirpoolRenderer  = _components._goSprWhirpool.GetComponent<MeshRenderer>();
        _meshWhirpool2Renderer = _components._goSprWhirpool2.GetComponent<MeshRenderer>();
        _meshIceRender = _components._goSprIce.GetComponent<MeshRenderer>();
    }

    //========================================================
    public void Selecet( eType _etype, int _itype ) 
    {
        // Toggles between Hide and Show with _itype, based on the last state.
        if( _bIamActive ) Hide();
        else Show( _itype );
    }

    //========================================================
    public virtual bool Show( int _itype, bool _bOffRenderer = false ) 
    {
        // Always returns true. For a non-tile type the sprite name is built before the renderer is
        // switched on.
        _bIamActive = true;
        if( _eType == eType.tile ) {
            SetEnableCollider();
            SetEnableRenderer();
            SetColor(_components._cActive);
        } else {
            SetEnableCollider();
            SetSpriteByName( this.GetSpriteName() + _itype );
            SetEnableRenderer();
        }
        return true;
    }

    //========================================================
    public void ShowBlock( int _iType ) 
    {
        // Block types map in reverse onto sprite indices: 1 to 2, 2 to 1, 3 to 0. Any other value
        // keeps the current block sprite but still switches its renderer on.
        if(_iType == 1) {
            _tk2dSprBlock.SetSprite( "SPR_blocks/" + 2 );
        } else if(_iType == 2) {
            _tk2dSprBlock.SetSprite( "SPR_blocks/" + 1 );
        } else if(_iType == 3) {
            _tk2dSprBlock.SetSprite( "SPR_blocks/" + 0 );
        }
        _meshBlockRenderer.enabled = true;
    }

    //========================================================
    public void ShowWhirpool() 
    {
        _meshWhirpool2Renderer.enabled = true;
        _meshWhirpoolRenderer.enabled = true;
    }

    //========================================================
    public void ShowJewel( int _iBonus, int _iExtra ) 
    {
        // Read on each call, so it reflects the level passed to the controller's last Show.
        _iColors = _scrQuickView.GetNumOfColors();
        
        // Extra 1 adds ropes and 2 to 4 add ice of strength 1 to 3; these layers come on top of
        // the piece chosen below.
        if(_iExtra == 1) {
            ShowRope();
        } else if(_iExtra == 2) {
            ShowIce(1);
        } else if(_iExtra == 3) {
            ShowIce(2);
        } else if(_iExtra == 4) {
            ShowIce(3);
        }


        // Extra 6 wins over any bonus code; otherwise bonus codes 4, 5, 1, 7, 2 and 3 pick special
        // pieces and every other code a plain character.
        if(_iExtra == 6) {
            _tk2dSprFishka.SetSprite( "IMG_seastar" ) ;

        } else if( _iBonus == 4 ) {
            _tk2dSprFishka.SetSprite( "IMG_pearl" ) ;
        } else if( _iBonus == 5 ) {
            // Random.Range on ints excludes the upper bound, so with 5 colors the index is 0 to 4.
            _tk2dSprFishka.SetSprite( "SPR_flacons/" + Random.Range( 0, _iColors ) ) ;
        } else if( _iBonus == 1 ) {
            _tk2dSprFishka.SetSprite( "SPR_bombsaround/" + Random.Range( 0, _iColors ) ) ;
        } else if( _iBonus == 7 ) {
            _tk2dSprFishka.SetSprite( "SPR_bombsvertical/" + Random.Range( 0, _iColors ) ) ;
        } else if( _iBonus == 2 ) {
            _tk2dSprFishka.SetSprite( "SPR_bombshorizontal/" + Random.Range( 0, _iColors ) ) ;
        } else if( _iBonus == 3 ) {
            _tk2dSprFishka.SetSprite( "IMG_bombsSpectrum" );
        } else {
            _tk2dSprFishka.SetSprite( "SPR_characters/" + Random.Range( 0, _iColors ) ) ;
        }
        _meshFishRenderer.enabled = true;
    }

    //========================================================
    public void ShowIce( int _iType ) 
    {
        // Ice strength 1 to 3 maps to sprite index 0 to 2; other values keep the current sprite
        // and still show the layer.
        if(_iType == 1) {
            _tk2dSprIce.SetSprite( "SPR_iceblocks/" + 0 );
        } else if(_iType == 2) {
            _tk2dSprIce.SetSprite( "SPR_iceblocks/" + 1 );
        } else if(_iType == 3) {
            _tk2dSprIce.SetSprite( "SPR_iceblocks/" + 2 );
        }
        _meshIceRender.enabled = true;
    }

    //========================================================
    public void ShowRope() 
    {
        _meshRope1Renderer.enabled = true;
        _meshRope2Renderer.enabled = true;
    }

    //========================================================
    public virtual void Hide( bool _bOffRenderer = false ) 
    {
        _bIamActive = false;
        // A tile stays visible and is only tinted inactive unless _bOffRenderer is true; other
        // types are always switched off.
        if( _eType == eType.tile ) {
            SetColor( _components._cInactive );

            if( _bOffRenderer ) {
                SetDisableRenderer();
                SetDisableCollider();
            }
        } else {
            SetDisableRenderer();
            SetDisableCollider();
        }
    }

    //========================================================
    public void SetPosition( Vector3 _v3NewPosition ) 
    {
        this.transform.position = _v3NewPosition;
    }

    //========================================================
    public void SetSpriteByName( string _sName ) 
    {
        // Targets the base tile sprite, not the overlay layers.
        _tk2dSprTile.SetSprite( _sName );
    }

    //========================================================
    public void SetSpriteById( int _iID ) 
    {
        _tk2dSprTile.SetSprite( _iID );
    }

    //========================================================
    public void SetColor( Color _cNewColor ) 
    {
        _tk2dSprTile.color = _cNewColor;
    }

    //========================================================
    public BoxCollider GetCollider() 
    {
        return _collider;
    }

    //========================================================
    public void SetEnableCollider() 
    {
    }

    //========================================================
    public void SetDisableCollider() 
    {
    }

    //========================================================
    public void SetCollider( bool _bEnable ) 
    {
    }

    //========================================================
    public void SetEnableRenderer() 
    {
        // Switches only the base tile renderer; overlay layers stay as they are until a Show
        // method for them runs.
        if( this.GetRenderer().enabled ) return;
        this.GetRenderer().enabled = true;
    }

    //========================================================
    public void SetDisableRenderer() 
    {
        // When the base renderer is already off, the method returns before touching the overlays,
        // so they are only cleared together with a visible base tile.
        if( !this.GetRenderer().enabled ) return;
        this.GetRenderer().enabled = false;
        _meshBlockRenderer.enabled = false;
        _meshFishRenderer.enabled = false;
        _meshIceRender.enabled = false;
        _meshRope1Renderer.enabled = false;
        _meshRope2Renderer.enabled = false;
        _meshWhirpool2Renderer.enabled = false;
        _meshWhirpoolRenderer.enabled = false;
    }

    //========================================================
    public void SetRenderer( bool _bEnable ) 
    {
        this.GetRenderer().enabled = _bEnable;
    }

    //========================================================
    public MeshRenderer GetRenderer() 
    {
        // The base tile renderer is the one SetEnableRenderer, SetDisableRenderer and SetRenderer
        // switch.
        return  _meshTileRenderer;
    }

    //========================================================
    public string GetObjectName() 
    {
        return  this.name;
    }

    //========================================================
    public string GetSpriteName() 
    {
        return _components._sSpriteName;
    }

    //========================================================
    public int GetElementType() 
    {
        return    _iType;
    }
}
