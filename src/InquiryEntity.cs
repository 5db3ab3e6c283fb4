/*
 * Groups the data shapes used by the inquiry flow: inquiry and patient records, questions with
 * answers, face detection results and health file records. Most are plain field holders.
 * InquiryInfo creates its PatientInfo on first request, and Question keeps picked answer IDs in
 * resultList.
 */
using System.Collections.Generic;
using LitJson;

public class InquiryEntity
{
    //问诊信息
    public class InquiryInfo
    {
        /// <summary>
        /// This field is private; read it through GetPatientInfo, which creates it on first use so
        /// the result is never null.
        /// </summary>
        private PatientInfo patientInfo;
        public InquiryType inquiryType;       //人体类型(成人=0 儿童 1)
        public long reportId;                 //评估ID(提交问诊时由服务器下发)
        public int sickId;                    //疾病Id
        public string cnName; //八大体质名称 中文
        public string enName; //八大体质名称 英文
        public long faceId;   //人脸ID
        public long tongueId; //舌象ID
        public long pulseId;  //脉象ID

        public PatientInfo GetPatientInfo()
        {
            if (patientInfo == null)
            {
                patientInfo = new PatientInfo();
            }
            return patientInfo;
        }

    }

    //患者信息
    public class PatientInfo
    {
        public long accountId;         //用户ID
        public long id;                //患者Id
        public string name = string.Empty;            //姓名
        public string phone = string.Empty;           //联系方式
        public int sex;                //性别 0女1男
        public int age;                //年龄 岁
        public int ageType;            //年龄类型 
    }

    //答题
    public class Question
    {
        public int id;  //题目ID
        public string title;//题目
        public List<Answer> item;//选项
        /// <summary>
        /// result starts at -1 until set. resultList starts empty rather than null, so CheckIdExist
        /// works on a new Question.
        /// </summary>
        public int result = -1;//答案
        public List<int> resultList = new List<int>();
        public int isMultipleChoice;//是否多选(1是,0否)

        /**
       * 检查选中的ID是否已经存在
       */
        public bool CheckIdExist(int id)
        {
            // This is a linear scan that stops at the first match; an empty list returns false.
            for (int i = 0; i < resultList.Count; i++)
            {
                int tempid = resultList[i];
                if (id == tempid)
                {
                    return true;
                }
            }
            return false;
        }
    }

    //预问题
    public class PreQuestion
    {
        public int id;
        public string name1;
        public string name2;
        public int sex;
        public int age;
    }

    //问诊结果
    public class InquiryResult
    {
        public int level;
        public string name;
    }

    //人脸检测
    public class FaceDetect
    {
        public long id;//人脸ID
        public JsonData faceData;//人脸json数据
        public JsonData faceDesc;//人脸描述
        public List<string> imgFace = new List<string>();//图片列表
    }

    public class Answer
    {
        public string subject; //答案
        public int id;
    }

    //家庭成员健康档案信息
    public class HealthFileInfo
    {
        public int id;                    //评估id
        public long time;         //检测时间
        public int sex;                      //性别(0女 1男)
        /// <summary>
        /// Here age is an age band that defaults to 1, not a count of years as in PatientInfo.age.
        /// </summary>
        public int age = 1;                     //年龄段(0婴幼儿 1儿童 2青少年 3成年 4老年)
        public int level;                    //是否养生(0养生 1篮 2红 3黑)
        /// <summary>
        /// These lists, imgFace and nameScoreList start null, unlike the pre-built lists in
        /// FaceDetect and the file-list holders, so reading one before it is assigned gives null.
        /// </summary>
        public List<string> nameListCh;        //证型列表中文
        public List<string> nameListEn;        //证型列表英文
        public List<string> pointIdList;           //图片ID列表
        public string desc;               //描述
        //问诊提交所用参数
        public List<string> imgFace;      //人脸图片
        public string openId = string.Empty;
        public int illnessId;
        public int paySource;
        public int assistantNo;
        //历史记录坐标打分
        public List<int> nameScoreList;//坐标打分
        public ReportExtendResult reportExtend;
    }

    public class ReportExtendResult
    {
        public List<int> answerIdList;
        public string tongueDes;
        public List<string> imgTongue;
    }

    public class ClientUserHealthFileInfo
    {
        public string openId;
        /// <summary>
        /// HealthFileList starts as an empty list in both holders, so entries can be added to a new
        /// holder straight away.
        /// </summary>
        public List<HealthFileInfo> HealthFileList = new List<HealthFileInfo>();
    }

    public class UserHealthFileInfo
    {
        public int RoleId;
        public List<HealthFileInfo> HealthFileList = new List<HealthFileInfo>();
    }
}
