/*
 * Drives what is shown on the current body model: child massage trigger points, meridians,
 * acupoints, report points and pain regions. Each of these is found by its path under
 * GetCurModel() and switched active or inactive. Show requests that need a pose compare a target
 * animation id with FrGetPreviousPhase and FrGetCurrentPhase. They then either show the items at
 * once or store the target in readyAction and request phase 1 first. When an animation stops,
 * DoAnimationStopExtra shows the pending massage or the queued points, so curChildMassage and
 * currentShowPoint carry state from a request to that callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class ModelController : ModelControllerScript {
    /// <summary>
    /// Massage item whose trigger point should appear on the child model. ShowMassageData sets it,
    /// ShowMassage reads it, and HideChildMassage, HideAllMassage and model switches clear it.
    /// </summary>
    private MassageDetailItem curChildMassage = null;
    /// <summary>
    /// Pain item whose regions are currently shown, kept so ShowPainAnimation and ClearPainPart can
    /// hide those regions later.
    /// </summary>
    private ModelPainItem curModelPainItem = null;
    /// <summary>
    /// Transform paths of meridians to activate or deactivate; ShowMeridian fills it and
    /// HideMeridian empties it.
    /// </summary>
    List<string> currentShowMeridian = new List<string>();
    /// <summary>
    /// Points waiting to be shown or already shown; ShowCurPoints walks this list and HideCurPoints
    /// empties it.
    /// </summary>
    List<PointData> currentShowPoint = new List<PointData>();
    List<float> currentShowMeridianLoop = new List<float>();

    /// <summary>
    /// Runs the deferred display once the animation stops: the child model shows the pending
    /// massage point, and other models show the queued acupoints.
    /// </summary>
    protected override void DoAnimationStopExtra () {
        base.DoAnimationStopExtra ();
        if (curModelType == GlobalInfo.ModelType.CHILD) {
            // 显示晚发
            ShowMassage ();
        } else {
            ShowCurPoints ();
        }
    }

    /// <summary>
    /// Hides points and drops queued points and the pending massage, so a later stop callback shows
    /// nothing left over from the previous model.
    /// </summary>
    protected override void SwitchModelExtra () {
        base.SwitchModelExtra ();
        HideAllPoints ();

        currentShowPoint.Clear ();
        curChildMassage = null;
    }

    // 显示晚发数据
    public void ShowMassageData (MassageDetailItem massageItem) {
        curChildMassage = massageItem;
        // If the previous phase already equals the massage's animation id, HandleAction is not
        // called and the trigger point is shown here instead of in DoAnimationStopExtra.
        if (FrGetPreviousPhase () == curChildMassage.animation_id) {
            // 切换相同动画
            ShowMassage ();
            DebugUtils.Log ("同一个动作");
        } else {
            // 开始动画
            if (FrGetCurrentPhase () != 1) {
                readyAction = curChildMassage.animation_id;
                HandleAction (1);
            } else {
                HandleAction (curChildMassage.animation_id);
            }
        }
    }

    // 显示晚发数据
    public void ShowMassage () {
        if (curChildMassage == null) {
            return;
        }
        // The click script, collider and event trigger are added only when missing, so repeated
        // calls on the same trigger point reuse the same components.
        GameObject curModelGameObject = GetCurModel ().transform.Find (curChildMassage.trigger_point).gameObject;

        MassageClickScript massageClickScript = curModelGameObject.GetComponent<MassageClickScript> ();
        if (massageClickScript == null) {
            massageClickScript = curModelGameObject.AddComponent<MassageClickScript> ();
        }
        massageClickScript.SetMassage (curChildMassage);

        BoxCollider collider = curModelGameObject.GetComponent<BoxCollider> ();
        if (collider == null) {
            collider = curModelGameObject.AddComponent<BoxCollider> ();
        }
        EventTrigger eventTrigger = curModelGameObject.GetComponent<EventTrigger> ();
        if (eventTrigger == null) {
            eventTrigger = curModelGameObject.AddComponent<EventTrigger> ();
        }
        // Replacing the trigger list drops listeners from earlier calls, so a click calls
        // OnClickCard once, through the script bound to the current item.
        eventTrigger.triggers = new System.Collections.Generic.List<EventTrigger.Entry> ();
        EventTrigger.Entry clickTrigger = new EventTrigger.Entry ();

        clickTrigger.eventID = EventTriggerType.PointerClick;
        UnityEngine.Events.UnityAction<BaseEventData> onPointClick = new UnityEngine.Events.UnityAction<BaseEventData> (massageClickScript.OnClickCard);
        clickTrigger.callback.AddListener (onPointClick);

        eventTrigger.triggers.Add (clickTrigger);
        curModelGameObject.SetActive (true);
    }

    public void HideChildMassage () {
        if (curChildMassage == null) {
            return;
        }
        // Hides only the current item's trigger point; a path not found under the model is
        // ignored, but the item is cleared either way.
        Transform trans = GetCurModel ().transform.Find (curChildMassage.trigger_point);
        if (trans != null) {
            GameObject go = trans.gameObject;
            go.SetActive (false);
        }

        curChildMassage = null;
    }

    public void HideAllMassage () {
        curChildMassage = null;

        // Hides every massage trigger point known to MassageDetailManager, not only the current
        // one, and logs a warning for paths the current model lacks.
        MassageDetailItem[] list = PXSingleton<MassageDetailManager>.Instance.GetAllItem ();
        for (int i = 0; i < list.Length; i++) {
            Transform trans = GetCurModel ().transform.Find (list[i].trigger_point);
            if (trans != null) {
                GameObject go = trans.gameObject;
                go.SetActive (false);
            } else {
                Debug.LogWarning ("list[i].trigger_point ==" + list[i].trigger_point + list[i].Id);
            }
        }
    }

    /// <summary>
    /// Animation id 99 follows the same rule as the other requests: it is requested directly from
    /// phase 1, otherwise stored in readyAction behind a request for phase 1.
    /// </summary>
    public void ShowMeridianAnimation () {
        if (FrGetCurrentPhase () == 1) {
            HandleAction (99);
        } else {
            readyAction = 99;
            HandleAction (1);
        }
    }

    /// <summary>
    /// Names are appended, not replaced, so meridians from earlier calls stay listed until
    /// HideMeridian. Hair is hidden when the data asks to hide the head, and activation waits
    /// delayTime seconds.
    /// </summary>
    public void ShowMeridian (MeridianData data, float delayTime = 0) {
        for (int i = 0; i < data.GetMeridianNameArray ().Count; i++) {
            currentShowMeridian.Add (data.GetMeridianNameArray () [i]);
        }
        if (data.isHideHead ()) {
            ShowHair (false);
        }

        StartCoroutine (ShowMeridianAction (delayTime));
    }

    public void HideMeridian () {
        foreach (string id in currentShowMeridian) {
            Transform trans = GetCurModel ().transform.Find (id);
            if (trans == null) {
                continue;
            }
            GameObject go = trans.gameObject;
            go.SetActive (false);
        }

        currentShowMeridian.Clear ();
    }

    /// <summary>
    /// After the wait, each listed meridian found on the model is passed to
    /// scaleAndRotate.SetMeridian and activated; paths that are not found are skipped.
    /// </summary>
    IEnumerator ShowMeridianAction (float loopTime) {
        yield return new WaitForSeconds (loopTime);
        for (int i = 0; i < currentShowMeridian.Count; i++) {
            Transform trans = GetCurModel ().transform.Find (currentShowMeridian[i]);
            if (trans == null) {
                continue;
            }
            GameObject go = trans.gameObject;

            //找到本身，开启发光
            GetCurModel ().scaleAndRotate.SetMeridian (go.transform);

            go.SetActive (true);
        }
    }

    // 显示头发
    public void ShowHair (bool isShow) {
        // Only the hair's children and grandchildren change layer, to 8 when shown and 10 when
        // hidden; the hair root keeps its own layer.
        if (GetCurModel ().hair == null) {
            return;
        }
        foreach (Transform item in GetCurModel ().hair.transform) {
            item.gameObject.layer = isShow ? 8 : 10;
            foreach (Transform t in item.transform) {
                t.gameObject.layer = isShow ? 8 : 10;
            }
        }
    }

    //显示动画点
    public void ShowPointAnimation (PointData pointData, PointDataGroup pointDataGroup, bool isShow, float delayTime = 0.1f) {
        StartCoroutine (ShowPointAnimationDelay (pointData, pointDataGroup, isShow, delayTime));
    }

    IEnumerator ShowPointAnimationDelay (PointData pointData, PointDataGroup pointDataGroup, bool isShow, float delayTime) {
        yield return new WaitForSeconds (delayTime);

        int animation_id = -1;
        // 一个group中的动作id
        if (pointData != null) {
            if (isShow) {
                currentShowPoint.Add (pointData);
            }
            animation_id = pointData.Animation_id;
        } else {
            if (isShow) {
                currentShowPoint = pointDataGroup.GetPointDataArray ();
            }
            animation_id = pointDataGroup.animation_id;
        }

        // When the previous phase already matches, the queued points are shown here rather than
        // left to DoAnimationStopExtra.
        if (FrGetPreviousPhase () == animation_id) {
            // 切换相同动画
            if (isShow) {
                ShowCurPoints ();
            }
        } else {
            // 开始动画
            if (FrGetCurrentPhase () != 1) {
                DebugUtils.Log ("ready");
                readyAction = animation_id;
                HandleAction (1);
            } else {
                HandleAction (animation_id);
            }
        }
    }

    // 去除取消点
    public void HideAllPoints () {
        // Hides the node of every ModelBase entry, using Full_path on the male model and
        // NV_Full_path on the female model; other model types are left as they are, and entries
        // absent from the model are skipped.
        ModelBase[] list = PXSingleton<ModelBaseManager>.Instance.GetAllItem ();
        if (curModelType == GlobalInfo.ModelType.MAN) {
            for (int j = 0; j < list.Length; j++) {
                Transform t = GetCurModel ().transform.Find (list[j].Full_path);
                if (t == null) {
                    continue;
                }
                GameObject go = GetCurModel ().transform.Find (list[j].Full_path).gameObject;
                if (go != null) {
                    go.SetActive (false);
                }
            }
        } else if (curModelType == GlobalInfo.ModelType.WOMAN) {
            for (int j = 0; j < list.Length; j++) {
                Transform t = GetCurModel ().transform.Find (list[j].NV_Full_path);
                if (t == null) {
                    continue;
                }
                GameObject go = GetCurModel ().transform.Find (list[j].NV_Full_path).gameObject;
                if (go != null) {
                    go.SetActive (false);
                }
            }
        }
    }

    // 显示点
    public void ShowPoints (List<PointData> points, float loopTime = 0) {
        // Only ids present in App's pointsDc are queued, and the PointData stored there is queued
        // rather than the passed object.
        for (int i = 0; i < points.Count; i++) {
            if (App.getInstance ().pointsDc.ContainsKey (points[i].id)) {
                currentShowPoint.Add (App.getInstance ().pointsDc[points[i].id]);
            }
        }

        StartCoroutine (ShowPointsAction (points, loopTime));
    }

    IEnumerator ShowPointsAction (List<PointData> points, float loopTime) {
        yield return new WaitForSeconds (loopTime);
        ShowCurPoints ();
    }

    // 显示点
    public void ShowCurPoints () {
        // Each queued point activates its node, chosen by Full_path or NV_Full_path by model type,
        // and moves it to layer 8. It also gets a new Prefab/effect instance at its origin, scaled
        // to 0.02, with a PointClickScript bound to the point. Calling again adds another effect
        // to each point.
        foreach (PointData item in currentShowPoint) {
            string pathname = string.Empty;
            if (curModelType == GlobalInfo.ModelType.MAN) {
                pathname = item.Full_path;
            } else if (curModelType == GlobalInfo.ModelType.WOMAN) {
                pathname = item.NV_Full_path;
            }
            GameObject go = GetCurModel ().transform.Find (pathname).gameObject;
            go.SetActive (true);
            go.layer = 8;

            GameObject btnObj = Resources.Load ("Prefab/effect") as GameObject;
            btnObj = GameObject.Instantiate (btnObj);
            btnObj.transform.SetParent (go.transform);
            btnObj.transform.localScale = new Vector3 (.02f, .02f, .02f);
            btnObj.transform.localPosition = Vector3.zero;

            PointClickScript pointClickScript = btnObj.GetComponent<PointClickScript> ();
            pointClickScript.SetPoint (item);
            btnObj.SetActive (true);
        }
    }

    // 去除当前点
    public void HideCurPoints () {
        foreach (PointData point in currentShowPoint) {
            // Looks the point up by id across the scene, hides it, returns it to layer 10 and
            // destroys its children, which removes the effect instances that ShowCurPoints
            // attached.
            GameObject go = GameObject.Find (point.id);

            if (go == null)
                continue;

            go.SetActive (false);

            go.layer = 10;

            for (int i = 0; i < go.transform.childCount; i++) {
                GameObject.Destroy (go.transform.GetChild (i).gameObject);
            }
        }
        currentShowPoint.Clear ();
    }

    // 报告农点显示
    public void ShowReportPoints (ReportPointData point, float delayTime = 0) {
        StartCoroutine (ShowReportPointsAction (point, delayTime));
    }

    public void HideReportPoints (ReportPointData reportPointData) {
        // Unlike HideCurPoints, the node stays active; only its layer goes to 10 and its effect
        // children are destroyed.
        GameObject go = GameObject.Find (reportPointData.pointData.id);
        if (go != null) {
            go.layer = 10;
            for (int i = 0; i < go.transform.childCount; i++) {
                GameObject.Destroy (go.transform.GetChild (i).gameObject);
            }
        }
    }

    IEnumerator ShowReportPointsAction (ReportPointData point, float loopTime) {
        yield return new WaitForSeconds (loopTime);
        string pointPath = string.Empty;
        if (curModelType == GlobalInfo.ModelType.MAN) {
            pointPath = point.pointData.Full_path;
        } else if (curModelType == GlobalInfo.ModelType.WOMAN) {
            pointPath = point.pointData.NV_Full_path;
        }
        GameObject target = GetCurModel ().transform.Find (pointPath).gameObject;

        target.SetActive (true);
        target.layer = 8;

        GameObject btnObj = null;
        // Each pointType from 1 to 6 has its own effect prefab under pointEffect; the instance is
        // then placed and bound the same way as in ShowCurPoints.
        switch (point.pointType) {
            case 1:
                btnObj = Resources.Load ("pointEffect/Effect_jin") as GameObject;
                break;
            case 2:
                btnObj = Resources.Load ("pointEffect/Effect_mu") as GameObject;
                break;
            case 3:
                btnObj = Resources.Load ("pointEffect/Effect_shui") as GameObject;
                break;
            case 4:
                btnObj = Resources.Load ("pointEffect/Effect_huo") as GameObject;
                break;
            case 5:
                btnObj = Resources.Load ("pointEffect/Effect_tu") as GameObject;
                break;
            case 6:
                btnObj = Resources.Load ("pointEffect/Effect_common") as GameObject;
                break;
        }
        btnObj = GameObject.Instantiate (btnObj);
        btnObj.transform.SetParent (target.transform);

        btnObj.transform.localScale = new Vector3 (.02f, .02f, .02f);
        btnObj.transform.localPosition = Vector3.zero;
        PointClickScript pointClickScript = btnObj.GetComponent<PointClickScript> ();
        pointClickScript.SetPoint (point.pointData);
        btnObj.SetActive (true);
    }

    //显示疼痛部分动画
    public void ShowPainAnimation (ModelPainItem modelPainItem) {
        // The previous item's regions are hidden before the new item's regions are shown, so one
        // pain item's regions are visible at a time.
        if (curModelPainItem != null) {
            SetPainPartShow (false, curModelPainItem);
        }
        curModelPainItem = modelPainItem;
        SetPainPartShow (true, curModelPainItem);

        // The female animation id is used whatever the model type; if it already matches the
        // previous phase, the regions stay shown and no animation is requested.
        if (FrGetPreviousPhase () == modelPainItem.Woman_animation_id) {
            return;
        }

        if (FrGetCurrentPhase () != 1) {
            readyAction = curModelPainItem.Woman_animation_id;
            HandleAction (1);
        } else {
            HandleAction (curModelPainItem.Woman_animation_id);
        }
    }

    //显示或隐藏疼痛部分
    public void SetPainPartShow (bool Show, ModelPainItem modelPainItem) {
        // TableHelp turns Woman_Painshow into a list of node paths under the current model, and
        // each node is set to the requested state.
        List<string> modelArray = TableHelp.GetStringArray (modelPainItem.Woman_Painshow);
        for (int i = 0; i < modelArray.Count; i++) {
            GameObject go = GetCurModel ().transform.Find (modelArray[i]).gameObject;
            go.SetActive (Show);
        }
    }

    //清除疼痛部位的显示
    public void ClearPainPart () {
        // Hides the stored item's regions and forgets the item; nothing happens when no pain item
        // is shown.
        if (curModelPainItem != null) {
            SetPainPartShow (false, curModelPainItem);
            curModelPainItem = null;
        }
    }
}
