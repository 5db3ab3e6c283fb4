/*
 * Drives a set of character models through numbered phases of the inherited phase stack, and
 * builds and removes an AR view of the current model. When a phase starts, FrInit moves or rotates
 * the camera. FrUpdate runs each frame in the phase: it zooms the orthographic camera and watches
 * the Animator state to decide when to stop or move on. FrClose resets colliders, camera yaw or
 * the idle timer when a phase ends. HandleAction sets the Animator's "actionType" integer and then
 * enters the phase with the same number, so action numbers and phase numbers are shared. Every
 * helper reaches the active model through GetCurModel, which depends on curModelType.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.XR.iOS;

/// <summary>
/// Subclasses can add behaviour through the DoAnimationStopExtra and SwitchModelExtra hooks.
/// </summary>
public class ModelControllerScript : GameStateManager
{
    /// <summary>
    /// NONE means a turn tween is in progress: RotateModel sets it, the tween's completion callback
    /// replaces it, and IsTurnAround reports it.
    /// </summary>
    public enum ModelForward
    {
        NONE,
        FRONT,
        BACK
    }

    //相机
    public Camera renwuCamera;
    /// <summary>
    /// SwitchModel sets its colour from the current model's modelLightColor.
    /// </summary>
    public Light modelLight;

    public GameObject arParent;
    /// <summary>
    /// Root of the instantiated AR prefab, kept so that CloseAR can destroy it together with the
    /// model copy under it.
    /// </summary>
    private GameObject ARShowItem;
    [HideInInspector]
    public bool isSet = false;
    /// <summary>
    /// Child of the AR item named "HitCubeParent"; the model copy is parented under it, and the
    /// hit-test component is given it as the transform to move.
    /// </summary>
    private GameObject HitCubeParent;

    /// <summary>
    /// These values are written under the "role_sex" preference by SwitchModel and matched again by
    /// GetLocalModelType.
    /// </summary>
    private const string KEY_MAN = "man";
    private const string KEY_WOMAN = "woman";
    private const string KEY_OLD_DOC = "old_doc";

    /// <summary>
    /// Searched in order by modelType. GetCurModel returns the first match, while ShowCurModel
    /// activates every match.
    /// </summary>
    public List<ModelInfo> modelList;

    /// <summary>
    /// Action queued to run once the phase 1 zoom-out finishes; 1 means nothing is queued.
    /// TranslateBasic runs the queued action and then sets this back to 1.
    /// </summary>
    public int readyAction = 1;

    /// <summary>
    /// Idle gating: the timer runs only in GS_WAIT after phase 1 and grows at 1.5 times real time.
    /// When it reaches 60, which is about 40 seconds, a random idle action plays; initAnimation and
    /// leaving phases 18–20 reset it to zero.
    /// </summary>
    private bool allowDaiJi = true;
    private float daijiTimer = 0f;

    protected GlobalInfo.ModelType curModelType = GlobalInfo.ModelType.MAN;
    private ModelForward curModelForward = ModelForward.FRONT;
    private AnimatorStateInfo animatorInfo;

    /// <summary>
    /// 获取当前的活动model
    /// </summary>
    /// <returns></returns>
    public ModelInfo GetCurModel()
    {
        // Returns null when no entry matches. Callers other than EnableModelColider use the result
        // directly, so modelList must hold an entry for curModelType.
        for (int i = 0; i < modelList.Count; i++)
        {
            if (curModelType == modelList[i].modelType)
                return modelList[i];
        }
        return null;
    }

    /// <summary>
    /// 刷新Model
    /// </summary>
    /// <param name="modelType"></param>
    private void ShowCurModel(GlobalInfo.ModelType modelType)
    {
        // Matches against the field curModelType, which SwitchModel assigns just before this call.
        for (int i = 0; i < modelList.Count; i++)
        {
            if (curModelType == modelList[i].modelType)
                modelList[i].Show(true);
            else
                modelList[i].Show(false);
        }
    }

    /// <summary>
    /// 切换模型
    /// </summary>
    /// <param name="type"></param>
    /// <param name="needSave"></param>
    public void SwitchModel(GlobalInfo.ModelType type, bool needSave = false)
    {
        // Runs before curModelType changes, so the hook still sees the previous model.
        SwitchModelExtra();

        curModelType = type;
        ShowCurModel(curModelType);
        NativeScript.SetSounderName(GetCurModel().soundName);
        modelLight.color = GetCurModel().modelLightColor;
        // Only MAN, WOMAN and OLD_DOC are saved. After choosing CHILD, GetLocalModelType still
        // returns whatever type was saved last.
        switch (type)
        {
            case GlobalInfo.ModelType.MAN:
                if (needSave)
                    PreferUtils.SetString("role_sex", KEY_MAN);
                break;
            case GlobalInfo.ModelType.WOMAN:
                if (needSave)
                    PreferUtils.SetString("role_sex", KEY_WOMAN);
                break;
            case GlobalInfo.ModelType.OLD_DOC:
                // The OLD_DOC model's collider is turned off on switching, and FrClose also keeps
                // it off when phase 1 goes to GS_WAIT.
                EnableModelColider(false, 0f);
                if (needSave)
                    PreferUtils.SetString("role_sex", KEY_OLD_DOC);
                break;
            case GlobalInfo.ModelType.CHILD:
                break;
        }

        // Rotation, camera position and camera size are all reset from the new model's own values
        // before phase 1 begins.
        GetCurModel().InitModelRotation();
        renwuCamera.gameObject.transform.localPosition = GetCurModel().localPosition;
        renwuCamera.orthographicSize = GetCurModel().cameraSize;

        // In phase 1, FrInit moves the camera to action 1's offsets, and FrUpdate then zooms out
        // through TranslateBasic.
        FrGoToPhase(1);
    }

    public GlobalInfo.ModelType GetLocalModelType()
    {
        // An empty or unrecognised stored value falls back to MAN; for example, a stored "child"
        // yields MAN.
        var curSex = PreferUtils.GetString("role_sex");
        DebugUtils.Log("local sex: " + curSex);

        var modelType = GlobalInfo.ModelType.MAN;

        if (!string.IsNullOrEmpty(curSex))
        {
            if (string.Equals(curSex, KEY_MAN))
                modelType = GlobalInfo.ModelType.MAN;
            else if (string.Equals(curSex, KEY_WOMAN))
                modelType = GlobalInfo.ModelType.WOMAN;
            else if (string.Equals(curSex, KEY_OLD_DOC))
                modelType = GlobalInfo.ModelType.OLD_DOC;
        }

        return modelType;
    }

    /// <summary>
    /// 水平移动模型位置
    /// </summary>
    /// <param name="z">--左 +-右</param>
    public void MoveModel(float z)
    {
        // Only local z is replaced and x and y are kept; a call with 0.5 moves the model to (x, y,
        // 0.5).
        Transform transform = GetCurModel().GetComponent<Transform>();

        Vector3 pos = new Vector3();
        pos.x = transform.localPosition.x;
        pos.y = transform.localPosition.y;
        pos.z = z;
        GetCurModel().GetComponent<Transform>().localPosition = pos;
    }

    /// <summary>
    /// 允许待机
    /// </summary>
    /// <param name="allow"></param>
    public void AllowDaiJi(bool allow)
    {
        allowDaiJi = allow;
    }

    #region AR函数

    /// <summary>
    /// 展示AR
    /// </summary>
    public void ShowAR()
    {
        // The prefab is loaded from the Resources path and placed under arParent with identity
        // local position, rotation and scale.
        GameObject itemPrefab = Resources.Load("Prefab/ARItem") as GameObject;
        GameObject instanceItem = Instantiate(itemPrefab);
        instanceItem.transform.SetParent(arParent.transform);
        instanceItem.transform.localPosition = Vector3.zero;
        instanceItem.transform.localScale = Vector3.one;
        instanceItem.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        this.ARShowItem = instanceItem;

        HitCubeParent = instanceItem.transform.Find("HitCubeParent").gameObject;
        // The normal camera is hidden while AR is shown; CloseAR turns it back on.
        renwuCamera.gameObject.SetActive(false);

        // A copy of the current model is shown, so the original stays where it is. The copy is
        // turned 180° about y under HitCubeParent.
        GameObject modelObj = Instantiate(GetCurModel().gameObject);
        modelObj.transform.SetParent(HitCubeParent.transform);
        modelObj.transform.localPosition = Vector3.zero;
        modelObj.transform.localScale = Vector3.one;
        modelObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));

        // The hit-test component moves HitCubeParent, the copy's parent, and uses a ray distance
        // of 30.
        modelObj.AddComponent<UnityARHitTestExample>();
        UnityARHitTestExample hitExample = modelObj.GetComponent<UnityARHitTestExample>();
        hitExample.maxRayDistance = 30.0f;
        hitExample.m_HitTransform = HitCubeParent.transform;

        GlobalInfo.Instance.IsARMode = true;
    }

    /// <summary>
    /// 重置AR
    /// </summary>
    public void ResetAR()
    {
        if (!isSet)
            return;

        // Puts the hit parent back at local z −3 and resets the anchor manager.
        HitCubeParent.transform.localPosition = new Vector3(0, 0, -3);
        UnityARAnchorManager.GetManager().Reset();

        isSet = false;
    }

    /// <summary>
    /// 关闭AR
    /// </summary>
    public void CloseAR()
    {
        // Destroying the prefab root also removes the model copy. A remote connection object found
        // by name is destroyed only if it exists.
        Destroy(this.ARShowItem);
        UnityARAnchorManager.GetManager().UnsubscribeEvents();

        GameObject remoteObj = GameObject.Find("ARKitWorldTrackingRemoteConnection");
        if (remoteObj != null)
            Destroy(remoteObj);
        UnityARAnchorManager.GetManager().Destroy();

        this.isSet = false;

        renwuCamera.gameObject.SetActive(true);
        GlobalInfo.Instance.IsARMode = false;
    }

    #endregion

    /// <summary>
    /// Clears any queued action and starts action 1, which goes through the phase 1 zoom before
    /// anything else.
    /// </summary>
    public void InitAction()
    {
        readyAction = 1;
        HandleAction(1);
    }

    /// <summary>
    /// 显示模型
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowModel(bool isShow)
    {
        GetCurModel().Show(isShow);
    }

    #region FrStack Func

    /// <summary>
    /// 跳转到私有阶段需要执行的代码
    /// </summary>
    /// <param name="phase"></param>
    protected override void FrInit(int phase)
    {
        switch (phase)
        {
            case 1:
                // Undoes the ±27° camera yaw left by phase 13 or 14. For example, after 14 added
                // +27°, RotateCamera(13) adds −27°.
                if (FrGetPreviousPhase() == 14)
                    RotateCamera(13);
                else if (FrGetPreviousPhase() == 13)
                    RotateCamera(14);

                // DoAnimation freezes the Animator at stop_time by setting speed to 0, so speed is
                // restored here.
                GetCurModel().animator.speed = 1;
                // The model rotation is reset unless Helper.isDAIJI returns true for the previous
                // phase.
                if (!Helper.isDAIJI(FrGetPreviousPhase()))
                    GetCurModel().InitModelRotation();
                initAnimation(phase);
                break;
            case 2:
                initAnimation(phase);
                break;
            // Phase 99 turns the collider off. FrUpdate then plays it against action 2's animation
            // with the fixed GameConfig camera size.
            case 99:
                EnableModelColider(false, 0f);
                break;
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
                initAnimation(phase);
                break;
            case 13:
            case 14:
                initAnimation(phase);
                RotateCamera(phase);
                break;
            case 15:
            case 16:
            case 17:
                initAnimation(phase);
                break;
            // Entering GS_WAIT only calls the subclass hook; the idle logic runs in FrUpdate.
            case (int)GSessionPhase.GS_WAIT:
                DoAnimationStopExtra();
                break;
            case 18:
            case 19:
            case 20:
            case 21:
                initAnimation(phase);
                break;
            case 23:
                break;
            case 25:
                break;
            case 101:
            case 102:
            case 103:
            case 104:
            case 105:
            case 106:
            case 107:
            case 108:
            case 109:
            case 110:
            case 111:
            case 112:
            case 113:
            case 114:
                initAnimation(phase);
                break;
        }
    }

    /// <summary>
    /// 模型动画入栈
    /// </summary>
    /// <param name="phase"></param>
    protected override void FrUpdate(int phase)
    {
        switch (phase)
        {
            // Each frame, the camera zooms out until it reaches action 1's camera_size.
            case 1:
                TranslateBasic();
                break;
            case 2:
                DoAnimation(phase, true);
                break;
            // With needChange false, DoAnimation swaps 99 for 2 and targets
            // GameConfig.CAMERA_SIZE_ZHANSHI instead of the action's camera_size.
            case 99:
                DoAnimation(phase, false);
                break;
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
            case 21:
                DoAnimation(phase, true);
                break;
            case 25:
                break;
            case 23:
                break;
            case 101:
            case 102:
            case 103:
            case 104:
            case 105:
            case 106:
            case 107:
            case 108:
            case 109:
            case 110:
            case 111:
            case 112:
            case 113:
            case 114:
                DoAnimation(phase, true);
                break;

            // Once the Animator is in action 18's state and normalizedTime passes 1.2, which is
            // one full play plus a fifth, the model returns to phase 1. For CHILD the threshold is
            // 1.
            case 18:
                animatorInfo = GetCurModel().animator.GetCurrentAnimatorStateInfo(0);
                if (animatorInfo.IsName(PXSingleton<ActionBaseManager>.Instance.GetItem(18).animation_name))
                {
                    if (curModelType == GlobalInfo.ModelType.CHILD)
                    {
                        if (animatorInfo.normalizedTime > 1)
                            HandleAction(1);
                    }
                    else
                    {
                        if (animatorInfo.normalizedTime > 1.2f)
                            HandleAction(1);
                    }
                }
                break;
            // Actions 19 and 20 return to phase 1 after exactly one full play of their state.
            case 19:
                animatorInfo = GetCurModel().animator.GetCurrentAnimatorStateInfo(0);
                if (animatorInfo.IsName(PXSingleton<ActionBaseManager>.Instance.GetItem(19).animation_name))
                {
                    if (animatorInfo.normalizedTime > 1)
                        HandleAction(1);
                }
                break;
            case 20:
                animatorInfo = GetCurModel().animator.GetCurrentAnimatorStateInfo(0);
                if (animatorInfo.IsName(PXSingleton<ActionBaseManager>.Instance.GetItem(20).animation_name))
                {
                    if (animatorInfo.normalizedTime > 1)
                        HandleAction(1);
                }
                break;
            // The idle count only happens when GS_WAIT was entered from phase 1. Random.Range(0,
            // 2) on ints gives 0 or 1, so 18 and 20 are equally likely. An inactive or OLD_DOC
            // model returns early every frame, with the timer left at its top value.
            case (int)GSessionPhase.GS_WAIT:
                if (FrGetPreviousPhase() == 1)
                {
                    if (!allowDaiJi)
                        return;

                    if (daijiTimer < 60)
                        daijiTimer += Time.deltaTime * 1.5f;
                    else
                    {
                        var swither = Random.Range(0, 2);
                        if (!GetCurModel().gameObject.activeSelf || GetCurModel().modelType == GlobalInfo.ModelType.OLD_DOC)
                            return;
                        switch (swither)
                        {
                            case 0:
                                HandleAction(18);
                                break;
                            case 1:
                                HandleAction(20);
                                break;
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 跳出阶段的代码
    /// </summary>
    /// <param name="phase"></param>
    protected override void FrClose(int phase)
    {
        switch (phase)
        {
            case 1:
                // Going from phase 1 to any other phase resets rotation and disables the collider.
                // Going to GS_WAIT enables the collider, except for OLD_DOC.
                if (FrGetNextPhase() != (int)GSessionPhase.GS_WAIT)
                {
                    GetCurModel().InitModelRotation();
                    EnableModelColider(false, 0f);
                }
                else
                {
                    if (GetCurModel().modelType == GlobalInfo.ModelType.OLD_DOC)
                        EnableModelColider(false, 0f);
                    else
                        EnableModelColider(true, 0f);
                }
                break;
            case 2:
            case 3:
            case 99:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
                break;
            case (int)GSessionPhase.GS_WAIT:
                // The same 13/14 camera-yaw undo as in FrInit phase 1.
                if (FrGetPreviousPhase() == 14)
                    RotateCamera(13);
                else if (FrGetPreviousPhase() == 13)
                    RotateCamera(14);
                break;
            case 18:
            case 19:
            case 20:
                // Resets the idle count so that the next idle action needs another full wait.
                daijiTimer = 0f;
                break;
            case 21:
            case 23:
            case 25:
                break;
        }
    }

    /// <summary>
    /// 释放当前的相位栈
    /// </summary>
    public override void FrFree()
    {

    }

    #endregion

    /// <summary>
    /// Does nothing without a current model. The change happens after the wait inside the
    /// coroutine, not during this call.
    /// </summary>
    public void EnableModelColider(bool enabled, float delayTime = 0f)
    {
        if (GetCurModel() == null)
        {
            return;
        }
        StartCoroutine(EnableModelColiderAction(enabled, delayTime));
    }

    IEnumerator EnableModelColiderAction(bool enabled, float loopTime)
    {
        yield return new WaitForSeconds(loopTime);
        // GetCurModel is evaluated after the wait, so if the model is switched in between, the
        // newly current model gets the setting.
        GetCurModel().GetComponent<BoxCollider>().enabled = enabled;
    }

    /// <summary>
    /// JiMai1 and JiMai2 each wait loopTime, play "Take 001" on one object and start the other, so
    /// the two objects alternate with no end condition.
    /// </summary>
    IEnumerator JiMai1(GameObject obj, GameObject obj2, float loopTime)
    {
        yield return new WaitForSeconds(loopTime);
        obj.transform.GetComponent<Animation>().Play("Take 001");
        StartCoroutine(JiMai2(obj2, obj, loopTime));
    }

    IEnumerator JiMai2(GameObject obj, GameObject obj2, float loopTime)
    {
        yield return new WaitForSeconds(loopTime);
        obj2.transform.GetComponent<Animation>().Play("Take 001");
        StartCoroutine(JiMai1(obj, obj2, loopTime));
    }

    public void HandleAction(int actionType)
    {
        // Reactivates the Animator object if it is hidden, so that the parameter takes effect.
        if (!GetCurModel().animator.gameObject.activeSelf)
            GetCurModel().animator.gameObject.SetActive(true);
        // Action 99 feeds 2 to the Animator, but the phase entered is still 99.
        if (actionType == 99)
            GetCurModel().animator.SetInteger("actionType", 2);     //为了方便动画状态机，改成待机，状态即没有待机也保留该参数
        else
            GetCurModel().animator.SetInteger("actionType", actionType);
        FrGoToPhase(actionType);
    }

    /// <summary>
    /// 展示基本姿态时，镜头拉近的动画
    /// </summary>
    private void TranslateBasic()
    {
        // Grows the camera size by 1 unit per second and then clamps it to action 1's camera_size;
        // going from 3 to 5 takes about 2 seconds. Next it runs the queued readyAction, or enters
        // GS_WAIT if none is queued.
        if (renwuCamera.orthographicSize >= PXSingleton<ActionBaseManager>.Instance.GetItem(1).camera_size)
        {
            renwuCamera.orthographicSize = PXSingleton<ActionBaseManager>.Instance.GetItem(1).camera_size;
            if (readyAction != 1)
            {
                DebugUtils.Log("准备下一个动作 = " + readyAction);
                HandleAction(readyAction);
                readyAction = 1;
            }
            else
                FrGoToPhase((int)GSessionPhase.GS_WAIT);
        }
        else
            renwuCamera.orthographicSize += 1 * Time.deltaTime;
    }

    /// <summary>
    /// Chooses the camera offsets by model type; z is always −2.33, and DOMove tweens the world
    /// position over 1 second. OLD_DOC mixes the man x offset with the woman y offset.
    /// </summary>
    private void initAnimation(int actionType)
    {
        daijiTimer = 0f;
        var actionVo = PXSingleton<ActionBaseManager>.Instance.GetItem(actionType);
        Vector3 pos = new Vector3();

        if (curModelType == GlobalInfo.ModelType.MAN)
            pos = new Vector3(actionVo.camera_xoffset_man, actionVo.camera_yoffset, -2.33f);
        else if (curModelType == GlobalInfo.ModelType.WOMAN)
            pos = new Vector3(actionVo.camera_xoffset_woman, actionVo.camera_yoffset_woman, -2.33f);
        else if (curModelType == GlobalInfo.ModelType.OLD_DOC)
            pos = new Vector3(actionVo.camera_xoffset_man, actionVo.camera_yoffset_woman, -2.33f);
        else if (curModelType == GlobalInfo.ModelType.CHILD)
        {
            pos = new Vector3(actionVo.camera_xoffset_child, actionVo.camera_yoffset_child, -2.33f);

            // For CHILD, if both offsets are 0, the camera is not moved at all.
            if (actionVo.camera_xoffset_child == 0 && actionVo.camera_yoffset_child == 0)
                return;
        }

        renwuCamera.gameObject.transform.DOMove(pos, 1f, false).OnComplete(null);
    }

    private void RotateCamera(int actionType)
    {
        // Adds ±27° of yaw over 1 second. The blendable tween adds to any running rotation instead
        // of replacing it.
        if (actionType == 14)
            renwuCamera.transform.DOBlendableRotateBy(new Vector3(0, 27, 0), 1f, RotateMode.LocalAxisAdd).OnComplete(null);
        else if (actionType == 13)
            renwuCamera.transform.DOBlendableRotateBy(new Vector3(0, -27, 0), 1f, RotateMode.LocalAxisAdd).OnComplete(null);
    }

    /// <summary>
    /// 一层层播放动画
    /// </summary>
    private void DoAnimation(int actionType, bool needChange)
    {
        // Acts only while the Animator is in this action's state. It freezes the Animator once
        // normalizedTime passes stop_time, and zooms in at 1 unit per second toward the target
        // size.
        if (!needChange && actionType == 99)
            actionType = 2;

        AnimatorStateInfo animatorinfo = GetCurModel().animator.GetCurrentAnimatorStateInfo(0);

        if (animatorinfo.IsName(PXSingleton<ActionBaseManager>.Instance.GetItem(actionType).animation_name))
        {
            ActionBase actionBase = PXSingleton<ActionBaseManager>.Instance.GetItem(actionType);

            if (actionBase == null)
            {
                GetCurModel().animator.speed = 0;
            }
            else
            {
                if (animatorinfo.normalizedTime > actionBase.stop_time)
                {
                    GetCurModel().animator.speed = 0;
                }
            }

            ActionBase actionBase2 = PXSingleton<ActionBaseManager>.Instance.GetItem(actionType);

            // The target size is the action's camera_size, or GameConfig.CAMERA_SIZE_ZHANSHI when
            // needChange is false.
            if (renwuCamera.orthographicSize <= (needChange ? actionBase2.camera_size : GameConfig.CAMERA_SIZE_ZHANSHI))
            {
                renwuCamera.orthographicSize = needChange ? actionBase2.camera_size : GameConfig.CAMERA_SIZE_ZHANSHI;
            }
            else
            {
                renwuCamera.orthographicSize -= 1 * Time.deltaTime;
            }

            if (GetCurModel().animator.speed == 0)
            {
                // An exact equality check works here because the clamp above assigns the target
                // value itself. Once the Animator is frozen and the zoom is done, the phase moves
                // to GS_WAIT.
                if (renwuCamera.orthographicSize == (needChange ? actionBase2.camera_size : GameConfig.CAMERA_SIZE_ZHANSHI))
                {
                    FrGoToPhase((int)GSessionPhase.GS_WAIT);
                }
            }
        }
    }

    public void RotateModelDelay(ModelForward forward)
    {
        StartCoroutine(RotateModel(forward));
    }

    //转身
    public IEnumerator RotateModel(ModelForward forward)
    {
        // After a 0.01-second wait, the call does nothing if the model already faces the requested
        // way. BACK turns to y 0 and FRONT to y 180, each over 1 second.
        yield return new WaitForSeconds(0.01f);
        if (curModelForward != forward)
        {
            curModelForward = ModelForward.NONE;

            if (forward == ModelForward.BACK)
            {
                GetCurModel().transform.DORotate(new Vector3(0, 0, 0), 1.0f, RotateMode.Fast)
                    .OnComplete(RotateBackComplete);
            }
            else
            {
                GetCurModel().transform.DORotate(new Vector3(0, 180, 0), 1.0f, RotateMode.Fast)
                    .OnComplete(RotateFrontComplete);
            }
        }
    }

    private void RotateBackComplete()
    {
        curModelForward = ModelForward.BACK;
    }

    private void RotateFrontComplete()
    {
        curModelForward = ModelForward.FRONT;
    }

    /// <summary>
    /// True while a turn tween is running, from its start until its completion callback.
    /// </summary>
    public bool IsTurnAround()
    {
        return curModelForward == ModelForward.NONE;
    }

    protected virtual void DoAnimationStopExtra()
    {
        
    }

    protected virtual void SwitchModelExtra()
    {
        
    }
}
