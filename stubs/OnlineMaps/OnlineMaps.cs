// Stand-in of the Online Maps component: keeps the map's position (x = longitude, y = latitude) and markers; nothing is drawn or downloaded.
using System.Collections.Generic;
using UnityEngine;

public class OnlineMapsMarker
{
    public Vector2 position;
}

public class OnlineMaps : MonoBehaviour
{
    public Vector2 position;
    public readonly List<OnlineMapsMarker> markers = new List<OnlineMapsMarker>();

    public void SetPosition(double lng, double lat) { position = new Vector2((float)lng, (float)lat); }

    public OnlineMapsMarker AddMarker(OnlineMapsMarker marker) { markers.Add(marker); return marker; }

    public void RemoveAllMarkers() { markers.Clear(); }

    /// <summary>Nothing is drawn: the log says what the map would show.</summary>
    public void Redraw() { Debug.Log("OnlineMaps: " + markers.Count + " markers"); }
}
