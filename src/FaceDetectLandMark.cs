/// <summary>
/// Holds the string keys that name facial landmark points, one public static field per point,
/// grouped as jaw contour, eyebrows, nose, eyes and mouth. Each value is its own field name in
/// lower case, so the key for a point can be read straight from the field name. The class has no
/// instance members and no methods. Code reads the fields through the class name, and nothing here
/// collects them into a list or fixes an order beyond the order they are declared in.
/// </summary>
public class FaceDetectLandMark
{
    /// <summary>
    /// Sixteen left jaw points numbered 1 to 16, then the chin, then sixteen right jaw points. The
    /// chin is the only contour key without a number.
    /// </summary>
    public static string CONTOUR_LEFT1 = "contour_left1";
    public static string CONTOUR_LEFT2 = "contour_left2";
    public static string CONTOUR_LEFT3 = "contour_left3";
    public static string CONTOUR_LEFT4 = "contour_left4";
    public static string CONTOUR_LEFT5 = "contour_left5";
    public static string CONTOUR_LEFT6 = "contour_left6";
    public static string CONTOUR_LEFT7 = "contour_left7";
    public static string CONTOUR_LEFT8 = "contour_left8";
    public static string CONTOUR_LEFT9 = "contour_left9";
    public static string CONTOUR_LEFT10 = "contour_left10";
    public static string CONTOUR_LEFT11 = "contour_left11";
    public static string CONTOUR_LEFT12 = "contour_left12";
    public static string CONTOUR_LEFT13 = "contour_left13";
    public static string CONTOUR_LEFT14 = "contour_left14";
    public static string CONTOUR_LEFT15 = "contour_left15";
    public static string CONTOUR_LEFT16 = "contour_left16";
    /// <summary>
    /// Declaration order puts the chin between contour_left16 and contour_right1. The class keeps
    /// no ordered list, so that run around the jaw exists only in the order of the source.
    /// </summary>
    public static string CONTOUR_CHIN = "contour_chin";
    /// <summary>
    /// Right-side numbering starts again at 1 instead of going on from 17, so a number on its own
    /// does not say which side a point is on.
    /// </summary>
    public static string CONTOUR_RIGHT1 = "contour_right1";
    public static string CONTOUR_RIGHT2 = "contour_right2";
    public static string CONTOUR_RIGHT3 = "contour_right3";
    public static string CONTOUR_RIGHT4 = "contour_right4";
    public static string CONTOUR_RIGHT5 = "contour_right5";
    public static string CONTOUR_RIGHT6 = "contour_right6";
    public static string CONTOUR_RIGHT7 = "contour_right7";
    public static string CONTOUR_RIGHT8 = "contour_right8";
    public static string CONTOUR_RIGHT9 = "contour_right9";
    public static string CONTOUR_RIGHT10 = "contour_right10";
    public static string CONTOUR_RIGHT11 = "contour_right11";
    public static string CONTOUR_RIGHT12 = "contour_right12";
    public static string CONTOUR_RIGHT13 = "contour_right13";
    public static string CONTOUR_RIGHT14 = "contour_right14";
    public static string CONTOUR_RIGHT15 = "contour_right15";
    public static string CONTOUR_RIGHT16 = "contour_right16";

    /// <summary>
    /// The left eyebrow has nine points: one left corner, then an upper row and a lower row, each
    /// ending in its own right corner.
    /// </summary>
    public static string LEFT_EYEBROW_LEFT_CORNER = "left_eyebrow_left_corner";
    public static string LEFT_EYEBROW_UPPER_LEFT_QUARTER = "left_eyebrow_upper_left_quarter";
    public static string LEFT_EYEBROW_UPPER_MIDDLE = "left_eyebrow_upper_middle";
    public static string LEFT_EYEBROW_UPPER_RIGHT_QUARTER = "left_eyebrow_upper_right_quarter";
    public static string LEFT_EYEBROW_UPPER_RIGHT_CORNER = "left_eyebrow_upper_right_corner";
    public static string LEFT_EYEBROW_LOWER_LEFT_QUARTER = "left_eyebrow_lower_left_quarter";
    public static string LEFT_EYEBROW_LOWER_MIDDLE = "left_eyebrow_lower_middle";
    public static string LEFT_EYEBROW_LOWER_RIGHT_QUARTER = "left_eyebrow_lower_right_quarter";
    public static string LEFT_EYEBROW_LOWER_RIGHT_CORNER = "left_eyebrow_lower_right_corner";
    
