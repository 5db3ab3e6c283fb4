/// <summary>
/// Which guide GuideView shows. The exam panel opens the point-study guide as POINT_STUDY and
/// GuideView handles it as STUDY: both name the one guide, whose pages are GuideView.studyGuide.
/// </summary>
public enum GuideType
{
    STUDY,
    POINT_STUDY = STUDY
}
