using System.Collections.Generic;

namespace UIFramework
{
    /// <summary>
    /// The stack of open screens. Push pauses the screen on top (unless told not to) and enters
    /// the new one; Pop exits the top screen and resumes the one below (unless told not to, as when
    /// a Push that replaces the screen follows).
    /// </summary>
    public class ContextManager : Singleton<ContextManager>
    {
        private readonly Stack<BaseContext> _contextStack = new Stack<BaseContext>();

        public void Push(BaseContext nextContext, bool isPause = true)
        {
            if (_contextStack.Count != 0 && isPause)
            {
                BaseContext curContext = _contextStack.Peek();
                GetView(curContext).OnPause(curContext);
            }
            _contextStack.Push(nextContext);
            GetView(nextContext).OnEnter(nextContext);
        }

        public void Pop(bool isResume = true)
        {
            if (_contextStack.Count != 0)
            {
                BaseContext curContext = _contextStack.Pop();
                GetView(curContext).OnExit(curContext);
            }
            if (_contextStack.Count != 0 && isResume)
            {
                BaseContext lastContext = _contextStack.Peek();
                GetView(lastContext).OnResume(lastContext);
            }
        }

        /// <summary>
        /// The name of the screen on top, or "" when none is open.
        /// </summary>
        public string GetTopContext()
        {
            return _contextStack.Count == 0 ? "" : _contextStack.Peek().ViewType.Name;
        }

        public void ClearStack()
        {
            _contextStack.Clear();
        }

        private static BaseView GetView(BaseContext context)
        {
            return UIManager.Instance.GetSingleUI(context.ViewType).GetComponent<BaseView>();
        }
    }
}
