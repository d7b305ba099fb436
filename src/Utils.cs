/*
 * Static helpers: a Transform extension that draws a flat gizmo disk, and percentage calculations
 * in float and integer form.
 */
using UnityEngine;

public static class Utils
{
    const float GIZMO_DISK_THICKNESS = 0.01f;

    public static void DrawGizmoDisk(this Transform t, float radius, Color colour)
    {
        Matrix4x4 oldGizmosMatrix = Gizmos.matrix;

        Gizmos.color = colour;
        Gizmos.matrix = Matrix4x4.TRS(t.position, t.rotation, new Vector3(1f, GIZMO_DISK_THICKNESS, 1f));
        Gizmos.DrawSphere(Vector3.zero, radius);
        Gizmos.matrix = oldGizmosMatrix;
    }

    public static float GetPercentageOf(float baseNum, float percentage) 
    { 
        return baseNum * 0.01f * percentage;
    }

    public static int GetPercentageOf(int baseNum, int percentage)
    {
        // Integer division truncates: 7 at 50 percent gives 350 / 100 = 3, where the float
        // overload gives 3.5.
        return baseNum * percentage / 100;
    }
}
