/// <summary>
/// Holds three enums: how a prescription is shown (picture or video), which treatment machine is in
/// turn (TYPE_FINISH marks completion), and the numbered body positions a prescription can use.
/// </summary>
public class TherapyType
{
    /**
     * 处方类型
     */
    public enum TherapyShowModel
    {
        PIC = 0,//图文展示方式
        VIDEO = 1,//视频展示方式
    }

    /**
     * 轮流治疗穴位
     */
    public enum TherapyMachineType
    {
        TYPE_AIJIU = 0,
        TYPE_JINMO = 1,
        TYPE_GUASHA = 2,
        TYPE_FINISH = 3,//已经完成
    }

    /**
     * 处方类型
     */
    public enum TherapyPos
    {
        DAZHUI = 0,
        DUMAI = 1,
        PANGGUANGJIN = 2,
        XINBAOJIN = 3,
        SHOUZHANG = 4,
        SHOUZHI = 5,
        SHOUXIN = 6,
        SHOUBEI = 7,
        JIAOMIAN = 8,
        JIAOBEI = 9,
        XIAOTUI = 10,
    }
}
