/*
 * A document screen in the UIFramework context stack. Its context carries UIType.DocView, return
 * pops the stack, and leaving destroys the view object.
 */
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

public class DocView : BaseView
{
    public class DocContext : BaseContext
    {
        public DocContext() : base(UIType.DocView)
        {

        }
    }

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
    }
    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        // Destroyed on exit, so a later visit cannot reuse this instance.
        DestroySelf();
    }
    public override void OnClickReturnBtn()
    {
        Singleton<ContextManager>.Instance.Pop(true);
    }
}
