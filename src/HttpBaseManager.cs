/*
 * Base component for HTTP managers that parses JSON responses and routes failures. Parsing falls
 * back to an error response instead of throwing or returning null. Business error codes go to
 * ErrorCodeUtils first and reach the caller's FailCallBack only when left unhandled. Network
 * failures flagged as maintenance trigger a time-check request whose outcome decides which error
 * the caller sees.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HttpBaseManager : MonoBehaviour
{
	// 通用成功回调
	public delegate void SuccessCallBack<T>(T result);

	// 通用失败回调
	public delegate void FailCallBack(int errorCode, string errorMsg);

    // 将json解析为对象，解析失败时返回错误响应
    public T JsonToObject<T>(string json)
    {
        // A null parse result and a thrown exception both produce
        // ErrorCodeUtils.CreateJsonErrorResponse<T>(), so a parse failure comes back as an error
        // response rather than an exception.
        try
        {
            T result = JsonMapper.ToObject<T>(json);
            if (result == null)
            {
                result = ErrorCodeUtils.CreateJsonErrorResponse<T>();
            }
            return result;
        }
        catch(Exception e)
        {
            DebugUtils.Log(e.ToString());
            return ErrorCodeUtils.CreateJsonErrorResponse<T>();
        }
    }

	// 处理业务错误码
	protected void HandleFailCallBack(int errorCode, string errorMsg, FailCallBack failCallBack)
	{
		// 处理公共业务错误码
		bool hasHandleErrorCode = ErrorCodeUtils.Instance.HandleErrorCode(errorCode, errorMsg);
		// When the shared handler claims the code, failCallBack is never invoked, so the caller
		// gets no callback for that failure.
		if (hasHandleErrorCode)
		{
			return;
		}

		// 如果没有处理公共业务错误码，就走外部失败回调
		failCallBack.Invoke(errorCode, errorMsg);
	}

	// 检查后台维护
	public void RequestMaintenanceCheck(SuccessCallBack<long> successCallBack, FailCallBack failCallBack)
	{
		string url = HttpUtils.GetUrl(HttpUtils.TIME_CHECK);
		IEnumerator coroutine = HttpNetUtils.Instance.AnsyGetRequest(url, null, delegate (string result)
		{
			ResponseS2C<long> responseData = JsonToObject<ResponseS2C<long>>(result);
			if (responseData.GetErrorCode() == 0)
			{
				successCallBack(responseData.result);
			}
			else
			{
				HandleFailCallBack(responseData.GetErrorCode(), responseData.GetErrorMsg(), failCallBack);
			}
		}, delegate (bool maintenance)
		{
            //处理网络报错
            HandleNetErrorCallBack(maintenance, failCallBack);
		});
		StartCoroutine(coroutine);

    }

    protected void HandleNetErrorCallBack(bool maintenance,FailCallBack failCallBack)
    {
        if (maintenance)
        {
            // If the check succeeds, the caller gets the default error. If it fails, that error
            // passes through HandleFailCallBack and may be absorbed there, and a further
            // maintenance-flagged failure starts another check.
            RequestMaintenanceCheck((serverTime) =>
            {
                failCallBack(ErrorCodeUtils.CODE_DEFAULT, ErrorCodeUtils.ERROR_MSG_DEFAULT);
            }, (errorCode, errorMsg) =>
            {
                failCallBack(errorCode, errorMsg);
            });
        }
        else
        {
            failCallBack(ErrorCodeUtils.CODE_DEFAULT, ErrorCodeUtils.ERROR_MSG_DEFAULT);
        }
    }
}
