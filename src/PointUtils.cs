using System.Collections.Generic;

/// <summary>
/// Landmark points of a detected face, and where lines through them cross.
/// </summary>
public class PointUtils
{
    public static Point GetPointByKey(FaceDetectData faceDetectData, string key)
    {
        return faceDetectData.GetPoint(key);
    }

    public static List<Point> GetPointsByKeys(FaceDetectData faceDetectData, List<string> keys)
    {
        List<Point> points = new List<Point>();
        foreach (string key in keys)
        {
            points.Add(GetPointByKey(faceDetectData, key));
        }
        return points;
    }

    /// <summary>
    /// Where the line through p1 and p2 crosses the line through p3 and p4, both taken as endless
    /// lines, rounded to whole pixels; null when they are parallel.
    /// </summary>
    public static Point GetIntersection(Point p1, Point p2, Point p3, Point p4)
    {
        double d = (double)(p1.x - p2.x) * (p3.y - p4.y) - (double)(p1.y - p2.y) * (p3.x - p4.x);
        if (d == 0)
        {
            return null;
        }
        double a = (double)p1.x * p2.y - (double)p1.y * p2.x;
        double b = (double)p3.x * p4.y - (double)p3.y * p4.x;
        Point cross = new Point();
        cross.x = (int)System.Math.Round((a * (p3.x - p4.x) - (p1.x - p2.x) * b) / d);
        cross.y = (int)System.Math.Round((a * (p3.y - p4.y) - (p1.y - p2.y) * b) / d);
        return cross;
    }
}
