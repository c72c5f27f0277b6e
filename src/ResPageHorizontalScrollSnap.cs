/*
 * Subclasses HorizontalScrollSnap without adding or overriding any members.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI.Extensions;

public class ResPageHorizontalScrollSnap : HorizontalScrollSnap
{

}
