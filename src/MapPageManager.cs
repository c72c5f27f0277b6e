using UnityEngine;

/// <summary>
/// The map page: centres the map on the device and marks every loaded outlet; the outlets are fetched first when
/// none are loaded yet. The markers are removed when the page is left.
/// </summary>
public class MapPageManager : MonoBehaviour
{
    public OnlineMaps map;

    public void SetData()
    {
        map.SetPosition(Input.location.lastData.longitude, Input.location.lastData.latitude);
        if (PersistentSingleton<GlobalManager>.Instance.Outlets.Count == 0)
        {
            PersistentSingleton<GlobalManager>.Instance.OutletPageIndex = 0;
            PersistentSingleton<OutletLoader>.Instance.GetOutletsV2(AddMarkers);
        }
        else
        {
            AddMarkers();
        }
    }

    void AddMarkers()
    {
        foreach (DiscountModel outlet in PersistentSingleton<GlobalManager>.Instance.Outlets)
        {
            OnlineMapsMarker marker = new OnlineMapsMarker();
            // Map positions are (longitude, latitude).
            marker.position = new Vector2(outlet.Location.longitude, outlet.Location.latitude);
            map.AddMarker(marker);
        }
        map.Redraw();
    }

    public void RemoveMarker()
    {
        map.RemoveAllMarkers();
        map.Redraw();
    }
}
