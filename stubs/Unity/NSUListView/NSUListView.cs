// Stands in for the NSUListView plug-in: a small working list. SetData makes one row per data
// element under the content; the row template is prefab content, blank here, so each row is a
// blank object named item0, item1, ...
using System.Collections.Generic;
using UnityEngine;

namespace NSUListView
{
    public class IUListView : MonoBehaviour
    {
        public Transform content;
        private readonly List<GameObject> rows = new List<GameObject>();

        public Transform GetContent()
        {
            if (content == null) content = transform;
            return content;
        }

        public void SetData(List<object> data)
        {
            foreach (GameObject row in rows) Destroy(row);
            rows.Clear();
            for (int i = 0; i < data.Count; i++)
            {
                var row = new GameObject("item" + i);
                row.transform.SetParent(GetContent(), false);
                rows.Add(row);
            }
        }

        /// <summary>Scrolls so that the row of that index comes first in view: the content moves up
        /// by the heights of the rows above it.</summary>
        public void ChangePos(int index)
        {
            float y = 0;
            for (int i = 0; i < index && i < rows.Count; i++)
            {
                var rect = rows[i].GetComponent<RectTransform>();
                if (rect != null) y += rect.sizeDelta.y;
            }
            GetContent().localPosition = new Vector3(GetContent().localPosition.x, y, 0);
        }
    }

    public abstract class IUListItemView : MonoBehaviour
    {
        public abstract void SetData(object data);
    }
}
