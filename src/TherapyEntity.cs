using System.Collections.Generic;
using UnityEngine;

/**
 * 除艾类型
 */
public class TherapyEntity : MonoBehaviour
{
    /**
     * 除艾结果实体
     */
    public class TherapyInfo
    {
        //共有属性
        public long accountId;//用户账号
        public string name;
        public int sex;//性别(0女 1男)
        public int age;//实际年龄
        public int ageRange;//年龄段
        public string resultName;//证型
        public List<TherapyData> pointList;//穴位集合
        public List<TherapyData> therapyPosList_JinMo;//艾灸处方集合(金莫除艾配方)
        public List<TherapyData> therapyPosList_GuaSha;//刮痧处方集合
        public List<TherapyType.TherapyMachineType> turnList;//共用轮流表
        /// <summary>
        /// Kept apart from turnList, so the remaining steps can change while the shared order stays
        /// intact.
        /// </summary>
        public List<TherapyType.TherapyMachineType> curTurnList;//当前轮流表①[剩余温灸计时流程表]
        public TherapyType.TherapyShowModel therapyShowModel;//艾灸展示类型
    }

    /**
     * 单点数据
     */
    public class TherapyData
    {
        //处方设置原始数据
        public string data_url;
        /// <summary>
        /// The data_* fields hold the prescription setup source; the therapy_* fields hold what is
        /// shown.
        /// </summary>
        public string data_img;
        //处方展示数据
        public string therapy_url;
        public string therapy_img;
        //共享数据
        public string data_name;//除艾点名称
        public int therapy_time;//灸除时长
        public int jinmo_type;//金莫用那部位
    }

    /**
     * 除艾二维码表
     */
    public class TherapyQRCode
    {
        public int ageRange;//年龄段
        public List<string> pointIdList;//除艾穴位列表
        public List<int> jinmoLocationList;//金莫部位集合
        public List<int> guashaLocationList;//刮痧部位集合
        public string name;//姓名
        public string resultName;//证型
        public int sex;//性别(0女 1男)
        /// <summary>
        /// Measured in seconds, e.g. 300 is five minutes.
        /// </summary>
        public int timePoint;//计时时长(单位：秒)

    }
}
