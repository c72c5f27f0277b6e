/*
 * Holds an ordered array of path points, provides an endless enumerator over them and draws the
 * path as editor gizmos.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.Collections;

public class PathDefinition : MonoBehaviour {

    public Transform[] Points;

	public IEnumerator<Transform> GetPathEnumerator()
    {
        if (Points == null || Points.Length < 1)
            yield break;

        var direction = 1;
        var index = 0;

        while (true)
        {
            // The enumerator runs back and forth: with 3 points it yields 0,1,2,1,0,1 and so on,
            // and with a single point it repeats that point forever.
            yield return Points[index];

            if (Points.Length == 1)
                continue;

            if (index <= 0)
                direction = 1;
            else if (index >= Points.Length - 1)
                direction = -1;

            index = index + direction;
        }
    }

    public void OnDrawGizmos()
    {
        if (Points == null || Points.Length < 2)
            return;

        // Null entries are skipped, so lines join the remaining points in order.
        var points = Points
            .Where(t => t!= null)
            .ToList();

        if (points.Count < 2)
            return;

        for (var i = 1; i < points.Count; i++)
            Gizmos.DrawLine(points[i - 1].position, points[i].position);
    }
}
