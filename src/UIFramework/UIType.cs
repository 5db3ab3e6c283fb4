/*
 * Describes each UI screen by a resource-style path and a screen name taken from the path's last
 * segment. It publishes one shared read-only instance per screen as static fields. Contexts such
 * as VideoView.VideoContext pass one of these instances to their base constructor, so screen code
 * refers to screens through these fields instead of raw strings. The static fields are created
 * once, when the class is first used. Because Equals and GetHashCode are not overridden, two
 * UIType objects compare equal only when they are the same instance.
 */
namespace UIFramework
{
    public class UIType
    {
        /// <summary>
        /// The path must not be null, since LastIndexOf is called on it; every path below uses '/'
        /// separators with the screen name last.
        /// </summary>
        public UIType(string path)
        {
            Path = path;
            // Example: in "View/Login/LoginView" the last '/' is at index 10, so the name starts
            // at 11 and is "LoginView". A path with no '/' gives -1 + 1 = 0 and keeps the whole
            // string, and a trailing '/' gives an empty name.
            Name = path.Substring(path.LastIndexOf('/') + 1);//获得窗体名字
        }

        /// <summary>
        /// Set only in the constructor, so an instance's path never changes after creation.
        /// </summary>
        public string Path { get; private set; }  //窗体路径

        /// <summary>
        /// Everything after the last '/', computed once in the constructor.
        /// </summary>
        public string Name { get; private set; }  //窗体名字

        /// <summary>
        /// Used for logging; for VideoView it gives "path : View/VideoView name : VideoView".
        /// </summary>
        public override string ToString()
        {
            return string.Format("path : {0} name : {1}", Path, Name);
        }

        // 以下是所有界面的路径
        #region public static readonly

        public static readonly UIType MainUIView = new UIType("View/MainUIView");
        /// <summary>
        /// Every field's name equals the last segment of its path, and no two paths end in the same
        /// segment, so Name alone identifies a screen.
        /// </summary>
        public static readonly UIType DiseaseLibraryView = new UIType("View/DiseaseLibraryView");
        public static readonly UIType SplashView = new UIType("View/SplashView");
        /// <summary>
        /// The Login, Push, Ads, Guide, Inquiry, InquiryChild and Therapy screens sit one folder
        /// deeper, but their names still come from the last segment, for example "LoginView".
        /// </summary>
        public static readonly UIType LoginView = new UIType("View/Login/LoginView");
        public static readonly UIType BindBossView = new UIType("View/Login/BindBossView");
        public static readonly UIType ForgetPasswordView = new UIType("View/Login/ForgetPasswordView");
        public static readonly UIType DiseaseSearchView = new UIType("View/DiseaseSearchView");

        /// <summary>
        /// This is the entry VideoView.VideoContext passes to BaseContext.
        /// </summary>
        public static readonly UIType VideoView = new UIType("View/VideoView");
        public static readonly UIType PointSearchView = new UIType("View/PointSearchView");
        public static readonly UIType PointDetailSwitchView = new UIType("View/PointDetailSwitchView");
        public static readonly UIType PointDetailView = new UIType("View/PointDetailView");
        public static readonly UIType MeridianDetailView = new UIType("View/MeridianDetailView");
        public static readonly UIType PointLibraryView = new UIType("View/PointLibraryView");
        public static readonly UIType MeridianSearchView = new UIType("View/MeridianSearchView");
        public static readonly UIType RoleInfoView = new UIType("View/RoleInfoView");
        public static readonly UIType DocumentListView = new UIType("View/DocumentListView");
        public static readonly UIType RoleDetailView = new UIType("View/RoleDetailView");
        public static readonly UIType AboutUsView = new UIType("View/AboutUsView");
        public static readonly UIType SetView = new UIType("View/SetView");
        public static readonly UIType PushInfoView = new UIType("View/Push/PushInfoView");
        public static readonly UIType PushDetailView = new UIType("View/Push/PushDetailView");
        public static readonly UIType FaceDetectView = new UIType("View/FaceDetectView");
        public static readonly UIType BenefitView = new UIType("View/BenefitView");
        public static readonly UIType BenefitWithdrawView = new UIType("View/BenefitWithdrawView");   //提现界面
        public static readonly UIType BenefitChooseAccountView = new UIType("View/BenefitChooseAccountView");    //选择账户界面
        public static readonly UIType BenefitBindingAccountView = new UIType("View/BenefitBindingAccountView");  //绑定账户界面

        public static readonly UIType DocView = new UIType("View/DocView");
        public static readonly UIType NewVerView = new UIType("View/NewVerView");

