using UnityEngine;

//############################################################
public class QuickViewTile : QuickViewComponent {
}
