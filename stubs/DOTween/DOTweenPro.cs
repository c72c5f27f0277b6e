// Replacement of DOTween Pro (DG.Tweening): the DOTweenPath component (its waypoints) and the TextMesh Pro fade.
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>A path drawn in the editor: only its waypoints, which the scripts read and rewrite.</summary>
    public class DOTweenPath : MonoBehaviour
    {
        public List<Vector3> wps = new List<Vector3>();
    }

    public static class ShortcutExtensionsTMPText
    {
        public static Tweener DOFade(this TMP_Text t, float endValue, float duration)
        {
            return Tweener.Alpha(t, () => t.color, c => t.color = c, endValue, duration);
        }
    }
}