    /// <summary>
    /// These names mirror the left eyebrow's. Swapping every left and right in a left-eyebrow key
    /// gives a right-eyebrow key, for example left_eyebrow_upper_right_corner becomes
    /// right_eyebrow_upper_left_corner. Changing only the leading side does not work, because
    /// right_eyebrow_left_corner is not defined.
    /// </summary>
    public static string RIGHT_EYEBROW_UPPER_LEFT_CORNER = "right_eyebrow_upper_left_corner";
    public static string RIGHT_EYEBROW_UPPER_LEFT_QUARTER = "right_eyebrow_upper_left_quarter";
    public static string RIGHT_EYEBROW_UPPER_MIDDLE = "right_eyebrow_upper_middle";
    public static string RIGHT_EYEBROW_UPPER_RIGHT_QUARTER = "right_eyebrow_upper_right_quarter";
    /// <summary>
    /// The only right-eyebrow key with no upper or lower part, matching LEFT_EYEBROW_LEFT_CORNER at
    /// the opposite end.
    /// </summary>
    public static string RIGHT_EYEBROW_RIGHT_CORNER = "right_eyebrow_right_corner";
    public static string RIGHT_EYEBROW_LOWER_LEFT_CORNER = "right_eyebrow_lower_left_corner";
    public static string RIGHT_EYEBROW_LOWER_LEFT_QUARTER = "right_eyebrow_lower_left_quarter";
    public static string RIGHT_EYEBROW_LOWER_MIDDLE = "right_eyebrow_lower_middle";
    public static string RIGHT_EYEBROW_LOWER_RIGHT_QUARTER = "right_eyebrow_lower_right_quarter";
    
    /// <summary>
    /// Three numbered bridge points followed by the unnumbered tip.
    /// </summary>
    public static string NOSE_BRIDGE1 = "nose_bridge1";
    public static string NOSE_BRIDGE2 = "nose_bridge2";
    public static string NOSE_BRIDGE3 = "nose_bridge3";
    public static string NOSE_TIP = "nose_tip";

    /// <summary>
    /// Five points on each side of the nose, with one middle point between the two groups, eleven
    /// keys in all, kept apart from the bridge and tip keys.
    /// </summary>
    public static string NOSE_LEFT_CONTOUR1 = "nose_left_contour1";
    public static string NOSE_LEFT_CONTOUR2 = "nose_left_contour2";
    public static string NOSE_LEFT_CONTOUR3 = "nose_left_contour3";
    public static string NOSE_LEFT_CONTOUR4 = "nose_left_contour4";
    public static string NOSE_LEFT_CONTOUR5 = "nose_left_contour5";

    public static string NOSE_MIDDLE_CONTOUR = "nose_middle_contour";

    public static string NOSE_RIGHT_CONTOUR1 = "nose_right_contour1";
    public static string NOSE_RIGHT_CONTOUR2 = "nose_right_contour2";
    public static string NOSE_RIGHT_CONTOUR3 = "nose_right_contour3";
    public static string NOSE_RIGHT_CONTOUR4 = "nose_right_contour4";
    public static string NOSE_RIGHT_CONTOUR5 = "nose_right_contour5";
    
    /// <summary>
    /// Eight outline points listed as a loop. It starts at the left corner, goes over the top to
    /// the right corner, and comes back along the bottom. Pupil and center follow as two separate
    /// keys.
    /// </summary>
    public static string LEFT_EYE_LEFT_CORNER = "left_eye_left_corner";
    public static string LEFT_EYE_UPPER_LEFT_QUARTER = "left_eye_upper_left_quarter";
    public static string LEFT_EYE_TOP = "left_eye_top";
    public static string LEFT_EYE_UPPER_RIGHT_QUARTER = "left_eye_upper_right_quarter";
    public static string LEFT_EYE_RIGHT_CORNER = "left_eye_right_corner";
    public static string LEFT_EYE_LOWER_RIGHT_QUARTER = "left_eye_lower_right_quarter";
    public static string LEFT_EYE_BOTTOM = "left_eye_bottom";
    public static string LEFT_EYE_LOWER_LEFT_QUARTER = "left_eye_lower_left_quarter";
    /// <summary>
    /// Pupil and center are distinct keys, and nothing here makes one stand for the other.
    /// </summary>
    public static string LEFT_EYE_PUPIL = "left_eye_pupil";
    public static string LEFT_EYE_CENTER = "left_eye_center";

