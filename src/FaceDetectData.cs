/*
 * Wraps one face detection result kept as raw JSON. Each question is answered by reading named
 * attribute fields on demand, with nothing parsed or cached up front.
 */
using UnityEngine;
using LitJson;

/**
 * 脸部识别数据
 */
public class FaceDetectData
{
    public JsonData landmark;               //关键点数据
    public JsonData attributes;             //属性数据
    public FaceDetectRect face_rectangle;   //脸部矩形数据
    public string face_token;               //返回唯一标识

    //获取坐标
    public Point GetPoint(string key)
    {
        // The landmark entry is turned back into JSON text and mapped onto Point, so Point
        // receives its fields by name.
        string str = landmark[key].ToJson();
        return JsonMapper.ToObject<Point>(str);
    }

    //获取关键点的长度
    public int GetPointsCount()
    {
        return landmark.Count;
    }

    //判定图片质量是否OK
    public bool IsQualityOk()
    {
        JsonData facequality = attributes["facequality"];
        float threshold = float.Parse(facequality["threshold"].ToString());
        float value = float.Parse(facequality["value"].ToString());
        // Equal values pass: a value of 70 against a threshold of 70 returns true.
        return value >= threshold;
    }

    //获得是否是女性
    public bool IsFemale()
    {
        JsonData gender = attributes["gender"];
        string sex = gender["value"].ToString();
        // Any gender value other than exactly "Male" counts as female.
        return !sex.Equals("Male");
    }

    //是否戴眼镜
    public bool IsGlass()
    {
        JsonData glass = attributes["glass"];
        string value = glass["value"].ToString();
        return !value.Equals("None");
    }

    public bool IsFullFace()
    {
        // Zero counts as valid; only a negative edge or size makes this false.
        if (face_rectangle.width < 0 || face_rectangle.top < 0 || face_rectangle.height < 0 || face_rectangle.left < 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

}