        public static readonly UIType MassageView = new UIType("View/MassageView");
        public static readonly UIType MassageSearchView = new UIType("View/MassageSearchView");
        public static readonly UIType MassageDetailSwitchView = new UIType("View/MassageDetailSwitchView");
        public static readonly UIType MassageVideoView = new UIType("View/MassageVideoView");
        public static readonly UIType MassageDetailView = new UIType("View/MassageDetailView");
        public static readonly UIType ChildMassageView = new UIType("View/ChildMassageView");

        public static readonly UIType AdsView = new UIType("View/Ads/AdsView");

        public static readonly UIType SlideView = new UIType("View/SlideView");

        public static readonly UIType CurrencyView = new UIType("View/CurrencyView");
        public static readonly UIType CurrencyTransactionView = new UIType("View/CurrencyTransactionView");

        public static readonly UIType OrderPayView = new UIType("View/OrderPayView");
        public static readonly UIType PainInfoView = new UIType("View/PainInfoView");
        public static readonly UIType DiseaseTestView = new UIType("View/DiseaseTestView");
        
        public static readonly UIType FunctionView = new UIType("View/FunctionView");

        //闯关模式
        public static readonly UIType ExamChooseIdentityView = new UIType("View/ExamChooseIdentityView"); //选择工种界面
        /// <summary>
        /// These screens live directly under View/; they are grouped only by the comment above.
        /// </summary>
        public static readonly UIType ExamQuesView = new UIType("View/ExamQuesView");//考题界面
        public static readonly UIType ExamMemoryView = new UIType("View/ExamMemoryView");//记忆卡界面
        public static readonly UIType ExamRankListView = new UIType("View/ExamRankListView");//闯关排行榜界面
        public static readonly UIType ExamMemoryRecordView = new UIType("View/ExamMemoryRecordView");//记忆斩记录界面
        //任务
        public static readonly UIType ExamTaskView = new UIType("View/ExamTaskView");//任务一级主界面
        //搜穴
        public static readonly UIType ExamPointSearchView = new UIType("View/ExamPointSearchView");//搜穴降序界面
        //结果
        public static readonly UIType ExamResultView = new UIType("View/ExamResultView");//通用关卡挑战结果二级界面

        public static readonly UIType SearcherView = new UIType("View/SearcherView");
        public static readonly UIType ZwlzSearchView = new UIType("View/ZwlzSearchView");


        //问诊（子界面）
        public static readonly UIType GuideView = new UIType("View/Guide/GuideView");//问诊引导界面
        /// <summary>
        /// YiInquiryView sits directly under View/, unlike the other inquiry screens under
        /// View/Inquiry/; only the path differs, since Name drops the folder either way.
        /// </summary>
        public static readonly UIType YiInquiryView = new UIType("View/YiInquiryView");
        public static readonly UIType InquiryInfoView = new UIType("View/Inquiry/InquiryInfoView");
        public static readonly UIType PhotoView = new UIType("View/Inquiry/PhotoView");
        public static readonly UIType QuestionView = new UIType("View/Inquiry/QuestionView");
        public static readonly UIType InquiryPreView = new UIType("View/Inquiry/InquiryPreView");
        //问诊（二级界面）
        public static readonly UIType EnterInfoChildView = new UIType("View/InquiryChild/EnterInfoChildView");//基础信息界面
        /// <summary>
        /// The "Child" suffix keeps these names distinct from PhotoView and QuestionView under
        /// View/Inquiry/, since Name ignores the folder.
        /// </summary>
        public static readonly UIType PhotoChildView = new UIType("View/InquiryChild/PhotoChildView"); //拍照问诊界面
        public static readonly UIType QuestionChildView = new UIType("View/InquiryChild/QuestionChildView");//问答方式界面


        // AR视图
        public static readonly UIType ARUIView = new UIType("View/ARUIView");
        // 扫码视图
        public static readonly UIType ScanQrCodeView = new UIType("View/ScanQrCodeView");


        //治疗详情页面
        public static readonly UIType TherapyInfoView = new UIType("View/Therapy/TherapyInfoView");
        /// <summary>
        /// All Therapy screens share the View/Therapy/ folder; adding one means adding a new field
        /// whose path ends in a screen name not used by any other entry.
        /// </summary>
        public static readonly UIType TherapyFireView = new UIType("View/Therapy/TherapyFireView");
        public static readonly UIType TherapyProcessView = new UIType("View/Therapy/TherapyProcessView");
        public static readonly UIType TherapyFinishView = new UIType("View/Therapy/TherapyFinishView");
        public static readonly UIType TherapyEditView = new UIType("View/Therapy/TherapyEditView");
        public static readonly UIType TherapyListView = new UIType("View/Therapy/TherapyListView");
        #endregion
    }
}
