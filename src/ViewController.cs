/*
 * Base UI controller that caches its required RectTransform and exposes a Title that subclasses
 * may override.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent( typeof(RectTransform) )]
public class ViewController : MonoBehaviour
{
    RectTransform cachedRectTransform;
    public RectTransform CachedRectTransform {
        get {
            if( cachedRectTransform == null ) {
                cachedRectTransform = GetComponent<RectTransform>();
            }
            return cachedRectTransform;
        }
    }

    /// <summary>
    /// By default Title reads as empty and its setter discards the value.
    /// </summary>
    public virtual String Title {
        get {
            return string.Empty;
        }
        set {
        }
    }
}
