/*
 * Raycaster whose EventSystem sorting priority is the public, Inspector-set priority field.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomGraphicRaycaster : UnityEngine.UI.GraphicRaycaster
{
    public int priority;

    public override int sortOrderPriority
    {
        get
        {
            return priority;
        }
    }
}
