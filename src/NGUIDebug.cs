/*
 * Collects debug text while playing and shows it on screen through a hidden object created on the
 * first Log call. In edit mode the text goes to the console instead.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("NGUI/Internal/Debug")]
public class NGUIDebug : MonoBehaviour
{
    static List<string> mLines = new List<string>();
    static NGUIDebug mInstance = null;

    public static void Log(string text)
    {
        if (Application.isPlaying)
        {
            // The list is trimmed before adding, so it holds at most 21 lines and drops the oldest
            // first.
            if (mLines.Count > 20) mLines.RemoveAt(0);
            mLines.Add(text);

            if (mInstance == null)
            {
                GameObject go = new GameObject("_NGUI Debug");
                mInstance = go.AddComponent<NGUIDebug>();
                DontDestroyOnLoad(go);
            }
        }
        else Debug.Log(text);
    }

    /// <summary>
    /// Draws the x-y rectangle of the bounds at the centre's depth, ignoring the z extent.
    /// </summary>
    public static void DrawBounds(Bounds b)
    {
        Vector3 c = b.center;
        Vector3 min = b.center - b.extents;
        Vector3 max = b.center + b.extents;

        Debug.DrawLine(new Vector3(min.x, min.y, c.z), new Vector3(max.x, min.y, c.z), Color.red);
        Debug.DrawLine(new Vector3(min.x, min.y, c.z), new Vector3(min.x, max.y, c.z), Color.red);
        Debug.DrawLine(new Vector3(max.x, min.y, c.z), new Vector3(max.x, max.y, c.z), Color.red);
        Debug.DrawLine(new Vector3(min.x, max.y, c.z), new Vector3(max.x, max.y, c.z), Color.red);
    }

    void OnGUI()
    {
        for (int i = 0, imax = mLines.Count; i < imax; ++i)
            GUILayout.Label(mLines[i]);
    }
}
