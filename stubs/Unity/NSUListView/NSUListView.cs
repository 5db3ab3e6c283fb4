// Stands in for the NSUListView plug-in: a small working list. SetData makes one row per data
// element under the content, named item0, item1, ..., from the row template, whose row view gets
// the element; the template is prefab content (Views.json names its row script), else blank.
using System.Collections.Generic;
using UnityEngine;

namespace NSUListView
{
    public class IUListView : MonoBehaviour
    {
        public Transform content;
        public GameObject template;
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
                GameObject row = template == null ? new GameObject() : Instantiate(template);
                row.name = "item" + i;
                row.transform.SetParent(GetContent(), false);
                row.SetActive(true);
                rows.Add(row);
                foreach (IUListItemView view in row.GetComponents<IUListItemView>()) view.SetData(data[i]);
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
