using UnityEngine;

namespace UIFramework
{
    /// <summary>
    /// A screen. ContextManager calls OnEnter when it is pushed, OnPause when another screen is
    /// pushed over it, OnResume when that one is popped, and OnExit when it is popped itself.
    /// </summary>
    public abstract class BaseView : MonoBehaviour
    {
        public virtual void OnEnter(BaseContext context)
        {
            gameObject.SetActive(true);
        }

        public virtual void OnExit(BaseContext context)
        {
            gameObject.SetActive(false);
        }

        public virtual void OnPause(BaseContext context)
        {
            gameObject.SetActive(false);
        }

        public virtual void OnResume(BaseContext context)
        {
            gameObject.SetActive(true);
        }

        public virtual void OnClickReturnBtn()
        {
            ContextManager.Instance.Pop();
        }

        /// <summary>
        /// Called every frame while the screen is active.
        /// </summary>
        public virtual void AppUpdate()
        {
        }

        void Update()
        {
            AppUpdate();
        }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void AddChild(GameObject child, GameObject parent)
        {
            child.transform.SetParent(parent.transform, false);
        }

        /// <summary>
        /// The figure's controller, found by the tag its object carries.
        /// </summary>
        public ModelController GetModelControl()
        {
            return GameObject.FindGameObjectWithTag("modelController").GetComponent<ModelController>();
        }
    }
}
