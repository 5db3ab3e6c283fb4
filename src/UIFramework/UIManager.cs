using System.Collections.Generic;
using UnityEngine;

namespace UIFramework
{
    /// <summary>
    /// Loads each screen's prefab once, under the scene's UI canvas, and hands back the same
    /// object until it is destroyed.
    /// </summary>
    public class UIManager : Singleton<UIManager>
    {
        private readonly Dictionary<UIType, GameObject> _UIDict = new Dictionary<UIType, GameObject>();

        public GameObject GetSingleUI(UIType type)
        {
            if (!_UIDict.TryGetValue(type, out GameObject ui) || ui == null)
            {
                GameObject canvas = GameObject.Find("Canvas");
                if (canvas == null)
                {
                    // A screen-sized canvas, as the scene's.
                    canvas = new GameObject("Canvas", typeof(RectTransform));
                    canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
                }
                ui = Object.Instantiate(Resources.Load(type.Path) as GameObject, canvas.transform, false);
                ui.name = type.Name;
                _UIDict[type] = ui;
            }
            return ui;
        }

        public void ClearUIDic()
        {
            foreach (GameObject ui in _UIDict.Values)
            {
                if (ui != null)
                {
                    Object.Destroy(ui);
                }
            }
            _UIDict.Clear();
        }
    }
}
