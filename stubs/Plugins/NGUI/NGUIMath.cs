// Stand-in for the NGUI widget library's NGUIMath: widget bounds from each widget's pivot, relativeSize and transform.
using UnityEngine;

public static class NGUIMath
{
    // Bounds of all widgets under root (root included), in root's local space.
    public static Bounds CalculateRelativeWidgetBounds(Transform root)
    {
        UIWidget[] widgets = root.GetComponentsInChildren<UIWidget>();
        if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);

        bool first = true;
        Bounds b = new Bounds(Vector3.zero, Vector3.zero);
        foreach (UIWidget w in widgets)
        {
            Vector2 size = w.relativeSize;
            Vector2 offset = w.pivotOffset;
            float x0 = offset.x * size.x;
            float x1 = x0 + size.x;
            float y0 = offset.y * size.y;
            float y1 = y0 - size.y;
            Transform wt = w.transform;
            Vector3[] corners =
            {
                new Vector3(x0, y0, 0f), new Vector3(x1, y0, 0f),
                new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f),
            };
            foreach (Vector3 c in corners)
            {
                Vector3 p = root.InverseTransformPoint(wt.TransformPoint(c));
                if (first)
                {
                    b = new Bounds(p, Vector3.zero);
                    first = false;
                }
                else
                {
                    b.Encapsulate(p);
                }
            }
        }
        return b;
    }
}
