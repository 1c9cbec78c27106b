/*
 * Sets the attached Graphic's alpha to a given value while leaving its RGB channels unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent( typeof( Graphic ) )]
public class FadeAnimationGraphic : MonoBehaviour
{
    Graphic graphic;
    public void OnFadeAnimation( float value )
    {
        // Looked up once and cached; RequireComponent keeps a Graphic on this object.
        if( graphic == null ) {
            graphic = GetComponent<Graphic>();
        }
        graphic.color = new Color( graphic.color.r, graphic.color.g, graphic.color.b, value );
    }
}
