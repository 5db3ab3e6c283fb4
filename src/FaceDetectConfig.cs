/*
 * Maps each OrganType to a fixed mask panel alpha and a display name. Both lookups are plain
 * switches with a fallback for any unlisted value.
 */
using UnityEngine;
using LitJson;

public class FaceDetectConfig
{
    /** 获取遮罩面板透明度 */
    public static float GetPanelAlpha(OrganType type)
    {
        switch (type)
        {
            case OrganType.Shen:
                return 0.32f;
            case OrganType.Fei:
                return 0.23f;
            case OrganType.Gan:
                return 0.57f;
            case OrganType.Shengzhi:
                return 0.45f;
            case OrganType.DaChang:
                return 0.35f;
            case OrganType.XiaoChang:
                return 0.18f;
            case OrganType.Dan:
                return 0.23f;
            case OrganType.Wei:
                return 0.46f;
            case OrganType.Xin:
                return 0.6f;
            case OrganType.Pi:
                return 0.65f;
            // Unlisted types get 0.59, which none of the listed organs uses.
            default:
                return 0.59f;
        }
    }
    
    /** 获取器官名称 */
    public static string GetOrganName(OrganType type)
    {
        // These names repeat the ones DataItemScript.SetItemData assigns for the same types.
        switch (type)
        {
            case OrganType.Shen:
                return "肾";
            case OrganType.Fei:
                return "肺";
            case OrganType.Gan:
                return "肝";
            case OrganType.Shengzhi:
                return "生殖";
            case OrganType.DaChang:
                return "大肠";
            case OrganType.XiaoChang:
                return "小肠";
            case OrganType.Dan:
                return "胆";
            case OrganType.Wei:
                return "胃";
            case OrganType.Xin:
                return "心";
            case OrganType.Pi:
                return "脾";
            default:
                // Unlisted types get the generic organ label.
                return "器官";
        }
    }


}
