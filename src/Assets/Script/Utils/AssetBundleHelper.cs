/*
 * Holds the names of data bundles and builds the URI from which a bundle is loaded on Android.
 */
using UnityEngine;
///管理数据存储在assetbundles中的类
namespace Assets.Script.Utils
{
    public class AssetBundleHelper
    {
        //所有穴位基础数据
        public const string POINT_DATA = "point_data";
        //所有穴位基础数据（未删除）
        public const string POINT_DATA_ALL = "point_data_all";
        //穴位分组信息
        public const string POINT_GROUP = "point_group";
        //经络信息
        public const string MERIDIAN_DATA = "meridian_data";

        //疾病库01
        public const string DISEASE_LIBRARY_01 = "disease_library_01";
        //疾病库02
        public const string DISEASE_LIBRARY_02 = "disease_library_02";
        //疾病库03
        public const string DISEASE_LIBRARY_03 = "disease_library_03";

        /// <summary> 获取assetbundle路径uri 用于着色器绑定 </summary>
        public static string GetAssetsBundlesPath(string name)
        {
            return "jar:file://" + Application.dataPath + "!/assets/Android/" + name;
        }
    }
}
