using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// What the root of the scenes "login" and "main" carries. In "login" it loads the data tables,
/// syncs the server's time, config, version and module keys, then logs in; in "main" it builds
/// the figure and opens the main screen.
/// </summary>
public class GameStart : MonoBehaviour
{
    void Start()
    {
        if (SceneManager.GetActiveScene().name == "main")
        {
            BuildFigure();
            ErrorCodeUtils.Instance.InitToMain();
        }
        else
        {
            App.getInstance();
            SyncServer();
        }
    }

    private void SyncServer()
    {
        UILoading.Display();
        HttpLoginManager.Instance.RequestTimeCheck(delegate (long time)
        {
            HttpLoginManager.Instance.RequestConfigInfo(delegate (ConfigInfo config)
            {
                GlobalInfo.Instance.configInfo = config;
                HttpLoginManager.Instance.RequestCheckVersion(delegate (CheckVersion version)
                {
                    HttpLoginManager.Instance.RequestModuleKey(delegate (string result)
                    {
                        UILoading.Hide();
                        LoginHelper.Instance.InitLoginInfo();
                    }, SyncFail);
                }, SyncFail);
            }, SyncFail);
        }, SyncFail);
    }

    private void SyncFail(int errorCode, string errorMsg)
    {
        UILoading.Hide();
        UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
        UIMsgDialog.OnClickOkAction += SyncServer;
    }

    /// <summary>
    /// The figure: a ModelController with a model per model type, showing the one the user chose.
    /// </summary>
    private void BuildFigure()
    {
        GameObject figure = Instantiate(Resources.Load("Model/ModelController") as GameObject);
        figure.tag = "modelController";
        ModelController controller = figure.GetComponent<ModelController>();
        foreach (ModelInfo blank in controller.modelList)
        {
            Destroy(blank.gameObject);
        }
        controller.modelList = new List<ModelInfo>();
        foreach (GlobalInfo.ModelType type in Enum.GetValues(typeof(GlobalInfo.ModelType)))
        {
            GameObject model = Instantiate(Resources.Load("Model/" + type) as GameObject, figure.transform, false);
            ModelInfo info = model.GetComponent<ModelInfo>();
            info.modelType = type;
            controller.modelList.Add(info);
        }
        controller.SwitchModel(controller.GetLocalModelType());
    }
}
