/*
 * Static helpers that turn two endpoints and some shaping inputs into sampled path points. Some
 * methods lerp along the straight line and push each sample sideways along the perpendicular to
 * the travel direction. The others sample Bezier curves through CubicBezier or
 * CalCubicBezierPoint. Calls share no state, and each returns a new list or array.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 数组List帮助类
/// </summary>
public static class ArrListHelp
{
    //发射导弹轨迹
    public static Vector3[] CreateWayPoint(Vector3 sourcePoint, Vector3 targetPoint, AnimationCurve flyHeightCurveurv, float maxFlyHeight, AnimationCurve flyPathCurveurv)
    {
        // There are ten samples, at delta 0, 0.1 up to 0.9, plus a final slot, so delta never
        // reaches 1 and the last point is exactly targetPoint.
        int _wayPointCount = 10;
        Vector3[] wayPoint = new Vector3[_wayPointCount + 1];
        wayPoint[wayPoint.Length - 1] = targetPoint;

        // Converting to Vector2 drops z, so the sideways offset from flyPathCurveurv stays in the
        // x-y plane, while height is written into z separately.
        Vector3 direction = Vector2.Perpendicular(targetPoint - sourcePoint).normalized;
        for (int i = 0; i < _wayPointCount; i++)
        {
            float delta = (float)i / _wayPointCount;

            float height = maxFlyHeight * flyHeightCurveurv.Evaluate(delta);
            Vector3 currentPoint = Vector3.Lerp(sourcePoint, targetPoint, delta);
            currentPoint += direction * flyPathCurveurv.Evaluate(delta);
            // z is sourcePoint.z minus the scaled height; for example, maxFlyHeight 4 with a curve
            // value of 0.5 gives sourcePoint.z - 2.
            currentPoint.z = height * -1 + sourcePoint.z;
            wayPoint[i] = currentPoint;
        }
        return wayPoint;
    }
    //三次贝塞尔曲线(四点获取公式)
    public static Vector3 CubicBezier(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        // This is the Bernstein form of a cubic curve: t 0 returns p0 and t 1 returns p3, while p1
        // and p2 pull the curve without lying on it.
        float u = 1 - t;
        float u2 = u * u;
        float u3 = u2 * u;

        float t2 = t * t;
        float t3 = t2 * t;
        return u3 * p0 + 3 * u2 * t * p1 + 3 * u * t2 * p2 + t3 * p3;
    }
    //三次贝塞尔曲线获取(通过四点获取应该返回的点，返回三维)
    public static List<Vector3> CreateWayPointList(Vector3 p0, Vector3 p3, Vector3 p1, Vector3 p2, int numPoints)
    {
        // The endpoints come first (p0, p3), then the control points. numPoints must be at least 2
        // so that t spans 0 to 1; for example, 5 gives t values 0, 0.25, 0.5, 0.75 and 1.
        List <Vector3> points = new List<Vector3>();
        //根据num数
        for (int i = 0; i < numPoints; i++)
        {
            //t值
            float t = (float)i / (numPoints - 1);
            //返回这个t下对应的值
            Vector3 CubicPoint = CubicBezier(p0, p1, p2, p3, t);   
            points.Add(CubicPoint);
        }
        return points;
    }
    //通过四点获取应该返回的点，返回二维
    public static List<Vector3> CreateWayPointList(Vector2 p0, Vector2 p3, Vector2 p1, Vector2 p2, int numPoints)
    {
        // The Vector2 inputs widen to Vector3 with z 0 for CubicBezier, and the result narrows
        // back to Vector2 before it is stored, again with z 0.
        List<Vector3> points = new List<Vector3>();
        //根据num数
        for (int i = 0; i < numPoints; i++)
        {
            //t值
            float t = (float)i / (numPoints - 1);
            //返回这个t下对应的值
            Vector2 CubicPoint = CubicBezier(p0, p1, p2, p3, t);

            points.Add(CubicPoint);
        }
        return points;
    }
    public static Vector3[] CreateWayPointArray(Vector2 p0, Vector2 p3, Vector2 p1, Vector2 p2, int numPoints, float z=0)
    {
        // The sampling matches the Vector2 overload, but every point takes the given z.
        List<Vector3> points = new List<Vector3>();
        //根据num数
        for (int i = 0; i < numPoints; i++)
        {
            //t值
            float t = (float)i / (numPoints - 1);
            //返回这个t下对应的值
            Vector2 CubicPoint = CubicBezier(p0, p1, p2, p3, t);
            //计算出这个点
            Vector3 points3 = new Vector3(CubicPoint.x, CubicPoint.y, z);
            points.Add(points3);
        }
        return points.ToArray();
    }

    /// <summary>
    /// 往左走，到达门外
    /// </summary>
    /// <param name="sourcePoint"></param>
    /// <param name="targetPoint"></param>
    /// <param name="maxLeft"></param>
    /// <returns></returns>
    public static Vector3[] CreateLeftWayPoint(Vector2 sourcePoint, Vector2 targetPoint, float maxLeft)
    {
        // There are eleven points: ten lerped samples offset along the source-to-target direction
        // rotated 90° counterclockwise, then targetPoint last with z 0.
        int wayPoints = 10;
        Vector3[] points = new Vector3[wayPoints + 1];
        points[points.Length - 1] = targetPoint;
        //得到垂直向量  然后归一化
        Vector2 dir = Vector2.Perpendicular(targetPoint - sourcePoint).normalized;
        for (int i = 0; i < wayPoints; i++)
        {
            float delta = (float)i / wayPoints;//[0,1]
            Vector2 pos = Vector2.Lerp(sourcePoint, targetPoint, delta);

            // The bulge factor rises from 0 to 1 at the midpoint and then falls symmetrically:
            // delta 0.25 gives 1-0.5^3=0.875, delta 0.5 gives 1, and delta 0.9 gives
            // 1-0.8^3=0.488.
            float left = delta >= 0.5f ? (1 - Mathf.Pow(1 - (1 - delta) * 2, 3)) : (1 - Mathf.Pow(1 - delta * 2, 3));
            //左偏的距离
            float leftOffset = maxLeft * left;
            pos += leftOffset * dir;
            points[i] = pos;
        }
        return points;
    }


    /// <summary>
    /// 创建贝塞尔曲线点集
    /// </summary>
    /// <param name="startPoint"></param>
    /// <param name="endPoint"></param>
    /// <param name="biaY"></param>
    /// <param name="percentX"></param>
    /// <returns></returns>
    public static Vector3[] CreateCubicBezierPointList(Vector3 startPoint, Vector3 endPoint,float biaY,float percentX)
    {
        var count = 10;
        // There are twelve entries: startPoint, ten samples at t 0.1 to 1, then endPoint again, so
        // the last two entries are equal.
        var list = new Vector3[count+2];
        //方向控制点和距离曲线最高点 或者 移动方向有关
        Vector3 controlPoint = new Vector3(startPoint.x + percentX * (endPoint.x - startPoint.x), biaY + (startPoint.y > endPoint.y?startPoint.y:endPoint.y), startPoint.z);
        // The control point sits percentX of the way along x and biaY above the higher endpoint's
        // y. For example, start (0,0), end (10,4), percentX 0.5 and biaY 2 give a control point of
        // (5,6), and t 0.5 then yields (5,4).
        list[0] = startPoint;
        for (int i = 1; i <= count; i++)
        {
            float t = ((float)i / count);
            list[i] = CalCubicBezierPoint(t, startPoint, controlPoint, endPoint);
        }
        list[count + 1] = endPoint;
        return list;
    }
    public static Vector3[] Lua_CreateCubicBezierPointList(float startPointX,float startPointY,float startPointZ,float endPointX,float endPointY,float endPointZ,float biaY,float percentX)
    {
        // This takes flat floats, builds the two Vector3 values and delegates.
        return CreateCubicBezierPointList(new Vector3(startPointX, startPointY, startPointZ), new Vector3(endPointX, endPointY, endPointZ), biaY, percentX);
    }

    private static Vector3 CalCubicBezierPoint(float t, Vector3 startPoint, Vector3 controlPoint, Vector3 endPoint)
    {
        // This evaluates a quadratic Bezier with one control point: (1-t)²·start + 2(1-t)t·control
        // + t²·end.
        float area = 1 - t;
        return area * area * startPoint + 2 * area * t * controlPoint + t * t * endPoint;
    }
}
