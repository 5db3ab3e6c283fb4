/*
 * Turns detected face landmarks into per-organ outline widgets and then plays them one organ type
 * at a time. InitData, or InitCrossPoint directly, derives fourteen helper points from landmarks
 * by line intersections and midpoints and stores them in fields. DrawOrgan must run after that,
 * because the Draw* methods read those fields to build point lists that DrawCustomRect turns into
 * UIPropWidget instances grouped by OrganType in uiProp_dic. DrawOrgan then raises ShowOrgan, and
 * FaceDetectUpdate, which advances with Time.deltaTime, takes each group in organSort order. It
 * shines the group's widgets while an organ animation or a timer runs, and removes the group from
 * the dictionary; once the dictionary is empty it fires the finish callback.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
public class FaceDetectUtils : MonoBehaviour
{
     #region 交点
      /// <summary>
      /// These fourteen points are written only by InitCrossPoint and read by the Draw* methods, so
      /// DrawOrgan gives meaningful shapes only after InitData or InitCrossPoint has run for the
      /// same landmark data.
      /// </summary>
      private Point cross_left_1;//脾胃区域的四个交点  左眼左下角线和下颌轮廓线的交点
      private Point cross_left_2;//大肠区域的四个交点  左眼左下角线和下颌轮廓线的交点
      private Point cross_left_3;//大肠区域的四个交点  左眼左下角线和上颌唇线的交点
      private Point cross_left_4;//肾区域的四个交点  左眼右下角线和上颌唇线轮廓线的交点
      private Point cross_left_5;//胆区域的四个交点  鼻子左侧线条2和左侧眼角线的交点
      private Point cross_left_6;//膀胱区域的四个交点  胆区域交点的中点
      private Point cross_left_7;//肺和心区域的四个交点  左右眼眉毛的内侧最高点线与胆区域左下角点的交点

      private Point cross_right_1;//脾胃区域的四个交点  右眼右下角线和下颌轮廓线的交点
      private Point cross_right_2;//大肠区域的四个交点   右眼右下角线和下颌轮廓线的交点
      private Point cross_right_3;//大肠区域的四个交点  右眼右下角线和上颌唇线的交点
      private Point cross_right_4;//肾区域的四个交点  右眼左下角线和上颌唇线轮廓线的交点 
      private Point cross_right_5;//胆区域的四个交点   鼻子右侧线条2和右侧眼角线的交点
      private Point cross_right_6;//膀胱区域的四个交点 右区域交点的中
      private Point cross_right_7;//肺和心区域的四个交点  左右眼眉毛的内侧最高点线与胆区域右下角点的交点
    #endregion

    /// <summary>
    /// Starts at 1 until InitData overwrites it, and is forwarded unchanged to every widget's
    /// InitData in DrawCustomRect.
    /// </summary>
    private float zoom_scale = 1;
    public GameObject uiPropTemp;
    public GameObject temp_points;
    public Image face;
    /// <summary>
    /// Sets both the order in which regions are drawn and the order of playback; a type listed
    /// twice draws its regions twice into the same list but plays once, because its dictionary
    /// entry is removed after the first play.
    /// </summary>
    public OrganType[] organSort;
    /// <summary>
    /// When true, the next FaceDetectUpdate either starts the next waiting group or, if none is
    /// left, finishes; DrawOrgan and the end of each group set it, and starting a group or
    /// finishing clears it.
    /// </summary>
    private bool ShowOrgan = false;
    /// <summary>
    /// The group currently playing; it is null between groups, and while it is set no new group
    /// starts because ShowOrgan stays false.
    /// </summary>
    private OrganGameObject currentOrganObj;
    public GameObject[] organObjects_female;
    public GameObject[] organObjects_male;
    private bool isFemale;
    public FaceDetectOrgan faceDetectOrgan;
    public FaceDetectFinish faceDetectFinish;
    /// <summary>
    /// Seconds accumulated only for groups that have no organ object; it is reset when such a group
    /// ends and when playback finishes.
    /// </summary>
    private float animationTime = 0;
    public float showTimeMax = 1f;
    /// <summary>
    /// Widgets waiting to be played, keyed by organ type; DrawCustomRect fills it and
    /// FaceDetectUpdate drains it one key at a time.
    /// </summary>
    private Dictionary<OrganType, List<UIPropWidget>> uiProp_dic = new Dictionary<OrganType, List<UIPropWidget>>();


    /// <summary>
    /// Stores the scale and the gender flag, then computes the helper points. The scale is only
    /// used later by DrawCustomRect, and the flag is only used by GetOrganAnimGameObject to pick
    /// the organ array.
    /// </summary>
    public void InitData(FaceDetectData faceDetectData, float zoom_scale, bool isFemale)
    {
        this.zoom_scale = zoom_scale;
        this.isFemale = isFemale;
        InitCrossPoint(faceDetectData);
    }

    /// <summary>
    /// Replaces the inspector arrays; passing null or an empty array for either side makes
    /// GetOrganAnimGameObject return null, so every group falls back to the showTimeMax timer.
    /// </summary>
    public void SetOrganObject(GameObject[] objs_male, GameObject[] objs_female)
    {
        this.organObjects_male = objs_male;
        this.organObjects_female = objs_female;
    }

    /// <summary>
    /// Runs in two phases on each call: first, if ShowOrgan is set, it starts one group or
    /// finishes; then, if a group is current, it checks whether that group is done. Both phases run
    /// in the same call, so a group that has just started is checked immediately.
    /// </summary>
    public void FaceDetectUpdate()
    {
        if (ShowOrgan)
        {
            if (uiProp_dic.Count > 0)
            {
                // Walks organSort rather than the dictionary so playback follows the configured
                // order, and the break ensures that at most one group starts per call.
                for (int i = 0; i < organSort.Length; i++)
                {
                    if (uiProp_dic.ContainsKey(organSort[i]))
                    {
                        foreach (UIPropWidget cur in uiProp_dic[organSort[i]])
                        {
                            cur.SetActive(true);
                            cur.Shine();
                        }
                        GameObject organ_obj = GetOrganAnimGameObject(organSort[i]);
                        // A fresh holder is created even when no organ object exists, so that the
                        // second phase still sees a current group and takes the timer path.
                        currentOrganObj = new OrganGameObject();
                        if (organ_obj != null)
                        {
                            currentOrganObj.organObj = organ_obj;
                            currentOrganObj.organObj.SetActive(true);
                            currentOrganObj.animator = organ_obj.GetComponent<Animator>();
                        }
                        currentOrganObj.uiProps = uiProp_dic[organSort[i]];
                        // Removing the key is what lets the next pass move on to the following
                        // type and eventually empties the dictionary.
                        uiProp_dic.Remove(organSort[i]);
                        ShowOrgan = false;
                        if (faceDetectOrgan != null)
                            faceDetectOrgan(organSort[i]);
                        break;
                    }
                }
            }
            else
            {
                // Reached when every group has been played and removed, or when DrawOrgan produced
                // nothing; it resets the timer and reports completion once, because ShowOrgan is
                // cleared.
                ShowOrgan = false;
                animationTime = 0;
                if (faceDetectFinish != null)
                    faceDetectFinish();
            }
        }

        if (currentOrganObj != null)
        {
            if (currentOrganObj.organObj != null)
            {
                // normalizedTime on layer 0 counts completed plays of the current state, so 0.5 is
                // halfway and 1 means one full pass. At that point the widgets stop shining, the
                // object is hidden, and ShowOrgan lets the next call start the next group.
                if (currentOrganObj.animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
                {
                    for(int i = 0; i < currentOrganObj.uiProps.Count; i++)
                    {
                        currentOrganObj.uiProps[i].StopShine();
                    }
                    currentOrganObj.organObj.SetActive(false);
                    currentOrganObj = null;
                    ShowOrgan = true;
                }
            }
            else
            {
                // Timer path for groups without an organ object: with showTimeMax 1 and frames of
                // about 0.0167 s, the group ends after roughly 60 frames, once the total exceeds
                // 1.
                animationTime += Time.deltaTime;
                if(animationTime > showTimeMax)
                {
                    for (int i = 0; i < currentOrganObj.uiProps.Count; i++)
                    {
                        currentOrganObj.uiProps[i].StopShine();
                    }
                    currentOrganObj = null;
                    ShowOrgan = true;
                    animationTime = 0;
                }
            }
        }
    }

    /// <summary>
    /// The regions must run in the order written, because cross_*_1 feeds the second and third
    /// regions and cross_*_4 feeds the bladder midpoints.
    /// </summary>
    public void InitCrossPoint(FaceDetectData faceDetectData)
    {
        #region 脾胃区域的四个交点
        Point point1_1 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.CONTOUR_LEFT9);//左颌轮廓线
        Point point1_2 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.CONTOUR_LEFT8);//右颌轮廓线
        Point point1_3 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.MOUTH_UPPER_LIP_TOP);//上颌唇线
        // Vertical distances from the upper lip top to the left contour points 9 and 8 pick which
        // contour pair anchors the first intersection. For example, with the lip at y 300, point 9
        // at y 310 and point 8 at y 280, the distances are 10 and 20, so pair 9 is used; a tie
        // picks pair 8.
        int y1_1 = point1_3.y - point1_1.y;
        int y1_2 = point1_3.y - point1_2.y;
        string linePoint1, linePoint2;//线点1,线点2
        if (System.Math.Abs(y1_1) < System.Math.Abs(y1_2))
        {
            linePoint1 = FaceDetectLandMark.CONTOUR_LEFT9;
            linePoint2 = FaceDetectLandMark.CONTOUR_RIGHT9;
        }
        else
        {
            linePoint1 = FaceDetectLandMark.CONTOUR_LEFT8;
            linePoint2 = FaceDetectLandMark.CONTOUR_RIGHT8;
        }


        // Intersects the pair (chosen contour point, upper lip top) with the pair (contour_left11,
        // left eye left corner); the right side mirrors this with contour_right11 and the right
        // eye's right corner.
        Point point_left_t1_1 = PointUtils.GetPointByKey(faceDetectData, linePoint1);//左面颊轮廓线起始端点
        Point point_left_t1_2 = point1_3;//上颌唇线起始端点
        Point point_left_t1_3 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.CONTOUR_LEFT11);//左下颌轮廓线起始端点
        Point point_left_t1_4 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.LEFT_EYE_LEFT_CORNER);//左眼左下角线起始端点
        cross_left_1 = PointUtils.GetIntersection(point_left_t1_1, point_left_t1_2, point_left_t1_3, point_left_t1_4);//左眼左下角线和下颌轮廓线的交点

        Point point_right_t1_1 = PointUtils.GetPointByKey(faceDetectData, linePoint2);//右面颊轮廓线起始端点
        Point point_right_t1_2 = point1_3;//上颌唇线起始端点
        Point point_right_t1_3 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.CONTOUR_RIGHT11);//右下颌轮廓线起始端点
        Point point_right_t1_4 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.RIGHT_EYE_RIGHT_CORNER);//右眼右下角线起始端点
        cross_right_1 = PointUtils.GetIntersection(point_right_t1_1, point_right_t1_2, point_right_t1_3, point_right_t1_4);//右眼右下角线和下颌轮廓线的交点
        #endregion
        #region 大肠区域的四个交点
        Point point2_1 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.LEFT_EYE_LEFT_CORNER);//左眼左侧角
        // Reuses cross_left_1, so this block depends on the first region having run.
        Point point2_2 = cross_left_1;//左眼左下角线和下颌轮廓线的交点
        Point point2_3 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.LEFT_EYE_BOTTOM);//左眼最下角
        Point point2_4 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.CONTOUR_LEFT3);//左脸轮廓线的第3个点
        cross_left_2 = PointUtils.GetIntersection(point2_1, point2_2, point2_3, point2_4);//左眼左下角线和下颌轮廓线的交点

        Point point2_11 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.RIGHT_EYE_RIGHT_CORNER);//右眼右侧角
        Point point2_22 = cross_right_1;//右眼右下角线和下颌轮廓线的交点
        Point point2_33 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.RIGHT_EYE_BOTTOM);//右眼最下角
        Point point2_44 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.CONTOUR_RIGHT3);//右脸轮廓线的第3个点
        cross_right_2 = PointUtils.GetIntersection(point2_11, point2_22, point2_33, point2_44);//右眼右下角线和下颌轮廓线的交点
        #endregion
        #region 大肠区域的四个交点
        // Despite its region label, this block fills cross_left_3 and cross_right_3, from the pair
        // eye bottom–contour 13 and the pair cross_*_1–upper lip top.
        Point point3_1 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.LEFT_EYE_BOTTOM);//左眼最下角
        Point point3_2 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.CONTOUR_LEFT13);//左下腮轮廓线起始端点
        Point point3_3 = cross_left_1;//左眼左下角线和下颌轮廓线的交点
        Point point3_4 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.MOUTH_UPPER_LIP_TOP);//上颌唇线起始端点
        cross_left_3 = PointUtils.GetIntersection(point3_1, point3_2, point3_3, point3_4);//左眼左下角线和上颌唇线的交点

        Point point3_11 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.RIGHT_EYE_BOTTOM);//右眼最下角
        Point point3_22 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.CONTOUR_RIGHT13);//右下腮轮廓线起始端点
        Point point3_33 = cross_right_1;//右眼右下角线和下颌轮廓线的交点
        Point point3_44 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.MOUTH_UPPER_LIP_TOP);//上颌唇线起始端点
        cross_right_3 = PointUtils.GetIntersection(point3_11, point3_22, point3_33, point3_44);//右眼右下角线和上颌唇线的交点
        #endregion
        #region 肾区域的四个交点
        // Both sides share the nose middle contour point as one end of the first pair; the second
        // pair joins the lip contour point 2 with the inner eye corner.
        Point point4_1 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.NOSE_MIDDLE_CONTOUR);//鼻中轮廓点
        Point point4_2 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.CONTOUR_LEFT7);//面颊轮廓线的第7个点
        Point point4_3 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.MOUTH_UPPER_LIP_LEFT_CONTOUR2);//上颌左唇轮廓点2
        Point point4_4 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.LEFT_EYE_RIGHT_CORNER);//左眼右侧角点
        cross_left_4 = PointUtils.GetIntersection(point4_1, point4_2, point4_3, point4_4);//左眼右下角线和上颌唇线轮廓线的交点

        Point point4_11 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.NOSE_MIDDLE_CONTOUR);//鼻中轮廓点
        Point point4_22 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.CONTOUR_RIGHT7);//面颊轮廓线的第7个点
        Point point4_33 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.MOUTH_UPPER_LIP_RIGHT_CONTOUR2);//上颌右唇轮廓点2
        Point point4_44 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.RIGHT_EYE_LEFT_CORNER);//右眼左侧角点
        cross_right_4 = PointUtils.GetIntersection(point4_11, point4_22, point4_33, point4_44);//右眼左下角线和上颌唇线轮廓线的交点

        #endregion
        #region 胆区域的四个交点
        // Each side pairs its own nose contour points 1 and 5 with the same pair, nose left
        // contour 3 to nose right contour 3.
        Point p1 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.NOSE_LEFT_CONTOUR1);//鼻左边轮廓点1
        Point p2 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.NOSE_LEFT_CONTOUR5);//鼻左边轮廓点5
        Point pt3 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.NOSE_LEFT_CONTOUR3);//鼻左边轮廓点3
        Point pt4 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.NOSE_RIGHT_CONTOUR3);//鼻右边轮廓点3
        cross_left_5 = PointUtils.GetIntersection(p1, p2, pt3, pt4);//鼻子左侧线条2和左侧眼角线的交点

        Point p11 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.NOSE_RIGHT_CONTOUR1);//鼻右边轮廓点1
        Point p22 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.NOSE_RIGHT_CONTOUR5);//鼻右边轮廓点5
        Point pt31 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.NOSE_LEFT_CONTOUR3);//鼻左边轮廓点3
        Point pt41 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.NOSE_RIGHT_CONTOUR3);//鼻右边轮廓点3
        cross_right_5 = PointUtils.GetIntersection(p11, p22, pt31, pt41);//鼻子右侧线条2和右侧眼角线的交点
        #endregion
        #region 膀胱区域的四个交点
        Point middle = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.NOSE_MIDDLE_CONTOUR);//鼻中轮廓点
        // Midpoint of cross_left_4 and the nose middle point in integer pixels. For example,
        // (101,200) and (120,180) give x = 101 + 19/2 = 110 and y = 200 + (-20)/2 = 190; the
        // truncating division rounds toward cross_left_4.
        int tmp_x = cross_left_4.x + (middle.x - cross_left_4.x) / 2;
        int tmp_y = cross_left_4.y + (middle.y - cross_left_4.y) / 2;
        cross_left_6 = new Point();
        cross_left_6.x = tmp_x;
        cross_left_6.y = tmp_y;

        // Here x is measured from the nose middle and y from cross_right_4, so an odd difference
        // truncates x toward the middle point and y toward cross_right_4. This can place the point
        // one pixel off the mirror image of the left result.
        int right_tmp_x = middle.x + (cross_right_4.x - middle.x) / 2;
        int right_tmp_y = cross_right_4.y + (middle.y - cross_right_4.y) / 2;
        cross_right_6 = new Point();
        cross_right_6.x = right_tmp_x;
        cross_right_6.y = right_tmp_y;
        #endregion
        #region 肺和心区域的四个交点
        Point point7_1 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.LEFT_EYEBROW_UPPER_MIDDLE);//左眉中上点
        Point point7_2 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.NOSE_LEFT_CONTOUR1);//鼻左边轮廓点1
        // Integer midpoint between the eyebrow's upper middle point and nose contour point 1,
        // truncated toward the eyebrow point; the Fei and Xin regions share the edge between the
        // left and right results.
        int fei_xin_lt_tmp_x = point7_1.x + (point7_2.x - point7_1.x) / 2;
        int fei_xin_lt_tmp_y = point7_1.y + (point7_2.y - point7_1.y) / 2;
        cross_left_7 = new Point();
        cross_left_7.x = fei_xin_lt_tmp_x;
        cross_left_7.y = fei_xin_lt_tmp_y;

        Point point7_11 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.RIGHT_EYEBROW_UPPER_MIDDLE);//右眉中上点
        Point point7_22 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.NOSE_RIGHT_CONTOUR1);//鼻右边轮廓点1
        int fei_xin_rt_tmp_x = point7_11.x + (point7_22.x - point7_11.x) / 2;
        int fei_xin_rt_tmp_y = point7_11.y + (point7_22.y - point7_11.y) / 2;
        cross_right_7 = new Point();
        cross_right_7.x = fei_xin_rt_tmp_x;
        cross_right_7.y = fei_xin_rt_tmp_y;
        #endregion


    }

    /// <summary>
    /// Each call instantiates a new set of widgets and appends them to uiProp_dic, then raises
    /// ShowOrgan so the next FaceDetectUpdate starts playback with the first type in organSort.
    /// </summary>
    public void DrawOrgan(FaceDetectData faceDetectData)
    {
        for (int i = 0; i < organSort.Length; i++)
        {
            switch (organSort[i])
            {
                // Shen produces three widgets, bottom, side left and side right, which all share
                // one dictionary entry and therefore shine together.
                case OrganType.Shen:
                    DrawShenBottom(faceDetectData);
                    DrawShenSide(faceDetectData);
                    break;
                case OrganType.Fei:
                    DrawFei(faceDetectData);
                    break;
                case OrganType.Gan:
                    DrawGan(faceDetectData);
                    break;
                case OrganType.Shengzhi:
                    DrawShengzhi(faceDetectData);
                    break;
                case OrganType.DaChang:
                    DrawBigChang(faceDetectData);
                    break;
                case OrganType.XiaoChang:
                    DrawXiaoChang(faceDetectData);
                    break;
                case OrganType.Dan:
                    DrawDan(faceDetectData);
                    break;
                case OrganType.Wei:
                    DrawWei(faceDetectData);
                    break;
                case OrganType.Xin:
                    DrawXin(faceDetectData);
                    break;
                case OrganType.Pi:
                    DrawPi(faceDetectData);
                    break;
            }
        }
        ShowOrgan = true;
    }

    /// <summary>
    /// Outlines the area below the lower lip using contour points 11 to 16 on both sides and the
    /// chin.
    /// </summary>
    private void DrawShenBottom(FaceDetectData faceDetectData)
    {
        List<string> keys = new List<string>();//画多点颌、胸颈区的关系点下
        List<string> leftKeys = new List<string>();
        List<string> rightKeys = new List<string>();

        // Builds key strings such as "contour_left11" through "contour_left16", so it relies on
        // the landmark keys following exactly that naming.
        for (int i = 11; i < 17; i++)
        {
            string left = "contour_left" + i;
            string right = "contour_right" + i;
            leftKeys.Add(left);
            rightKeys.Add(right);
        }
        keys.Add(FaceDetectLandMark.MOUTH_LOWER_LIP_BOTTOM);
        keys.AddRange(leftKeys);
        keys.Add(FaceDetectLandMark.CONTOUR_CHIN);
        // Reversing the right keys makes the list run lip bottom, left 11 to 16, chin, then right
        // 16 back to 11, so consecutive points follow the jaw around in one direction.
        rightKeys.Reverse();
        keys.AddRange(rightKeys);


        Point P1 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.CONTOUR_CHIN);
        Point P2 = PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.MOUTH_LOWER_LIP_BOTTOM);
        int y = P2.y + (P1.y - P2.y) / 2;
        int x = P1.x;
        Point tmp = new Point();
        tmp.x = x;
        tmp.y = y;

        List<Point> points = PointUtils.GetPointsByKeys(faceDetectData, keys);
        DrawCustomRect("shen_bottom", points, OrganType.Shen);
    }

    /// <summary>
    /// Each side starts at the outer eye corner and then follows contour points 2 to 11, giving two
    /// separate widgets of eleven points each.
    /// </summary>
    private void DrawShenSide(FaceDetectData faceDetectData)
    {
        List<string> keys = new List<string>();//画眼与面部的关系点
        List<string> rightKeys = new List<string>();
        keys.Add(FaceDetectLandMark.LEFT_EYE_LEFT_CORNER);
        rightKeys.Add(FaceDetectLandMark.RIGHT_EYE_RIGHT_CORNER);
        for (int i = 2; i < 12; i++)
        {
            string left = "contour_left" + i;
            string right = "contour_right" + i;
            keys.Add(left);
            rightKeys.Add(right);
        }
        List<Point> points = PointUtils.GetPointsByKeys(faceDetectData, keys);
        List<Point> rightPoints = PointUtils.GetPointsByKeys(faceDetectData, rightKeys);
        DrawCustomRect("shen_side_left", points, OrganType.Shen);
        DrawCustomRect("shen_side_right", rightPoints, OrganType.Shen);
    }

    /// <summary>
    /// Draws three Gan widgets: one quad per temple, built from contour points 1 and 2 and the
    /// outer eye and eyebrow corners, and one middle quad between the nose bridge and the
    /// gallbladder intersection points.
    /// </summary>
    private void DrawGan(FaceDetectData faceDetectData)
    {
        List<string> keys = new List<string>();//画肝区域的左右两边的区域
        List<string> rightKeys = new List<string>();
        keys.Add(FaceDetectLandMark.CONTOUR_LEFT1);
        keys.Add(FaceDetectLandMark.CONTOUR_LEFT2);
        keys.Add(FaceDetectLandMark.LEFT_EYE_LEFT_CORNER);
        keys.Add(FaceDetectLandMark.LEFT_EYEBROW_LEFT_CORNER);


        rightKeys.Add(FaceDetectLandMark.CONTOUR_RIGHT1);
        rightKeys.Add(FaceDetectLandMark.CONTOUR_RIGHT2);
        rightKeys.Add(FaceDetectLandMark.RIGHT_EYE_RIGHT_CORNER);
        rightKeys.Add(FaceDetectLandMark.RIGHT_EYEBROW_RIGHT_CORNER);

        List<Point> points = PointUtils.GetPointsByKeys(faceDetectData, keys);
        List<Point> rightPoints = PointUtils.GetPointsByKeys(faceDetectData, rightKeys);
        DrawCustomRect("gan_left", points, OrganType.Gan);
        DrawCustomRect("gan_right", rightPoints, OrganType.Gan);

        // The points are listed left nose, right nose, right cross, left cross, so they go around
        // the quad instead of crossing it.
        List<Point> middle_gan_list = new List<Point>();//中间
        middle_gan_list.Add(PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.NOSE_LEFT_CONTOUR1));
        middle_gan_list.Add(PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.NOSE_RIGHT_CONTOUR1));
        middle_gan_list.Add(cross_right_5);
        middle_gan_list.Add(cross_left_5);
        DrawCustomRect("gan_middle", middle_gan_list, OrganType.Gan);
    }

    /// <summary>
    /// Two Shengzhi widgets: a six-point ring around the mouth through cross_*_1 and contour points
    /// 11, and a five-point shape from the nose middle through cross_*_4 and the upper lip contour
    /// points.
    /// </summary>
    private void DrawShengzhi(FaceDetectData faceDetectData)
    {
        List<Point> keys = new List<Point>();//生殖区  上部分
        keys.Add(PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.MOUTH_UPPER_LIP_TOP));
        keys.Add(cross_left_1);
        keys.Add(PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.CONTOUR_LEFT11));
        keys.Add(PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.MOUTH_LOWER_LIP_BOTTOM));
        keys.Add(PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.CONTOUR_RIGHT11));
        keys.Add(cross_right_1);
        DrawCustomRect("shengzhi", keys, OrganType.Shengzhi);

        List<Point> keys2 = new List<Point>();//生殖区  下部分
        keys2.Add(PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.NOSE_MIDDLE_CONTOUR));
        keys2.Add(cross_left_4);
        keys2.Add(PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.MOUTH_UPPER_LIP_LEFT_CONTOUR2));
        keys2.Add(PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.MOUTH_UPPER_LIP_RIGHT_CONTOUR2));
        keys2.Add(cross_right_4);
        DrawCustomRect("shengzhi_bottom", keys2, OrganType.Shengzhi);
    }

    /// <summary>
    /// Each side is a quad of cross_*_2, the eye bottom, cross_*_3 and cross_*_1, so it needs all
    /// three intersections from the first regions.
    /// </summary>
    private void DrawBigChang(FaceDetectData faceDetectData)
    {
        List<Point> keys = new List<Point>();//大肠区域
        keys.Add(cross_left_2);
        keys.Add(PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.LEFT_EYE_BOTTOM));
        keys.Add(cross_left_3);
        keys.Add(cross_left_1);
        DrawCustomRect("dachang_left", keys, OrganType.DaChang);

        List<Point> keys2 = new List<Point>();//大肠区域
        keys2.Add(cross_right_2);
        keys2.Add(PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.RIGHT_EYE_BOTTOM));
        keys2.Add(cross_right_3);
        keys2.Add(cross_right_1);
        DrawCustomRect("dachang_right", keys2, OrganType.DaChang);
    }

    /// <summary>
    /// Each side runs from the eye bottom to the inner eye corner, down to the lip contour point 2
    /// and back through cross_*_3, sharing that point with DaChang.
    /// </summary>
    private void DrawXiaoChang(FaceDetectData faceDetectData)
    {
        List<Point> keys = new List<Point>();//小肠区域
        keys.Add(PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.LEFT_EYE_BOTTOM));
        keys.Add(PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.LEFT_EYE_RIGHT_CORNER));
        keys.Add(PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.MOUTH_UPPER_LIP_LEFT_CONTOUR2));
        keys.Add(cross_left_3);
        DrawCustomRect("xiaochang_left", keys, OrganType.XiaoChang);

        List<Point> keys2 = new List<Point>();//小肠区域
        keys2.Add(PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.RIGHT_EYE_BOTTOM));
        keys2.Add(PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.RIGHT_EYE_LEFT_CORNER));
        keys2.Add(PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.MOUTH_UPPER_LIP_RIGHT_CONTOUR2));
        keys2.Add(cross_right_3);
        DrawCustomRect("xiaochang_right", keys2, OrganType.XiaoChang);
    }

    /// <summary>
    /// Each side joins the inner eye corner, nose contour point 1, cross_*_5 and nose contour point
    /// 3, which makes cross_*_5 the corner shared with Gan and Wei.
    /// </summary>
    private void DrawDan(FaceDetectData faceDetectData)
    {
        List<Point> keys = new List<Point>();//胆区域
        keys.Add(PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.LEFT_EYE_RIGHT_CORNER));
        keys.Add(PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.NOSE_LEFT_CONTOUR1));
        keys.Add(cross_left_5);
        keys.Add(PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.NOSE_LEFT_CONTOUR3));
        DrawCustomRect("dan_left", keys, OrganType.Dan);
        List<Point> keys2 = new List<Point>();//胆区域
        keys2.Add(PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.RIGHT_EYE_LEFT_CORNER));
        keys2.Add(PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.NOSE_RIGHT_CONTOUR1));
        keys2.Add(cross_right_5);
        keys2.Add(PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.NOSE_RIGHT_CONTOUR3));
        DrawCustomRect("dan_right", keys2, OrganType.Dan);
    }

    /// <summary>
    /// Each side is bounded by nose contour point 3, cross_*_5, the bladder midpoint cross_*_6 and
    /// cross_*_4.
    /// </summary>
    private void DrawWei(FaceDetectData faceDetectData)
    {
        List<Point> keys = new List<Point>();//胃区域
        keys.Add(PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.NOSE_LEFT_CONTOUR3));
        keys.Add(cross_left_5);
        keys.Add(cross_left_6);
        keys.Add(cross_left_4);
        DrawCustomRect("wei_left", keys, OrganType.Wei);

        List<Point> keys2 = new List<Point>();//胃区域
        keys2.Add(PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.NOSE_RIGHT_CONTOUR3));
        keys2.Add(cross_right_5);
        keys2.Add(cross_right_6);
        keys2.Add(cross_right_4);
        DrawCustomRect("wei_right", keys2, OrganType.Wei);
    }

    /// <summary>
    /// A single widget spanning both sides, between the two cross_*_5 points above and the two
    /// cross_*_6 midpoints below.
    /// </summary>
    private void DrawPi(FaceDetectData faceDetectData)
    {
        //脾区域
        List<Point> keys = new List<Point>();
        keys.Add(cross_left_5);
        keys.Add(cross_right_5);
        keys.Add(cross_right_6);
        keys.Add(cross_left_6);
        DrawCustomRect("pi", keys, OrganType.Pi);
    }

    /// <summary>
    /// The quad from the two eyebrow upper-middle points to the two cross_*_7 midpoints; Xin
    /// continues downward from that same pair.
    /// </summary>
    private void DrawFei(FaceDetectData faceDetectData)
    {
        List<Point> keys = new List<Point>();//肺区域
        keys.Add(PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.LEFT_EYEBROW_UPPER_MIDDLE));
        keys.Add(PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.RIGHT_EYEBROW_UPPER_MIDDLE));
        keys.Add(cross_right_7);
        keys.Add(cross_left_7);
        DrawCustomRect("fei", keys, OrganType.Fei);
    }

    /// <summary>
    /// The quad from the cross_*_7 midpoints to the two nose contour points 1, sharing its top edge
    /// with Fei.
    /// </summary>
    private void DrawXin(FaceDetectData faceDetectData)
    {
        List<Point> keys = new List<Point>();//心区域
        keys.Add(cross_left_7);
        keys.Add(cross_right_7);
        keys.Add(PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.NOSE_RIGHT_CONTOUR1));
        keys.Add(PointUtils.GetPointByKey(faceDetectData, FaceDetectLandMark.NOSE_LEFT_CONTOUR1));
        DrawCustomRect("xin", keys, OrganType.Xin);
    }

    /// <summary>
    /// Clones uiPropTemp under the face image with its local position and scale reset, so the
    /// points are placed in the face's local space. It hands over the points, zoom_scale,
    /// temp_points and the face rect width, then files the widget under its organ type.
    /// </summary>
    private void DrawCustomRect(string objectName, List<Point> points, OrganType type)
    {
        GameObject go = Instantiate(uiPropTemp);
        go.name = objectName;
        go.transform.SetParent(face.gameObject.transform);
        go.transform.localPosition = new Vector3(0, 0, 0);
        go.transform.localScale = Vector3.one;
        UIPropWidget uiProp = go.GetComponent<UIPropWidget>();
        uiProp.SetType(type);
        RectTransform rt = face.gameObject.GetComponent<RectTransform>();
        // The width is read from the face RectTransform at the moment each widget is created.
        float zoom = rt.rect.width;
        uiProp.InitData(points, zoom_scale, temp_points, false, true, zoom);

        // Appends to the type's existing list or creates one, so several regions of one organ play
        // as a single group.
        if (uiProp_dic.ContainsKey(type))
        {
            uiProp_dic[type].Add(uiProp);
        }
        else
        {
            List<UIPropWidget> tmp = new List<UIPropWidget>();
            tmp.Add(uiProp);
            uiProp_dic.Add(type, tmp);
        }
    }

    /// <summary>
    /// Returns null when either array is null or empty, even if only the array for the other gender
    /// is missing; FaceDetectUpdate then uses the timer instead of an animation.
    /// </summary>
    private GameObject GetOrganAnimGameObject(OrganType type)
    {
        if (organObjects_female == null || organObjects_male == null)
            return null;
        if (organObjects_female.Length == 0 || organObjects_male.Length == 0)
        {
            return null;
        }

        GameObject[] tmpGameObj;
        if (isFemale)
            tmpGameObj = organObjects_female;
        else
            tmpGameObj = organObjects_male;
        // Fixed index mapping from Shen to 0 through Pi to 9, with any other type falling back to
        // 0; a type whose index is at or beyond the array length throws, so the arrays need ten
        // entries to cover every listed type.
        switch (type)
        {
            case OrganType.Shen:
                return tmpGameObj[0];
            case OrganType.Fei:
                return tmpGameObj[1];
            case OrganType.Gan:
                return tmpGameObj[2];
            case OrganType.Shengzhi:
                return tmpGameObj[3];
            case OrganType.DaChang:
                return tmpGameObj[4];
            case OrganType.XiaoChang:
                return tmpGameObj[5];
            case OrganType.Dan:
                return tmpGameObj[6];
            case OrganType.Wei:
                return tmpGameObj[7];
            case OrganType.Xin:
                return tmpGameObj[8];
            case OrganType.Pi:
                return tmpGameObj[9];
            default:
                return tmpGameObj[0];
        }
    }

    /// <summary>
    /// Raised by FaceDetectUpdate with the type of each group as it starts; FaceDetectFinish is
    /// raised once when no group is left.
    /// </summary>
    public delegate void FaceDetectOrgan(OrganType type);
    public delegate void FaceDetectFinish();
}
