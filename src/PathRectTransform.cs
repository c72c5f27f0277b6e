/*
 * Holds an array of RectTransform points set in the Inspector.
 */
using UnityEngine;

public class PathRectTransform : MonoBehaviour {

	public RectTransform[] Points;
}
