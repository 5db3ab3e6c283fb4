using UIFramework;
using static InquiryEntity;

/// <summary>
/// Starts the health inquiry and opens each of its steps with the inquiry info: the info check,
/// the photos, then the questions. Each step replaces the one before it.
/// </summary>
public class InquiryHelper
{
    /// <summary>
    /// The constitution inquiry asks the question set of this id (the preliminary question of
    /// this id starts it too).
    /// </summary>
    public const int TIZHI_ID = 144;

    public static void StartTzInquiry()
    {
        StartInquiry(InquiryType.TIZHI, TIZHI_ID);
    }

    public static void StartIllnessInquiry(int id)
    {
        StartInquiry(InquiryType.ILLNESS, id);
    }

    private static void StartInquiry(InquiryType type, int sickId)
    {
        ContextManager.Instance.Push(new InquiryInfoView.InquiryInfoContext(NewInquiry(type, sickId)));
    }

    /// <summary>
    /// The child inquiry asks the child's sex and age instead of reading the user's profile.
    /// </summary>
    public static void StartChildIllnessInquiry(int id)
    {
        ContextManager.Instance.Push(new EnterInfoChildView.EnterInfoChildContext(NewInquiry(InquiryType.ILLNESS, id)));
    }

    private static InquiryInfo NewInquiry(InquiryType type, int sickId)
    {
        InquiryInfo inquiryInfo = new InquiryInfo();
        inquiryInfo.inquiryType = type;
        inquiryInfo.sickId = sickId;
        return inquiryInfo;
    }

    /// <summary>
    /// The age band of an age in years: 0 infant (under 3), 1 child (under 14), 2 teenager (under
    /// 18), 3 adult (under 65), 4 elderly.
    /// </summary>
    public static int GetAgeTypeByNum(int age)
    {
        if (age < 3) return 0;
        if (age < 14) return 1;
        if (age < 18) return 2;
        if (age < 65) return 3;
        return 4;
    }

    public static void StartTakePhoto(InquiryInfo inquiryInfo)
    {
        NextStep(new PhotoView.PhotoContext(inquiryInfo));
    }

    public static void FinishTakePhoto(InquiryInfo inquiryInfo)
    {
        NextStep(new QuestionView.QuestionContext(inquiryInfo));
    }

    public static void StartChildTakePhoto(InquiryInfo inquiryInfo)
    {
        NextStep(new PhotoChildView.PhotoChildContext(inquiryInfo));
    }

    public static void FinishChildTakePhoto(InquiryInfo inquiryInfo)
    {
        NextStep(new QuestionChildView.QuestionChildContext(inquiryInfo));
    }

    private static void NextStep(BaseContext context)
    {
        ContextManager.Instance.Pop(false);
        ContextManager.Instance.Push(context);
    }
}