    /// <summary>
    /// The right eye repeats the left eye's ten names with only the prefix changed. Unlike the
    /// eyebrows, replacing left_eye_ with right_eye_ gives a defined key in every case.
    /// </summary>
    public static string RIGHT_EYE_LEFT_CORNER = "right_eye_left_corner";
    public static string RIGHT_EYE_UPPER_LEFT_QUARTER = "right_eye_upper_left_quarter";
    public static string RIGHT_EYE_TOP = "right_eye_top";
    public static string RIGHT_EYE_UPPER_RIGHT_QUARTER = "right_eye_upper_right_quarter";
    public static string RIGHT_EYE_RIGHT_CORNER = "right_eye_right_corner";
    public static string RIGHT_EYE_LOWER_RIGHT_QUARTER = "right_eye_lower_right_quarter";
    public static string RIGHT_EYE_BOTTOM = "right_eye_bottom";
    public static string RIGHT_EYE_LOWER_LEFT_QUARTER = "right_eye_lower_left_quarter";
    public static string RIGHT_EYE_PUPIL = "right_eye_pupil";
    public static string RIGHT_EYE_CENTER = "right_eye_center";

    /// <summary>
    /// The upper lip has four contour points on each side, each group listed after its mouth
    /// corner, plus a single top point and a single bottom point.
    /// </summary>
    public static string MOUTH_LEFT_CORNER = "mouth_left_corner";
    public static string MOUTH_UPPER_LIP_LEFT_CONTOUR1 = "mouth_upper_lip_left_contour1";
    public static string MOUTH_UPPER_LIP_LEFT_CONTOUR2 = "mouth_upper_lip_left_contour2";
    public static string MOUTH_UPPER_LIP_LEFT_CONTOUR3 = "mouth_upper_lip_left_contour3";
    public static string MOUTH_UPPER_LIP_LEFT_CONTOUR4 = "mouth_upper_lip_left_contour4";

    public static string MOUTH_RIGHT_CORNER = "mouth_right_corner";
    public static string MOUTH_UPPER_LIP_RIGHT_CONTOUR1 = "mouth_upper_lip_right_contour1";
    public static string MOUTH_UPPER_LIP_RIGHT_CONTOUR2 = "mouth_upper_lip_right_contour2";
    public static string MOUTH_UPPER_LIP_RIGHT_CONTOUR3 = "mouth_upper_lip_right_contour3";
    public static string MOUTH_UPPER_LIP_RIGHT_CONTOUR4 = "mouth_upper_lip_right_contour4";

    public static string MOUTH_UPPER_LIP_TOP = "mouth_upper_lip_top";
    public static string MOUTH_UPPER_LIP_BOTTOM = "mouth_upper_lip_bottom";


    /// <summary>
    /// The lower lip has only three contour points per side, one fewer than the upper lip, so no
    /// contour4 key exists for it. Right is listed before left here, the reverse of the upper lip.
    /// </summary>
    public static string MOUTH_LOWER_LIP_RIGHT_CONTOUR1 = "mouth_lower_lip_right_contour1";
    public static string MOUTH_LOWER_LIP_RIGHT_CONTOUR2 = "mouth_lower_lip_right_contour2";
    public static string MOUTH_LOWER_LIP_RIGHT_CONTOUR3 = "mouth_lower_lip_right_contour3";
    public static string MOUTH_LOWER_LIP_LEFT_CONTOUR1 = "mouth_lower_lip_left_contour1";
    public static string MOUTH_LOWER_LIP_LEFT_CONTOUR2 = "mouth_lower_lip_left_contour2";
    public static string MOUTH_LOWER_LIP_LEFT_CONTOUR3 = "mouth_lower_lip_left_contour3";
    public static string MOUTH_LOWER_LIP_TOP = "mouth_lower_lip_top";
    public static string MOUTH_LOWER_LIP_BOTTOM = "mouth_lower_lip_bottom";   
}
