/*
 * Wraps the exam-related HTTP endpoints in a singleton component that outlives scene loads, and
 * reports each result through callbacks that the caller supplies. Every public method follows the
 * same path. It builds a query dictionary (or takes a JSON string for the two POST calls), asks
 * HttpNetUtils for a request coroutine against a URL from HttpUtils.GetUrl, and starts that
 * coroutine on this component. The reply is mapped to ResponseS2C<T>. An error code of 0 hands
 * response.result to the success callback, any other code goes to HandleFailCallBack, and
 * network-level failures go to HandleNetErrorCallBack. The only state kept between calls is the
 * singleton reference.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// HandleFailCallBack, HandleNetErrorCallBack and JsonToObject are used below but not declared
/// here, so they come from HttpBaseManager. Because AddComponent and StartCoroutine are used on
/// this class, it must be a MonoBehaviour.
/// </summary>
public class HttpExamManager : HttpBaseManager
{
    /// <summary>
    /// 实例
    /// </summary>
    private static HttpExamManager _instance;
    /// <summary>
    /// Created lazily on first access rather than placed in a scene, so any caller can use Instance
    /// without setup.
    /// </summary>
    public static HttpExamManager Instance
    {
        get
        {
            // Unity overloads == for objects, so a destroyed component also compares equal to
            // null, and the next access builds a fresh GameObject and component.
            if (_instance == null)
            {
                GameObject gameObj = new GameObject("HttpExamManager");
                _instance = gameObj.AddComponent<HttpExamManager>();
                // Keeps the host GameObject alive across scene loads, so request coroutines
                // started on this component are not stopped by a scene change.
                GameObject.DontDestroyOnLoad(gameObj);
            }
            return _instance;
        }
    }

    /// <summary>
    /// 切换考试身份 type:身份 1=老师 2=学生 3=管理员 4=子管理
    /// </summary>
    public void RequestChangeExamIdentity(int type,int schoolId,SuccessCallBack<string> successCallBack, FailCallBack failCallBack)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("type", type);
        // schoolId is sent only for the student identity. For example, type 1 with schoolId 12
        // sends just type=1, so schoolId is ignored for every other type.
        if (type == 2)
        {
            dictionary.Add("schoolId", schoolId);
        }
        // The lambdas passed here are the completion handlers. They run only after the coroutine
        // started at the end of this method gets a reply, and result holds the raw response text.
        var coroutine = HttpNetUtils.Instance.AnsyGetRequest(HttpUtils.GetUrl(HttpUtils.GET_EXAM_IDENTITY),dictionary , (result) =>
        {
            // The response text is deserialized with LitJson into ResponseS2C<string>, whose error
            // code decides which callback fires.
            ResponseS2C<string> response = JsonMapper.ToObject<ResponseS2C<string>>(result);

            if (response.GetErrorCode() == 0)//返回code为0，则表示请求成功
            {
                // successCallBack is invoked directly without a null check, so callers must pass a
                // non-null delegate. The same holds in every method below.
                successCallBack(response.result);
            }
            else
            {
                //提示错误信息
                HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
            }

        }, (maintenance) =>
        {
            //处理网络访问失败
            HandleNetErrorCallBack(maintenance, failCallBack);
        });
        
        // Starting the coroutine on this persistent component is what actually drives the request.
        // Without this call no callback would ever fire.
        StartCoroutine(coroutine);
    }

    /// <summary>
    /// 拉取考点练习记录
    /// </summary>
    public void RequestRecordInfo(int pointId,int page,int pageSize, SuccessCallBack<DataBaseManager.ExamedRecord> successCallBack, FailCallBack failCallBack)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("pointId", pointId);
        dictionary.Add("page", page);
        // The page size is sent under the key num, not pageSize, matching GetPersonRankList.
        dictionary.Add("num", pageSize);

        var coroutine = HttpNetUtils.Instance.AnsyGetRequest(HttpUtils.GetUrl(HttpUtils.GET_EXAMED_RECORD), dictionary, (result) =>
        {
            // The result is typed as a single DataBaseManager.ExamedRecord for the requested page.
            ResponseS2C<DataBaseManager.ExamedRecord> response = JsonMapper.ToObject<ResponseS2C<DataBaseManager.ExamedRecord>>(result);

            if (response.GetErrorCode() == 0)//返回code为0，则表示请求成功
            {
                successCallBack(response.result);
            }
            else
            {
                //提示错误信息
                HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
            }

        }, (maintenance) =>
        {
            //处理网络访问失败
            HandleNetErrorCallBack(maintenance, failCallBack);
        });

        StartCoroutine(coroutine);
    }


    /// <summary>
    /// 分页拉取考点详情, type 查询类型 0全科目 1我的科目 name 关键字 sort 0正序 1倒序
    /// </summary>
    public void RequestExamedPoint(int type, int page,string name, int pageSize, int sort, SuccessCallBack<DataBaseManager.ExamedPoint> successCallBack, FailCallBack failCallBack)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        // type is added only when it is 0 or 1. Any other value, for example 2 or -1, leaves the
        // type key out of the query altogether.
        if (type == 0 || type == 1)
        {
            dictionary.Add("type", type);
        }

        dictionary.Add("page", page);
        // name is added exactly as given, so an empty or null keyword still occupies the name key.
        dictionary.Add("name", name);
        dictionary.Add("num", pageSize);
        // sort is passed through unchecked, and values other than 0 or 1 are sent as they are.
        dictionary.Add("sort", sort);

        var coroutine = HttpNetUtils.Instance.AnsyGetRequest(HttpUtils.GetUrl(HttpUtils.GET_EXAMED), dictionary, (result) =>
        {
            ResponseS2C<DataBaseManager.ExamedPoint> response = JsonMapper.ToObject<ResponseS2C<DataBaseManager.ExamedPoint>>(result);

            if (response.GetErrorCode() == 0)//返回code为0，则表示请求成功
            {
                successCallBack(response.result);
            }
            else
            {
                //提示错误信息
                HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
            }

        }, (maintenance) =>
        {
            //处理网络访问失败
            HandleNetErrorCallBack(maintenance, failCallBack);
        });

        StartCoroutine(coroutine);
    }

    /// <summary>
    /// 获取考点练习详情1所有数据（全科目与我的科目）
    /// </summary>
    public void GetExamedAllList(SuccessCallBack<List<int>> successCallBack, FailCallBack failCallBack)
    {
        // No parameter dictionary is passed (null), so this GET carries no query values of its
        // own.
        var coroutine = HttpNetUtils.Instance.AnsyGetRequest(HttpUtils.GetUrl(HttpUtils.GET_EXAMED_ALLPOINT), null, (result) =>
        {
            // The result is only a list of ints, parsed from the same ResponseS2C envelope as the
            // other calls.
            ResponseS2C<List<int>> response = JsonMapper.ToObject<ResponseS2C<List<int>>>(result);

            if (response.GetErrorCode() == 0)//返回code为0，则表示请求成功
            {
                successCallBack(response.result);
            }
            else
            {
                //提示错误信息
                HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
            }

        }, (maintenance) =>
        {
            //处理网络访问失败
            HandleNetErrorCallBack(maintenance, failCallBack);
        });

        StartCoroutine(coroutine);
    }




    /// <summary>
    /// 根据SP获取排除考点列表
    /// </summary>
    public void RequestRangePoint(SuccessCallBack<List<int>> successCallBack, FailCallBack failCallBack)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        // meridianId is read from stored preferences only when the study_meridian_id key exists.
        // Otherwise the dictionary stays empty and the request goes out without it.
        if (PreferUtils.HasKey("study_meridian_id"))
        {
            // The stored value is read as a string and sent unchanged, with no numeric conversion.
            string meridianId = PreferUtils.GetString("study_meridian_id");
            dictionary.Add("meridianId", meridianId);
        }

        var coroutine = HttpNetUtils.Instance.AnsyGetRequest(HttpUtils.GetUrl(HttpUtils.GET_EXAM_RANGEPOINT), dictionary, (result) =>
        {
            ResponseS2C<List<int>> response = JsonMapper.ToObject<ResponseS2C<List<int>>>(result);

            if (response.GetErrorCode() == 0)//返回code为0，则表示请求成功
            {
                successCallBack(response.result);
            }
            else
            {
                //提示错误信息
                HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
            }

        }, (maintenance) =>
        {
            //处理网络访问失败
            HandleNetErrorCallBack(maintenance, failCallBack);
        });

        StartCoroutine(coroutine);
    }


    /// <summary>
    /// 获取今日配额数据
    /// </summary>
    public void GetTodayScore(SuccessCallBack<DataBaseManager.ExamDaily> successCallBack, FailCallBack failCallBack)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        // type is fixed at 0 here, so callers cannot choose another type for this request.
        dictionary.Add("type", 0);

        var coroutine = HttpNetUtils.Instance.AnsyGetRequest(HttpUtils.GetUrl(HttpUtils.GET_EXAM_TODAY_TASK), dictionary, (result) =>
        {
            ResponseS2C<DataBaseManager.ExamDaily> response = JsonMapper.ToObject<ResponseS2C<DataBaseManager.ExamDaily>>(result);

            if (response.GetErrorCode() == 0)//返回code为0，则表示请求成功
            {
                successCallBack(response.result);
            }
            else
            {
                //提示错误信息
                HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
            }

        }, (maintenance) =>
        {
            //处理网络访问失败
            HandleNetErrorCallBack(maintenance, failCallBack);
        });

        StartCoroutine(coroutine);
    }

    /// <summary>
    /// 获取随机练习跳转指定考点传参数据
    /// </summary>
    public void RequestRandomCommit(string sendPara,SuccessCallBack<List<int>> successCallBack, FailCallBack failCallBack)
    {
        // This is a POST rather than a GET. sendPara must already be a JSON string built by the
        // caller, and it is sent as the body through PostJsonUrl.
        string url = HttpUtils.GetUrl(HttpUtils.POS_EXAM_RANDOM_SUBMIT);
        var coroutine = HttpNetUtils.Instance.PostJsonUrl(url, sendPara, (result) =>
        {
            // The POST replies are parsed with JsonToObject rather than the JsonMapper.ToObject
            // used by the GET methods, while the error-code check stays the same.
            ResponseS2C<List<int>> response = JsonToObject<ResponseS2C<List<int>>>(result);

            if (response.GetErrorCode() == 0)//返回code为0，则表示请求成功
            {
                successCallBack(response.result);
            }
            else
            {
                //提示错误信息
                HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
            }

        }, (maintenance) =>
        {
            //处理网络访问失败
            HandleNetErrorCallBack(maintenance, failCallBack);
        });

        StartCoroutine(coroutine);
    }

    /// <summary>
    /// 获取随机练习中提交答题卡后传参数据（计算正确率等数据）
    /// </summary>
    public void RequestQuestionCommit(string sendPara, SuccessCallBack<List<int>> successCallBack, FailCallBack failCallBack)
    {   
        // Same shape as RequestRandomCommit, but it targets the answer-sheet submit endpoint. Its
        // result is also typed as a list of ints.
        string url = HttpUtils.GetUrl(HttpUtils.POS_EXAM_QUES_SUBMIT);
        var coroutine = HttpNetUtils.Instance.PostJsonUrl(url, sendPara, (result) =>
        {
            ResponseS2C<List<int>> response = JsonToObject<ResponseS2C<List<int>>>(result);

            if (response.GetErrorCode() == 0)//返回code为0，则表示请求成功
            {
                successCallBack(response.result);
            }
            else
            {
                //提示错误信息
                HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
            }

        }, (maintenance) =>
        {
            //处理网络访问失败
            HandleNetErrorCallBack(maintenance, failCallBack);
        });

        StartCoroutine(coroutine);
    }

    /// <summary>
    /// 查询个人排行榜前三位
    /// </summary>
    public void GetPersonTopThree(SuccessCallBack<DataBaseManager.ExamPersonRank> successCallBack, FailCallBack failCallBack)
    {
        // No query parameters are sent. The result is a single DataBaseManager.ExamPersonRank
        // object rather than a list.
        var coroutine = HttpNetUtils.Instance.AnsyGetRequest(HttpUtils.GetUrl(HttpUtils.GET_PERSON_RANK_TOP_THREE), null, (result) =>
        {
            ResponseS2C<DataBaseManager.ExamPersonRank> response = JsonMapper.ToObject<ResponseS2C<DataBaseManager.ExamPersonRank>>(result);

            if (response.GetErrorCode() == 0)//返回code为0，则表示请求成功
            {
                successCallBack(response.result);
            }
            else
            {
                //提示错误信息
                HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
            }

        }, (maintenance) =>
        {
            //处理网络访问失败
            HandleNetErrorCallBack(maintenance, failCallBack);
        });

        StartCoroutine(coroutine);
    }

    /// <summary>
    /// 查询个人排行榜列表
    /// </summary>
    public void GetPersonRankList(int page,int size,SuccessCallBack<List<DataBaseManager.RankInfo>> successCallBack, FailCallBack failCallBack)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("page", page);
        // The page size goes under num. For example, page 2 with size 20 sends page=2 and num=20.
        dictionary.Add("num", size);

        var coroutine = HttpNetUtils.Instance.AnsyGetRequest(HttpUtils.GetUrl(HttpUtils.GET_PERSON_RANK), dictionary, (result) =>
        {
            // Unlike the top-three call, the result is a list of DataBaseManager.RankInfo entries.
            ResponseS2C<List<DataBaseManager.RankInfo>> response = JsonMapper.ToObject<ResponseS2C<List<DataBaseManager.RankInfo>>>(result);

            if (response.GetErrorCode() == 0)//返回code为0，则表示请求成功
            {
                successCallBack(response.result);
            }
            else
            {
                //提示错误信息
                HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
            }

        }, (maintenance) =>
        {
            //处理网络访问失败
            HandleNetErrorCallBack(maintenance, failCallBack);
        });

        StartCoroutine(coroutine);
    }

    /// <summary>
    /// 查询学校排行榜列表
    /// </summary>
    public void GetSchoolRankList(SuccessCallBack<DataBaseManager.ExamSchoolRank> successCallBack, FailCallBack failCallBack)
    {
        // Sends no parameters and expects one DataBaseManager.ExamSchoolRank object.
        var coroutine = HttpNetUtils.Instance.AnsyGetRequest(HttpUtils.GetUrl(HttpUtils.GET_SCHOOL_RANK), null, (result) =>
        {
            ResponseS2C<DataBaseManager.ExamSchoolRank> response = JsonMapper.ToObject<ResponseS2C<DataBaseManager.ExamSchoolRank>>(result);

            if (response.GetErrorCode() == 0)//返回code为0，则表示请求成功
            {
                successCallBack(response.result);
            }
            else
            {
                //提示错误信息
                HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
            }

        }, (maintenance) =>
        {
            //处理网络访问失败
            HandleNetErrorCallBack(maintenance, failCallBack);
        });

        StartCoroutine(coroutine);
    }


    /// <summary>
    /// 拉取指定考试任务
    /// </summary>
    public void RequestTask(SuccessCallBack<DataBaseManager.ExamTaskInfo> successCallBack, FailCallBack failCallBack)
    {
        // Sends no parameters, so the endpoint alone decides which task comes back as
        // DataBaseManager.ExamTaskInfo.
        var coroutine = HttpNetUtils.Instance.AnsyGetRequest(HttpUtils.GetUrl(HttpUtils.GET_EXAM_TASK), null, (result) =>
        {
            ResponseS2C<DataBaseManager.ExamTaskInfo> response = JsonMapper.ToObject<ResponseS2C<DataBaseManager.ExamTaskInfo>>(result);

            if (response.GetErrorCode() == 0)//返回code为0，则表示请求成功
            {
                successCallBack(response.result);
            }
            else
            {
                //提示错误信息
                HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
            }

        }, (maintenance) =>
        {
            //处理网络访问失败
            HandleNetErrorCallBack(maintenance, failCallBack);
        });

        StartCoroutine(coroutine);
    }

    /// <summary>
    /// 拉取考试学校列表
    /// </summary>
    public void RequestExamSchoolList(SuccessCallBack<List<ExamEntity.ExamSchool>> successCallBack, FailCallBack failCallBack)
    {
        // Sends no parameters. The result type comes from ExamEntity rather than DataBaseManager,
        // unlike the other calls here.
        var coroutine = HttpNetUtils.Instance.AnsyGetRequest(HttpUtils.GetUrl(HttpUtils.GET_EXAM_SCHOOL_LIST), null, (result) =>
        {
            ResponseS2C<List<ExamEntity.ExamSchool>> response = JsonMapper.ToObject<ResponseS2C<List<ExamEntity.ExamSchool>>>(result);

            if (response.GetErrorCode() == 0)//返回code为0，则表示请求成功
            {
                successCallBack(response.result);
            }
            else
            {
                //提示错误信息
                HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
            }

        }, (maintenance) =>
        {
            //处理网络访问失败
            HandleNetErrorCallBack(maintenance, failCallBack);
        });

        // As in every method here, the coroutine runs on this singleton's GameObject, so it keeps
        // running when the calling object is destroyed, and the callbacks may then fire on a
        // caller that no longer exists.
        StartCoroutine(coroutine);
    }
}
